namespace Spoids
{
    /// <summary>
    /// because there could be a lot of different types of effects for the path
    /// </summary>
    public enum PathEffectIdentifier
    {
        /// <summary>
        /// Names which path effect to create.
        /// </summary>
        Peek = 0,
        SingleShot = 1
    }
}
