// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    struct DrawPoint
    {
        public Vector2 center;
        public float angle;
        public float alpha;
        public DrawPoint(Vector2 center, float angle) { this.center = center; this.angle = angle; this.alpha = 1f; }
    }
}
