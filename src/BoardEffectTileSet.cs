// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class BoardEffectTileSet
    {
        public BoardEffectTileSet() { }
        public void init() { }
        public void Add(Tile t) { }
        public Tile At(int i) { return null; }
        public int Count() { return 0; }
    }
}
