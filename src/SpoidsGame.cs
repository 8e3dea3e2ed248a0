// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class SpoidsGame : Game
    {
        public static bool isDemo = true;
        public SpoidsGame() { }
        public void endDraw() { }
    }
}
