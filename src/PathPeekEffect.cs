using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// Shows a path once from start to end before a wave is sent along it: one PathRunningEffect
    /// over all the draw points, with the ground node image on ground paths.
    /// </summary>
    class PathPeekEffect : PathEffect
    {
        private PathRunningEffect peek = null;

        public PathPeekEffect()
        {
        }

        public void init(List<DrawPoint> dP, Color c, bool isFlightPath)
        {
            base.init(dP, c);
            // The run is borrowed from ObjectPool; clean() hands it back.
            peek = (PathRunningEffect)ObjectPool.getObject(typeof(PathRunningEffect));
            peek.init(dP, c, 0, dP.Count, isFlightPath);
        }

        public override void clean()
        {
            if (peek != null)
            {
                ObjectPool.returnObject(peek);
                peek = null;
            }
        }

        public override void update(int milli)
        {
            peek.setMasterAlpha(masterAlpha);
            peek.update(milli);
            done = peek.isDone();
        }

        public override void draw()
        {
            peek.draw();
        }
    }
}
