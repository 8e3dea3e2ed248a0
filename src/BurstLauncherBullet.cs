/*
 * A bullet that leaves a fading trail of glowing dots and, when it is a parent, splits into two
 * children that do not split again. Each update stores the current position and a point halfSpeed
 * back along its heading into a 12-slot ring buffer. draw renders the newest few of those points
 * with shrinking sizes and changing blues. After death the bullet keeps updating: it plays its
 * explosion effect once, then drains the trail two points per update, and clears delayDisposal
 * only when the trail is empty. loadStaticData must run before draw, because it loads the image
 * and turns sizes into scale factors.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    /// <summary>
    /// launched by towers at the enemies, these do the actual damage to an enemy
    /// </summary>
    internal class BurstLauncherBullet : PointBullet
    {
        /// <summary>
        /// True only for the bullet the tower fires; children are created with false, so a split
        /// never repeats.
        /// </summary>
        private bool parentBullet;
        /// <summary>
        /// Set once the death handling in update has run, so a dead bullet that keeps updating
        /// spawns its children only on the first of those updates.
        /// </summary>
        private bool exploded;

        static float PI_OVER_4 = (float)(Math.PI / 4.0);

        /// <summary>
        /// Lets the first update after death still record trail points and fire the explosion
        /// particle effect; update clears it right after.
        /// </summary>
        private bool delayDeath = true;

        /// <summary>
        /// draw reads this from the end, newest point first, and uses at most the last five
        /// entries.
        /// </summary>
        static Color[] colors = new Color[] { new Color(0f, 0f, 1f) * 0f, new Color(0f, 0f, 1f) * 0f,
            new Color(0f, 0f, 1f) * 0.125f, 
            new Color(0f, 0f, 1f) * 0.25f, new Color(0f, 0f, 1f), new Color(0f, 0.1f, 1f),
            new Color(0f, 0.275f, 1f), new Color(0f, 0.45f, 1f), new Color(0f, 0.625f, 1f),
            new Color(0f, 0.8f, 1f) };

        static int size = 11;

        /// <summary>
        /// Diameters run from 1.1 to 11 units; loadStaticData divides each one by the image's pixel
        /// size, turning them into draw scales.
        /// </summary>
        static Vector2[] sizes = new Vector2[] {  new Vector2(0.1f * size, 0.1f * size), new Vector2(0.2f * size, 0.2f * size), new Vector2(0.3f * size, 0.3f * size),
            new Vector2(0.4f * size, 0.4f * size), new Vector2(0.5f * size, 0.5f * size), new Vector2(0.6f * size, 0.6f * size),
            new Vector2(0.7f * size, 0.7f * size), new Vector2(0.8f * size, 0.8f * size), new Vector2(0.9f * size, 0.9f * size),
            new Vector2(1f * size, 1f * size) };

        static float childScale = 0.5f;
        static Vector2[] halfSizes = new Vector2[] {  new Vector2(0.1f * size * childScale, 0.1f * size * childScale), new Vector2(0.2f * size * childScale, 0.2f * size * childScale), new Vector2(0.3f * size* childScale, 0.3f * size * childScale),
            new Vector2(0.4f * size * childScale, 0.4f * size * childScale), new Vector2(0.5f * size * childScale, 0.5f * size * childScale), new Vector2(0.6f * size * childScale, 0.6f * size * childScale),
            new Vector2(0.7f * size * childScale, 0.7f * size * childScale), new Vector2(0.8f * size * childScale, 0.8f * size * childScale), new Vector2(0.9f * size * childScale, 0.9f * size * childScale),
            new Vector2(1f * size * childScale, 1f * size * childScale) };

        static Color explosionBulletColor = new Color(0.65f, 0.65f, 1f);

        static ImageInfo bulletImage;

        /// <summary>
        /// Filled backwards as a ring buffer: each write goes to previousLocsStart, which then
        /// moves down one and wraps from -1 to 11, so the newest point sits at previousLocsStart +
        /// 1.
        /// </summary>
        Vector2[] previousLocs; //these hold the locations the last few frames
        int previousLocsStart; //where the newest value will be inserted
        int previousLocsCount; //how many total are there? (ignore ones after this)

        private Bullet[] bullets;

        public BurstLauncherBullet()
        {
            previousLocs = new Vector2[12];
            previousLocsStart = 0;
            previousLocsCount = 0;
            // 6 is MEDIUM (2) | HEAVY (4) from ArmorType.
            effectiveAgainstArmorTypeFlags = 6;
        }

        /// <summary>
        /// initializes the stuff that is common across all bullets - just call the object's init from it
        /// </summary>
        /// <param name="firedFrom">tower that fired the bullet</param>
        /// <param name="target">target of the bullet</param>
        /// <param name="enemies">enemies array from the game</param>
        /// <param name="b">bullets array from the game</param>
        /// <param name="start">starting position</param>
        /// <param name="damage">damage to do</param>
        /// <param name="isParentBullet">whether this bullet splits into child bullets when it dies</param>
        public void init(Tower firedFrom, Enemy target, Enemy[] enemies, Bullet[] b, ref Vector2 start, int damage, bool isParentBullet)
        {
            init(firedFrom, target, enemies, start, 4, 7, 0.5f, true, true, damage, 0, 0, 1f, 0);

            parentBullet = isParentBullet;
            // Writing starts at the last slot because update moves the index downward.
            previousLocsStart = previousLocs.Length - 1;
            previousLocsCount = 0;
            bullets = b; //bullets array

            //make sure the disposal method knows not to dispose just because it left the screen
            delayDisposal = true;

            exploded = false;
            delayDeath = true;
        }

        public override void update(int miliseconds)
        {
            Vector2 last = new Vector2(position.X, position.Y);
            base.update(miliseconds);
            
            if (!dead || delayDeath)
            {
                //add the halfwaypoints from the previous update to the current update, forming a diamond
                Vector2 halfWayPoint = new Vector2(position.X - cosOfAngle * halfSpeed, position.Y - sinOfAngle * halfSpeed);

                // Two points go in per update, the half point first and then the current position,
                // so the current position ends up newest; from slot 11 the half point lands in 11,
                // the position in 10, and previousLocsStart ends at 9.
                previousLocs[previousLocsStart].X = halfWayPoint.X;
                previousLocs[previousLocsStart].Y = halfWayPoint.Y;
                previousLocsStart--;
                previousLocsCount++;
                if (previousLocsStart < 0)
                {
                    previousLocsStart += previousLocs.Length;
                }
                previousLocs[previousLocsStart].X = position.X;
                previousLocs[previousLocsStart].Y = position.Y;
                previousLocsStart--;
                previousLocsCount++;
                if (previousLocsStart < 0)
                {
                    previousLocsStart += previousLocs.Length;
                }

                // On the first update after death the final points are still recorded, then
                // recording stops and the explosion plays once.
                if (dead)
                {
                    delayDeath = false;
                    ParticleEffectManager.doEffect(ParticleEffectType.BURST_BULLET_EXPLOSION, position, 0f, MathHelper.TwoPi);
                }
            }

            if (this.dead && !exploded)
            {
                if (parentBullet)
                {
                    // Children come from the object pool, start at this bullet's death point and
                    // are not parents.
                    BurstLauncherBullet b1 = (BurstLauncherBullet)ObjectPool.getObject(typeof(BurstLauncherBullet));
                    b1.init(turretFiredFrom, target, enemies, bullets, ref position, damage, false);
                    // With no target and a PI/4 offset, each child flies on a fixed heading 45
                    // degrees to one side of this bullet's last heading.
                    b1.target = null;
                    b1.moveAngle = moveAngle + PI_OVER_4;
                    b1.updatesSinceRelocked = 100;
                    BurstLauncherBullet b2 = (BurstLauncherBullet)ObjectPool.getObject(typeof(BurstLauncherBullet));
                    b2.init(turretFiredFrom, target, enemies, bullets, ref position, damage, false);
                    b2.target = null;
                    b2.moveAngle = moveAngle - PI_OVER_4;
                    b2.updatesSinceRelocked = 100;
                    // Both array writes and both numBullets increments happen under bulletsLock,
                    // so they stay together.
                    lock (ThreadLocks.bulletsLock)
                    {
                        bullets[PlayingGame.numBullets++] = b1;
                        bullets[PlayingGame.numBullets++] = b2;
                    }
                }

                exploded = true;
            }

            // Two points are trimmed when the buffer holds more than 10 or the bullet is dead; in
            // flight the count goes 2, 4, ..., 10, then 12 is trimmed back to 10, so the trail
            // holds at 10. Once dead, nothing is added and it drops by 2 per update.
            if (previousLocsCount > previousLocs.Length - 2 || dead)
            {
                if (previousLocsCount > 0)
                {
                    previousLocsCount--;
                }
                if (previousLocsCount > 0)
                {
                    previousLocsCount--;
                }
            }

            // Disposal is held off until the trail has fully drained.
            if (previousLocsCount == 0)
            {
                delayDisposal = false;
            }
        }

        public override void draw()
        {
            // colorIndex picks the size for the newest point, and the loop stops once it drops
            // below 5. Count 10 draws sizes 9 to 5 with colors 9 to 5; count 8 draws sizes 7, 6, 5
            // with colors 9, 8, 7; a count of 5 or less draws nothing.
            int colorIndex = previousLocsCount - 1;
            if (colorIndex > sizes.Length)
            {
                colorIndex = sizes.Length;
            }

            // The newest point is one slot above the write index; the check in the loop wraps 12
            // back to 0.
            int currentLocs = previousLocsStart + 1;
            int arrayColorIterator = colors.Length - 1;

            for (int i = 0; i < previousLocsCount; i++)
            {

                if (colorIndex < 5)
                {
                    return;
                }
                
                if (currentLocs >= previousLocs.Length)
                {
                    currentLocs -= previousLocs.Length;
                }
                Image.drawCenteredPreSized(bulletImage, previousLocs[currentLocs], sizes[colorIndex], false, 0, colors[arrayColorIterator]);
                colorIndex--;
                arrayColorIterator--;
                currentLocs++;
            }
        }

        public static void loadStaticData()
        {
            //load this bullet's graphic
            if (bulletImage == null)
            {
                bulletImage = Image.getImageInfo("strongGlow");
                // The null check limits this division to one pass; a second pass would shrink the
                // sizes again.
                for (int i = 0; i < sizes.Length; i++)
                {
                    sizes[i].X /= bulletImage.pixelWidth;
                    sizes[i].Y /= bulletImage.pixelHeight;
                }
            }
        }
    }
}
