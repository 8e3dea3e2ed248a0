/*
 * A slow flying boss enemy that, while still more than a set distance from the end of its path,
 * releases sets of FlyingEnemy1 enemies from its own position into the shared enemy ring. Each
 * update flaps the wings by changing their drawn width, fades the boss in, and emits a rear
 * particle trail on a timer. It then runs the release timers and hands off to the base Enemy
 * movement. Released enemies are inserted under ThreadLocks.enemiesLock. init must run before
 * update, since it supplies the enemy array and resets every timer.
 */
using System;
using Microsoft.Xna.Framework;

namespace Spoids
{
    class FlyingCarrierBoss : Enemy
    {
        /// <summary>
        /// Releases happen only while distanceFromEnd is above this. Closer than that, the carrier
        /// stops dropping enemies and switches to a fixed, faster speed.
        /// </summary>
        private const float DISTANCE_THRESHOLD_TO_DROP_ENEMIES = 725;
        private const int ENEMIES_TO_DROP = 5;
        float onAlpha;
        bool growing;
        /// <summary>
        /// Milliseconds between single enemies within a set; setReleaseTime is the wait in
        /// milliseconds before a set begins.
        /// </summary>
        private int releaseTime = 500;
        private int setReleaseTime = 20000;
        private const float SHADOW_OFFSET = 8;
        private Enemy[] enemies;
        //textures
        private static ImageInfo bossImage;
        private static ImageInfo bossFrontImage, bossMidImage, bossEndImage;
        private static ImageInfo bossBodyImage, bossWingsImage;

        private int numReleased = 0;
        private int timeSinceLastSet = 0;
        private int timeSinceLastEnemyCreate = 0;
        private float width;
        private int enemyListIndex;

        //some code to allow effects
        private int trailTimer = 0;
        //end effect

        public FlyingCarrierBoss()
        {
            color = new Color(0, 0, 1);
            size = 57;
            halfSize = size * 0.5f;

            armorTypeFlags = 12;
        }

        public static void loadStaticData()
        {
            if (bossBodyImage == null)
            {
                if (bossBodyImage == null)
                {
                    bossBodyImage = Image.getImageInfo("carrierBody");
                }
                if (bossWingsImage == null)
                {
                    bossWingsImage = Image.getImageInfo("carrierWings");
                }
            }

        }

        /// <summary>
        /// Values set after the base init override whatever it assigned. width starts at full size,
        /// so the first wing pass is a shrink.
        /// </summary>
        public void init(int waveNumber, Path path, Enemy[] e, int listIndex)
        {
            init(0.3f, waveNumber, false/*no bonus travel*/, path);

            //don't change anything after this line please...
            speed = 0.5f;
            health = 14725;
            cashFromKill = 50;
            damageToPlayerHealth = 2;

            width = size;
            pointTowardsPath = true;
            rotationSpeed = 0.02f;
            flying = true;
            invisible = false;
            invisibleByDefault = false;

            //release timer
            releaseTime = 500;
            setReleaseTime = 20000;
            numReleased = 0;
            timeSinceLastSet = 0;
            timeSinceLastEnemyCreate = 0;
            enemyListIndex = listIndex;
            growing = false;
            width = size;
            //some code to allow effects
            trailTimer = 0;
            onAlpha = 0;
            //end effect   

            enemies = e;
        }
        /// <summary>
        /// Walks the live part of the 1024-slot ring from enemiesStart for numEnemies entries,
        /// wrapping with &amp; 1023. For example, start 1022 with 4 enemies checks slots 1022,
        /// 1023, 0 and 1. Returns -1 when the carrier isn't among them. Call it only while holding
        /// enemiesLock, so the bounds can't shift during the walk.
        /// </summary>
        private int findIndexOfSelf()
        {

            int tempS = PlayingGame.enemiesStart;

            for (int i = 0; i < PlayingGame.numEnemies; i++)
            {
                if (enemies[tempS] == this)
                {
                    return tempS;
                }
                tempS = (++tempS & 1023);
            }
            return -1;
        }
        public override void update(int miliseconds)
        {

            // Wing width moves 3 units per update between 2 and the full size 57, so each pass
            // takes 19 updates (57, 54, ... 3, then clamped to 2, and back the same way).
            if (growing)
            {
                width = Math.Min(width + 3, size);
                if (width >= size)
                {
                    growing = false;
                }
            }
            else
            {
                width = Math.Max(width - 3, 2);
                if (width <= 2)
                {
                    growing = true;
                }
            }

            // Fades in over 45 updates at 0.0225 each, clamped at 1.
            onAlpha = Math.Min(onAlpha + 0.0225f, 1);
            //some code to allow effects
            trailTimer += miliseconds;
            // Subtracting 128 instead of zeroing keeps the leftover time, so trail puffs average
            // 128 ms apart even with uneven frame lengths. Each puff spawns 20 units behind and
            // spreads about 36 degrees either side of the reverse heading.
            if (trailTimer >= 128)
            {
                Vector2 temp = new Vector2(moveCos * 20, moveSin * 20);
                ParticleEffectManager.doEffect(ParticleEffectType.CARRIER_TRAIL, new Vector2(position.X - temp.X, position.Y - temp.Y), moveAngle - MathHelper.Pi - 0.62831855f, moveAngle - MathHelper.Pi + 0.62831855f);
                trailTimer -= 128;
            }
            //end effect   

            if (distanceFromEnd > DISTANCE_THRESHOLD_TO_DROP_ENEMIES)
            {
                timeSinceLastSet += miliseconds;
                // Once more than setReleaseTime ms have passed, one enemy comes out per
                // releaseTime ms. timeSinceLastSet keeps growing during the set and resets only
                // after ENEMIES_TO_DROP releases, so the next set waits another full 20 s.
                if (timeSinceLastSet > setReleaseTime)
                {
                    timeSinceLastEnemyCreate += miliseconds;
                    if (timeSinceLastEnemyCreate > releaseTime)
                    {
                        FlyingEnemy1 temp = ((FlyingEnemy1)ObjectPool.getObject(typeof(FlyingEnemy1)));
                        temp.init(waveNumber, path);
                        temp.start();
                        // The new enemy starts from the carrier's position, heading and path
                        // progress rather than from the path start.
                        temp.changeEnemyPath(position, nodeToTravelTo, distanceFromEnd, moveAngle);
                        lock (ThreadLocks.enemiesLock)
                        {

                            // Claims the next ring slot first. If the carrier is found, the
                            // newcomer takes the carrier's old slot and the carrier moves into the
                            // new end slot; otherwise the newcomer goes straight into the end
                            // slot. Either way the count grows by one.
                            PlayingGame.enemiesEnd = ((++PlayingGame.enemiesEnd) & 1023);

                            int temp2 = findIndexOfSelf();
                            if (temp2 != -1)
                            {
                                enemies[temp2] = temp;
                                enemies[PlayingGame.enemiesEnd] = this;

                            }
                            else
                            {
                                enemies[PlayingGame.enemiesEnd] = temp;
                            }

                            PlayingGame.numEnemies++;
                        }

                        numReleased++;
                        timeSinceLastEnemyCreate = 0;
                        // The deploy burst spreads in every direction.
                        ParticleEffectManager.doEffect(ParticleEffectType.CARRIER_DEPLOY, new Vector2(position.X, position.Y), 0, MathHelper.TwoPi);
                    }

                    if (numReleased == ENEMIES_TO_DROP)
                    {
                        numReleased = 0;
                        timeSinceLastEnemyCreate = 0;
                        timeSinceLastSet = 0;
                    }
                }
            }
            else
            {
                speed = 0.625f;
            }

            base.update(miliseconds);
        }

        public override void draw()
        {
            //drawing code to allow others to see this object
            Color drawColor = Color.Black * (dieingAlpha * 0.5f * onAlpha);
            // The shadow is drawn first, offset 8 units and half as opaque, so the lit body and
            // wings cover it. The wings use the flapping width on the X axis only.
            Image.drawCentered(bossBodyImage, new Vector2(position.X + SHADOW_OFFSET, position.Y - SHADOW_OFFSET), new Vector2(size, size), angle - XnaUtility.PiOver2, drawColor);
            Image.drawCentered(bossWingsImage, new Vector2(position.X + SHADOW_OFFSET, position.Y - SHADOW_OFFSET), new Vector2(width, size), angle - XnaUtility.PiOver2, drawColor);

            drawColor = Color.White * (dieingAlpha * onAlpha);

            Image.drawCentered(bossBodyImage, position, new Vector2(size, size), angle - XnaUtility.PiOver2, drawColor);
            Image.drawCentered(bossWingsImage, position, new Vector2(width, size), angle - XnaUtility.PiOver2, drawColor);
        }
    }
}
