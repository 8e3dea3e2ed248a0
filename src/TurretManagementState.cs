namespace Spoids
{
    /// <summary>
    /// used by the touchcontrols object
    /// </summary>
    enum TurretManagementState : int
    {
        /// <summary>
        /// MOVEMENT 0 is the idle state, where the player is just moving the cursor.
        /// </summary>
        MOVEMENT = 0,
        BUYING = 1,
        SELLING = 2,
        UPGRADING = 3,
        SUICIDING = 4
    }
}
