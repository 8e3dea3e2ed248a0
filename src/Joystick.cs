namespace Spoids
{
    /// <summary>
    /// which joystick we're talking about
    /// </summary>
    enum Joystick : int
    {
        /// <summary>
        /// Starts at 0 so it can be used as an array index.
        /// </summary>
        LEFT = 0,
        RIGHT = 1
    }
}
