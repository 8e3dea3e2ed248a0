/*
 * A fast ground racer enemy that pulses its drawn scale between 0.75 and 1 while alive, leaves a
 * particle trail behind it every 64 ms, and draws faded when invisible. The base Enemy update runs
 * between the pulse and the trail, so the trail uses the heading it just produced.
 */
using Microsoft.Xna.Framework;

namespace Spoids
{
    class GroundEnemy3 : Enemy
    {
        public GroundEnemy3()
        {
            color = Color.White;
            enemyImage = Image.getImageInfo("racerBody");
            size = 18.5f;
            halfSize = size * 0.5f;

            //don't change anything after this line please...
            armorTypeFlags = 3;
        }

        private float scale = 1;
        private bool shrink = true;
        private int trailTimer = 0;
        private float cosAngle, sinAngle;
        private float oldMoveAngle = 0;
        private static Vector2 drawSize;
        public static void loadStaticData()
        {
            // Turns the fixed 18.5-unit size into per-pixel scale factors for the racerBody image,
            // which draw then multiplies by the pulse scale.
            drawSize = new Vector2(18.5f / Image.getImageInfo("racerBody").pixelWidth, 18.5f / Image.getImageInfo("racerBody").pixelHeight);
        }
        public void init(int waveNumber, Path path)
        {
            init(2f, waveNumber, false/*no bonus travel*/, path);

            //don't change anything after this line please...
            speed = 2f;
            health = 380;
            cashFromKill = 5;
            damageToPlayerHealth = 1;
            pointTowardsPath = false;
            rotationSpeed = 0;
            scale = 1;
            shrink = true;
            flying = false;
            invisibleByDefault = false;
            trailTimer = 0;
            // -1 differs from any starting heading except -1 itself, so the first update after
            // init recomputes the cached cosine and sine.
            oldMoveAngle = -1;
        }

        public override void update(int miliseconds)
        {
            if (!isDead())
            {
                if (shrink)
                {
                    // Steps 0.02 per update times speedPercentage, so a slowed racer pulses more
                    // slowly. At full speed, a shrink from 1 to 0.75 takes 13 updates.
                    scale -= 0.02f * speedPercentage;
                    if (scale <= 0.75f)
                    {
                        scale = 0.75f;
                        shrink = false;
                    }
                }
                else
                {
                    scale += 0.02f * speedPercentage;
                    if (scale >= 1)
                    {
                        scale = 1;
                        shrink = true;
                    }
                }
            }

            base.update(miliseconds);

            // Trig is recomputed only when the heading changes. The values place the trail 2 units
            // behind the racer.
            if (moveAngle != oldMoveAngle)
            {
                cosAngle = XnaUtility.cos(moveAngle);
                sinAngle = XnaUtility.sin(moveAngle);
            }

            //some code to allow effects
            trailTimer += miliseconds;
            if (trailTimer >= 64)
            {
                // The spread is about 30 degrees either side of the reverse heading.
                ParticleEffectManager.doEffect(ParticleEffectType.RACER_TRAIL, position - new Vector2(cosAngle * 2, sinAngle * 2), moveAngle - MathHelper.Pi - 0.5235988f, moveAngle - MathHelper.Pi + 0.5235988f);
                trailTimer -= 64;
            }

            oldMoveAngle = moveAngle;
        }


        public override void draw()
        {
            //drawing code to allow others to see this object
            Color c = invisible ? Color.GhostWhite * 0.25f : color * dieingAlpha;

            Image.drawCenteredPreSized(enemyImage, position, new Vector2(drawSize.X * scale, drawSize.Y * scale), false, angle - XnaUtility.PiOver2, c);
        }
    }
}
