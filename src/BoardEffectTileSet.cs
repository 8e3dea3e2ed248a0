using System.Collections.Generic;

namespace Spoids
{
    /// <summary>
    /// The tiles one stage of a RadialBoardEffect lights. Sets are pooled, so init empties the list
    /// before reuse.
    /// </summary>
    class BoardEffectTileSet
    {
        private List<Tile> tiles;

        public BoardEffectTileSet()
        {
            tiles = new List<Tile>(100);
        }

        public void init()
        {
            tiles.Clear();
        }

        public void Add(Tile t)
        {
            tiles.Add(t);
        }

        public Tile At(int i)
        {
            return tiles[i];
        }

        public int Count()
        {
            return tiles.Count;
        }
    }
}
