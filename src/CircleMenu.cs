// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class CircleMenu : Menu
    {
        public CircleMenu() { }
        public void init(float alphaDiffPerItem, Vector2 center, float menuAngle, float angleBetweenItems, float radius) { }
        public void setMenuAngle(float angle) { }
    }
}
