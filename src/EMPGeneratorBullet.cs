using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class EMPGeneratorBullet : RadialBullet
    {
        /// <summary>
        /// Expanding wave that slows every enemy it reaches.
        /// </summary>
        const float SLOW_WAVE_GROWING_SPEED = 6.0f; //rate of growth of the wave that slows all enemies

        const float RADIAL_ACCELERATION = -0.2f; //speed at radial growth slows down at each animation stage

        const float PERCENTAGE_SIZE_WHEN_WAVE_STARTS_FADING = 0.9f; //percent of range where the wave effect of hitting enemies will start to fade rather than stay consistently white
        const float INVERSE_RADIAL_SPEED = 1f/SLOW_WAVE_GROWING_SPEED;
        /// <summary>
        /// The wave size is measured against a radius of 90.
        /// </summary>
        const float INVERSE_MAX_RADIUS = 1f / 90f;

        static ImageInfo slowWaveImage;

        float alpha;

        public EMPGeneratorBullet()
            : base()
        { 
            effectiveAgainstArmorTypeFlags = 15;

        }
        public static void loadStaticData()
        {
            if (slowWaveImage == null)
            {
                slowWaveImage = Image.getImageInfo("radialWave");
            }
        }

        public void init(Tower firedFrom, Enemy[] enemies, int damage, float endRadius, float slowPercentage, int timeToSlow)
        {
            // Growth speed scales with range: 90 gives 1, 180 gives 1.5, so bigger waves reach
            // their edge in a similar time.
            float sizeProportion = ((endRadius * INVERSE_MAX_RADIUS) - 1) * .5f + 1; 
               //This is the same size of which decreasing the speed is acceptable

            init(firedFrom, enemies, damage, 0, endRadius, SLOW_WAVE_GROWING_SPEED * sizeProportion, RADIAL_ACCELERATION, 0, slowPercentage, timeToSlow);

            alpha = 1f;
        }

        public override void draw()
        {
            float percentage = currentRadius * INVERSE_MAX_RADIUS;
            if (percentage >= PERCENTAGE_SIZE_WHEN_WAVE_STARTS_FADING)
            {
                float n = ((percentage - PERCENTAGE_SIZE_WHEN_WAVE_STARTS_FADING) * 10);
                alpha = 1f - n;
            }

            // This assignment replaces the fade alpha computed above, so what is drawn follows the
            // wave's current growth speed relative to its base speed.
            alpha = radiusIncreaseSpeed * INVERSE_RADIAL_SPEED;


            Image.drawCentered(slowWaveImage,
                               turretFiredFrom.getTile().center,
                               new Vector2(currentRadius * 2, currentRadius * 2),
                               0,
                               Color.Cyan * alpha);
        }
    }
}
