// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class WarningOverlaysUI
    {
        public static List<Enemy> warningEnemies = new List<Enemy>();
        public static float focusBrightness = 1f;
        public WarningOverlaysUI() { }
        public void init(Enemy[] enemies) { }
        public void update(int milliseconds) { }
        public void draw() { }
    }
}
