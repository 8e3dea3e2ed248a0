// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class HeatRayBullet : LineBullet
    {
        public HeatRayBullet() { }
        public static void loadStaticData() { }
        public void init(Tower firedFrom, Enemy target, Enemy[] enemies, Bullet[] bullets, Vector2 start, Vector2 end, int damage, int level, float heat) { }
    }
}
