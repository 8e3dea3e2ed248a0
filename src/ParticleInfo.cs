/*
 * A plain value struct that groups a particle image, start and end colors, a delay, a creation
 * cap, a size and speed bounds. Its constructor copies each argument into its field.
 */
using Microsoft.Xna.Framework;

namespace Spoids
{
    public struct ParticleInfo
    {
        public ImageInfo image;
        public Color start, end;
        public int delay;
        public int maxNumToCreate;
        public Vector2 size;
        public float maxSpeed, minSpeed;
        public ParticleInfo(ImageInfo i, Color c1, Color c2, int d, int m, Vector2 size, float maxSpd, float minSpd)
        {
            image = i; start = c1; end = c2; delay = d; maxNumToCreate = m;
            this.size = size;
            this.maxSpeed = maxSpd;
            this.minSpeed = minSpd;
        }
    }
}
