// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class PathEffect
    {
        protected List<DrawPoint> drawPoints;
        protected Color color;
        protected float masterAlpha;
        protected bool done;
        public PathEffect() { }
        public void init(List<DrawPoint> dP, Color c) { }
        public virtual void update(int milliseconds) { }
        public virtual void draw() { }
        public virtual void clean() { }
        public virtual void reset() { }
        public bool isDone() { return done; }
        public void setMasterAlpha(float a) { masterAlpha = a; }
    }
}
