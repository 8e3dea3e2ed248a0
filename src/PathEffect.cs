using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// Base for the pooled effects drawn along a path's draw points. Effects come back from the pool
    /// still done and faded, so init starts them afresh.
    /// </summary>
    class PathEffect
    {
        protected List<DrawPoint> drawPoints;
        protected Color color;
        protected float masterAlpha;
        protected bool done;

        public PathEffect()
        {
        }

        public void init(List<DrawPoint> dP, Color c)
        {
            drawPoints = dP;
            color = c;
            masterAlpha = 1f;
            done = false;
        }

        public virtual void update(int milli)
        {
        }

        public virtual void draw()
        {
        }

        public virtual void clean()
        {
        }

        public virtual void reset()
        {
            done = false;
        }

        public bool isDone()
        {
            return done;
        }

        public void setMasterAlpha(float a)
        {
            masterAlpha = a;
        }
    }
}
