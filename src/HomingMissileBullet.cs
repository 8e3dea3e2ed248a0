/*
 * Draws a point bullet as a glowing trail and keeps the object alive after impact until that trail
 * fades. Each update lets the base class steer and move the bullet, then pushes the head and a
 * point half a step behind it into a 12-slot ring buffer. Draw walks the buffer from newest to
 * oldest with shrinking, redder glows. loadStaticData must run before drawing, since it loads the
 * image and turns the pixel sizes into scales.
 */
using System;
using Microsoft.Xna.Framework;

namespace Spoids
{
    class HomingMissileBullet : PointBullet
    {
        private static ImageInfo bulletImage;
        /// <summary>
        /// Ring buffer filled downward: previousLocsStart is the next free slot, so the newest
        /// point is at previousLocsStart + 1, wrapped at 12.
        /// </summary>
        private Vector2[] previousLocs;
        private int previousLocsStart;
        private int previousLocsCount;
        private Bullet[] bullets;
        private int timeSinceParticles;
        /// <summary>
        /// Lets one more update run after death, which records the impact point and spawns the
        /// explosion exactly once.
        /// </summary>
        private bool delayDeath = true;

        // made these BASEsizes, since they're multiplied by a number (size) before being used to increase them incrimentally
        private static int size = 11;
        /// <summary>
        /// Pixel diameters from 1.1 to 11; loadStaticData divides each by the image size once, so
        /// entry 9 becomes 11 / pixelWidth.
        /// </summary>
        private static Vector2[] sizes = { new Vector2(0.1f * size, 0.1f * size), new Vector2(0.2f * size, 0.2f * size),
                               new Vector2(0.3f * size, 0.3f * size), new Vector2(0.4f * size, 0.4f * size),
                               new Vector2(0.5f * size, 0.5f * size), new Vector2(0.6f * size, 0.6f * size),
                               new Vector2(0.7f * size, 0.7f * size), new Vector2(0.8f * size, 0.8f * size),
                               new Vector2(0.9f * size, 0.9f * size), new Vector2(1f * size, 1f * size) };


       

        public HomingMissileBullet()
        {
            previousLocs = new Vector2[12];
            effectiveAgainstArmorTypeFlags = 8;
        }

        private static Color[] colors = { new Color(1, 0, 0), new Color(1, 0, 0), new Color(1, 0, 0), new Color(1, 0, 0), new Color(1, 0, 0),
                                        new Color(1, 0.1f, 0), new Color(1, 0.275f, 0), new Color(1, 0.45f, 0), new Color(1, 0.625f, 0),
                                        new Color(1, 0.8f, 0)
                                      };

        public static void loadStaticData()
        {
            if (bulletImage == null)
            {
                bulletImage = Image.getImageInfo("strongGlow");
                for (int i = 0; i < sizes.Length; i++)
                {
                    sizes[i].X = sizes[i].X / bulletImage.pixelWidth;
                    sizes[i].Y = sizes[i].Y / bulletImage.pixelHeight;
                }


            }
        }

        // calls base class's init method
        public void init(Tower firedFrom, Enemy target, Enemy[] enemies, Bullet[] b, ref Vector2 start, 
            int damage)
        {

            // Speed 4 rising by 0.5 per update to 6, following the target, with no splash or slow.
            // The base init clears targetingAirEnemy, so it is set afterwards.
            this.init(firedFrom, target, enemies, start, 4f,
                6f, 0.5f, true, false, damage, 0, 0, 1, 0);
            previousLocsStart = 0;
            previousLocsCount = 0;
            bullets = b;
            timeSinceParticles = 0;
            targetingAirEnemy = true;
            this.delayDeath = true;
            delayDisposal = true;

        }

        public override void update(int miliseconds)
        {
            base.update(miliseconds);

            if (!dead || delayDeath)
            {

                // Half a step behind the head along the heading, filling the gap between
                // successive positions.
                Vector2 tailPos = new Vector2(position.X - cosOfAngle * halfSpeed, position.Y - sinOfAngle * halfSpeed);

                previousLocs[previousLocsStart].X = tailPos.X;
                previousLocs[previousLocsStart].Y = tailPos.Y;
                previousLocsStart--;
                previousLocsCount++;

                if (previousLocsStart < 0)
                    previousLocsStart += 12;


                previousLocs[previousLocsStart].X = position.X;
                previousLocs[previousLocsStart].Y = position.Y;
                previousLocsStart--;
                previousLocsCount++;

             
                if (previousLocsStart < 0)
                    previousLocsStart += 12;

                if (dead)
                {
                    delayDeath = false;
                    ParticleEffectManager.doEffect(ParticleEffectType.HOMING_MISSILE_EXPLOSION, position, 0, 2 * (float)Math.PI);

                }
               }

            // Trimming two per update holds a live trail at 10 points (12 drops back to 10). After
            // death nothing is added, so the trail shrinks by two each update until disposal is
            // allowed. Trimming drops the oldest points, since draw starts at the newest.
            if (previousLocsCount > 10 || dead)
            {
                if (previousLocsCount > 0)
                    previousLocsCount--;
                if (previousLocsCount > 0)
                    previousLocsCount--;

            }

            if (previousLocsCount == 0)
                delayDisposal = false;

        }

        public override void draw()
        {

            // The newest point gets the largest, yellowest entry and each older point the next
            // smaller one. Drawing stops below index 5, so a count of 10 shows indices 9 to 5, and
            // a fading trail shows fewer, smaller points.
            int sizesIndx = previousLocsCount - 1;
            if (sizesIndx > sizes.Length)
                sizesIndx = sizes.Length;
            int prevLocIndx = previousLocsStart + 1;

            for (int i = 0; i < previousLocsCount; i++)
            {
                if (sizesIndx < 5)
                    return;

                // previousLocsStart + 1 can be 12.
                if (prevLocIndx >= 12)
                    prevLocIndx = 0;

                Image.drawCenteredPreSized(bulletImage, previousLocs[prevLocIndx], sizes[sizesIndx], false, 0, colors[sizesIndx]);
                sizesIndx--;
                prevLocIndx++;
            }
        }
    }
}
