namespace Spoids
{
    /// <summary>
    /// armor flags a bullet is effective against, built from the ArmorType bits
    /// </summary>
    static class AttackingEffectiveArmor
    {
        /// <summary>
        /// ordinary bullets work against every ground armor and flying enemies
        /// </summary>
        public const int NORMAL = (int)(ArmorType.LIGHT | ArmorType.MEDIUM | ArmorType.HEAVY | ArmorType.FLYING);
    }
}
