namespace Spoids
{
    //needed by the touch controls to tell what state it thinks the touch controls are in
    /// <summary>
    /// What menu-ish thing are we doing right now on the touch device during a normal game? (either dragging a new tower, modifying
    /// an existing one (so not dragging), or moving around the on screen cursor to do stuff
    /// </summary>
    public enum PlayerState
    {
        /// <summary>
        /// No explicit values are given, so MOVING is 0. This order differs from InGamePlayerState,
        /// so do not convert one into the other by number.
        /// </summary>
        MOVING,
        BUYING,
        MODIFYING
    }
}
