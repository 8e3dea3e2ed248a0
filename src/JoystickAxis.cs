namespace Spoids
{
    /// <summary>
    /// pick between the x or y axes on a joystick
    /// </summary>
    enum JoystickAxis : int
    {
        /// <summary>
        /// Starts at 0 so it can be used as an array index, the same way Axis is.
        /// </summary>
        X = 0,
        Y = 1
    }
}
