using Microsoft.Xna.Framework.Input;

namespace Spoids
{
    /// <summary>
    /// different buttons on the mouse identified
    /// </summary>
    enum MouseButton : int
    {
        /// <summary>
        /// Starts at 0 so it can be used as an array index.
        /// </summary>
        LEFT = 0,
        RIGHT = 1,
        MIDDLE = 2
    }
}
