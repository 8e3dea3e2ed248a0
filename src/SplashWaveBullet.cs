/*
 * A red ring that expands toward endRadius as a ground-only radial attack and fades out over its
 * last 10 percent of growth.
 */
using Microsoft.Xna.Framework;

namespace Spoids
{
    class SplashWaveBullet : RadialBullet
    {
        private const float RADIUS_INCREASE_SPEED = 2.5f;
        private const float PERCENTAGE_SIZE_WHEN_WAVE_STARTS_FADING = 0.9f;
        private float alpha;

        public SplashWaveBullet()
        {
        }

        public void init(Tower firedFrom, Enemy[] enemies, Vector2 c, int damage, float endRadius, float slowPercentage, int timeToSlow)
        {
            init(firedFrom, enemies, damage, 0, endRadius, RADIUS_INCREASE_SPEED, 0, 1, 0, 0);
            affectsFliers = false;
            center = c;
            alpha = 1;
        }

        public override void draw()
        {
            float percentDone = currentRadius / maxRadius;
            if (percentDone >= PERCENTAGE_SIZE_WHEN_WAVE_STARTS_FADING)
            {
                // Multiplying by 10 maps 0.9–1.0 onto 0–1. At 95 percent done alpha is 0.5; at
                // full size it is 0.
                float alphaPercent = ((percentDone - PERCENTAGE_SIZE_WHEN_WAVE_STARTS_FADING)*10);
                alpha = 1 - alphaPercent;
            }
            Image.drawCentered("radialWave", center, new Vector2(currentRadius * 2, currentRadius * 2), new Color(1.0f, 0, 0) * alpha);
        }
    }
}
