using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// A point along a path with the direction of travel there; the path effects copy it, change
    /// alpha and write it back.
    /// </summary>
    struct DrawPoint
    {
        public Vector2 center;
        public float angle;
        public float alpha;

        public DrawPoint(Vector2 center, float angle)
        {
            this.center = center;
            this.angle = angle;
            this.alpha = 1f;
        }
    }
}
