// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class WindowedScrollMenu : ScrollMenu
    {
        public int topMenuIndex;
        public int bottomMenuIndex;
        public WindowedScrollMenu() { }
        public void init(int itemsShown, float alphaDiff, Vector2 loc, float spacing, bool vertical, Color selectedColor) { }
        public void shouldDrawAll(bool drawAll) { }
    }
}
