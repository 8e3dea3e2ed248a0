using System.Linq;

namespace Spoids
{
    /// <summary>
    /// defines the type of bullet a tower is firing
    /// </summary>
    enum BulletType : int
    {
        /// <summary>
        /// The values are ints that towers store to select how a shot travels.
        /// </summary>
        POINT = 0, //normal (laser like) bullet from point to point
        LINE = 1, //the bullet is a line that starts out behind the tower but moves so that both ends advance towards the target at the same time
        RADIAL = 2, //wave from tower (goes out in circle)
    }
}
