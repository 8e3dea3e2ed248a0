/*
 * Records a grid tile's column, row and status.
 */
using Microsoft.Xna.Framework;
using Spoids;

namespace Spoids
{
    /// <summary>
    /// Stores information about a potential tile state
    /// </summary>
    public class TileState
    {
        /// <summary>
        /// The values 0 to 3 are explicit, so int casts stay stable.
        /// </summary>
        public enum TileStatus : int { FREE = 0, PATH = 1, TURRETBASE = 2, UNUSABLE = 3 };

        public int columnPosition;
        public int rowPositions;
        public TileStatus status;

        public TileState(int c, int r, TileStatus s)
        {
            columnPosition = c;
            rowPositions = r;
            status = s;
        }
    }
}
