namespace Spoids
{
    /// <summary>
    /// this enum helps us figure out what direction a joystick is pointing in
    /// </summary>
    enum JoystickIdentifier : int
    {
        /// <summary>
        /// The left stick is listed left, right, up, down, but the right stick is listed up, down,
        /// right, left, so do not assume the same offsets for both.
        /// </summary>
        LEFT_STICK_LEFT = 0,
        LEFT_STICK_RIGHT = 1,
        LEFT_STICK_UP = 2,
        LEFT_STICK_DOWN = 3,
        RIGHT_STICK_UP = 4,
        RIGHT_STICK_DOWN = 5,
        RIGHT_STICK_RIGHT = 6,
        RIGHT_STICK_LEFT = 7
    }
}
