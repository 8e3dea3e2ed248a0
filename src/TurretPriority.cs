namespace Spoids
{
    /// <summary>
    /// various ways for a tower to choose a target out of all the enemies in range
    /// </summary>
    enum TurretPriority : int
    {
        /// <summary>
        /// NONE stays last so the other priorities can be cycled through in order.
        /// </summary>
        CLOSEST_TO_ENTRANCE = 0, //pretty much the default for towers
        CLOSEST_TO_EXIT = 1, //targets the enemy closest to their exit
        CLOSEST_TO_TURRET = 2, //the enemy closest to the firing turret
        FASTEST = 3, //faster enemies
        STRONGEST = 4, //enemies with more health
        WEAKEST = 5, //opposite of strongest
        NONE = 6 //do not auto fire
    }
}
