/*
 * Implements a tower with zero damage that fires RadarTowerBullet scans, raises the range of
 * nearby non-radar towers while it stands, and animates a radar display. Each update first sets
 * how many frames the next scan may skip, based on how far the last scan found an invisible enemy.
 * It then runs firing, the glow, the blips and the sweep. Scans report back through enemyScanned,
 * which sets a flag shared by all radar towers. handleAudioCuing turns that flag into at most one
 * sound per 300 ms, timed by updateCues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

// Defines a radar tower
namespace Spoids
{
    class RadarTower : Tower
    {
        private static char[] descript = "Reveals invisible enemies\nthat come within range\nfor a short period of time.".ToCharArray();

        /// <summary>
        /// Shared by all radar towers and locked while used; it gives each tower a different first
        /// blip delay.
        /// </summary>
        private static Random random = new Random((int)DateTime.Now.Ticks);
        private float radarAngle;

        /// <summary>
        /// Brightness of the sweep lines, oscillating between 0.9 and 1 at 0.005 per update, 20
        /// updates each way.
        /// </summary>
        private float radarLinesGlow = 1.0f;
        private Boolean glowUp;

        //Time since the last radar blip
        private int timeSinceRadarEnemied = 0;
        //Delay between radar blips
        private int radarDelay = 0;
        /// <summary>
        /// Fading blips shown on the tower face; 25 is only the starting capacity.
        /// </summary>
        private List<RadarEnemy> radarEnemies;
        private int timeLastPlay = 0;

        //Audio cue limiting
        private static int minDelayBetweenShotSounds = 300;
        /// <summary>
        /// Static, so the radar cue is limited across all towers, not per tower.
        /// </summary>
        private static int timeSinceShotSound = 0;

        //How much this radar tower increases its neighbors' range
        public float percentageIncreaseToNeighborsRange;

        public RadarTower()
            : base()
        {
            radarEnemies = new List<RadarEnemy>(25);
            description = descript;
            timeLastPlay = 0;

            framesToWaitBeforeCheckingEnemies = 0;

            // Thresholds for the scan wait in update, from 1.25 to 6 times rangeSquared as it
            // stands when the constructor runs.
            rangeMultiples[8] = rangeSquared * 6.0f;
            rangeMultiples[7] = rangeSquared * 5.0f;
            rangeMultiples[6] = rangeSquared * 4.0f;
            rangeMultiples[5] = rangeSquared * 3.5f;
            rangeMultiples[4] = rangeSquared * 3.0f;
            rangeMultiples[3] = rangeSquared * 2.5f;
            rangeMultiples[2] = rangeSquared * 2.0f;
            rangeMultiples[1] = rangeSquared * 1.5f;
            rangeMultiples[0] = rangeSquared * 1.25f;
        }

        //Static pointers to the actual images for faster texture drawin' ALL AROUND
        private static ImageInfo radarTowerBaseImage;
        private static ImageInfo radarTowerLinesImage;
        private static ImageInfo radarTowerInnerSweepImage;
        private static ImageInfo radarTowerGlassImage;
        private static ImageInfo pointImage;
        //Draw sizes
        private static Vector2 baseSize;
        private static Vector2 lineSize;
        private static Vector2 sweepSize;
        private static Vector2 glassSize;
        private static Vector2 pointSize;

        public static void loadStaticData()
        {
            // Image info is looked up only once, but the draw sizes below are recomputed on every
            // call.
            if (radarTowerBaseImage == null)
            {
                radarTowerBaseImage = Image.getImageInfo("radarTowerBase");
            }

            if (radarTowerLinesImage == null)
            {
                radarTowerLinesImage = Image.getImageInfo("radarTowerLines");
            }

            if (radarTowerInnerSweepImage == null)
            {
                radarTowerInnerSweepImage = Image.getImageInfo("radarTowerInnerSweep");
            }

            if (radarTowerGlassImage == null)
            {
                radarTowerGlassImage = Image.getImageInfo("radarTowerGlass");
            }

            if (pointImage == null)
            {
                pointImage = Image.getImageInfo("point");
            }

            // Each size is the scale that makes the image 27 units across whatever its pixel size,
            // for example 0.5 for a 54-pixel-wide texture; the point blip is scaled to 2 units.
            baseSize = new Vector2(27f / (float)radarTowerBaseImage.pixelWidth, 27f / (float)radarTowerBaseImage.pixelHeight);
            lineSize = new Vector2(27f / (float)radarTowerLinesImage.pixelWidth, 27f / (float)radarTowerLinesImage.pixelHeight);
            sweepSize = new Vector2(27f / (float)radarTowerInnerSweepImage.pixelWidth, 27f / (float)radarTowerInnerSweepImage.pixelHeight);
            glassSize = new Vector2(27f / (float)radarTowerGlassImage.pixelWidth, 27f / (float)radarTowerGlassImage.pixelHeight);
            pointSize = new Vector2(2f / (float)pointImage.pixelWidth, 2f / (float)pointImage.pixelHeight);
        }

        //Init from reset, set up all the crap
        public void init(Tile tile, Enemy[] enemies, Bullet[] bullets)
        {
            // No damage and no shot delay, and of the three increase percentages only range (0.15)
            // is nonzero.
            damage = 0;
            buyPrice = 50;
            shotDelay = baseDelay = 0;
            this.timeToReveal = 5000;
            this.percentageIncreaseToNeighborsRange = 0.075f;
            this.damageIncreasePercentage = 0f;
            this.rangeIncreasePercentage = 0.15f;
            this.delayDecreasePercentage = 0f;

            // The base init receives a range of 85 after the fields above are set.
            this.init(tile, 85f, enemies, bullets);

            radarEnemies.Clear();

            this.timeSinceRadarEnemied = 0;

            // The first blip comes 500 to 1249 ms after init.
            lock (random)
            {
                radarDelay = random.Next(750);
            }
            radarDelay += 500;

            canHaveRangeAmplified = false;
            lockOnEnemy = true;
            this.priority = TurretPriority.CLOSEST_TO_TURRET;
            canAttackFlying = true;
            canAttackGround = true;

            timeSinceShot = 0;
            mustFaceEnemyToShoot = false;
            mustHaveTargetToShoot = false;

            name = "Radar Tower";
            reveals = true;

            // Clearing the last scan and the wait counter lets the first update after init allow a
            // full scan.
            lastRadarBullet = null;

            framesToWaitBeforeCheckingEnemies = 0;
        }

        //Increment the range of neighboring towers
        public override void handleBuyAction(List<Tower> turrets)
        {
            foreach (Tower t in turrets)
            {
                //Only add radar increases to their neighbors
                if (t.GetType() != typeof(RadarTower))
                {
                    float distance = XnaUtility.squaredDistanceBetween(ref center, ref t.getTile().center);
                    if (distance <= rangeSquared)
                    {
                        t.adjustRangeAmplification(this.percentageIncreaseToNeighborsRange);
                    }
                }
            }
        }

        //Inverse of above
        public override void handleSellAction(List<Tower> turrets)
        {
            // Removes the same amount from the non-radar towers within range, mirroring
            // handleBuyAction.
            foreach (Tower t in turrets)
            {
                if (t.GetType() != typeof(RadarTower))
                {
                    float distance = XnaUtility.squaredDistanceBetween(ref center, ref t.getTile().center);
                    if (distance <= rangeSquared)
                    {
                        t.adjustRangeAmplification(-this.percentageIncreaseToNeighborsRange);
                    }
                }
            }
        }

        public override int getUpgradePrice()
        {
            // Truncated to an int: the base price of 50 gives 33.
            return (int)(buyPrice / 1.5f);
        }

        public override void update(int milliseconds)
        {
            #region Computing frames to wait

            // A new wait is chosen only after a scan has fired and the previous wait has run out.
            // The further the last scan's nearest invisible enemy lay beyond these thresholds, the
            // longer the wait: 5 frames beyond 1.25 times rangeSquared, up to 100 frames beyond 6
            // times.
            if (lastRadarBullet != null && framesToWaitBeforeCheckingEnemies == 0)
            {
                if (lastRadarBullet.closestInvisibleDistance > rangeMultiples[8])
                {
                    framesToWaitBeforeCheckingEnemies = 100;
                }
                else if (lastRadarBullet.closestInvisibleDistance > rangeMultiples[7])
                {
                    framesToWaitBeforeCheckingEnemies = 80;
                }
                else if (lastRadarBullet.closestInvisibleDistance > rangeMultiples[6])
                {
                    framesToWaitBeforeCheckingEnemies = 60;
                }
                else if (lastRadarBullet.closestInvisibleDistance > rangeMultiples[5])
                {
                    framesToWaitBeforeCheckingEnemies = 50;
                }
                else if (lastRadarBullet.closestInvisibleDistance > rangeMultiples[4])
                {
                    framesToWaitBeforeCheckingEnemies = 40;
                }
                else if (lastRadarBullet.closestInvisibleDistance > rangeMultiples[3])
                {
                    framesToWaitBeforeCheckingEnemies = 30;
                }
                else if (lastRadarBullet.closestInvisibleDistance > rangeMultiples[2])
                {
                    framesToWaitBeforeCheckingEnemies = 20;
                }
                else if (lastRadarBullet.closestInvisibleDistance > rangeMultiples[1])
                {
                    framesToWaitBeforeCheckingEnemies = 10;
                }
                else if (lastRadarBullet.closestInvisibleDistance > rangeMultiples[0])
                {
                    framesToWaitBeforeCheckingEnemies = 5;
                }
                else
                {
                    framesToWaitBeforeCheckingEnemies = 0;
                }
            }

            // The count drops by one per update, but a frame in which a spoid was created clears
            // it, so the next scan checks enemies at once.
            if (framesToWaitBeforeCheckingEnemies > 0 && !spoidCreatedThisFrame)
            {
                framesToWaitBeforeCheckingEnemies--;
            }
            else if (spoidCreatedThisFrame)
            {
                framesToWaitBeforeCheckingEnemies = 0;
            }

            #endregion

            timeSinceShot += milliseconds;

            updateRangleAlpha(isSelected);

            //Only shoot if alive
            if (isAlive == true)
            {
                //Update our fire status
                handleFiring();
                updateKillCamFocus();
            }

            //Add to total play time
            timeLastPlay += milliseconds;

            //Update radar glow
            if (glowUp)
            {
                radarLinesGlow = Math.Min(1.0f, radarLinesGlow + .005f);
                if (radarLinesGlow == 1f)
                {
                    glowUp = false;
                }
            }
            else
            {
                radarLinesGlow = Math.Max(0.9f, radarLinesGlow - .005f);
                if (radarLinesGlow <= 0.9f)
                {
                    glowUp = true;
                }
            }

            //Update the radar sweep
            timeSinceRadarEnemied += milliseconds;
            // After the first blip, delays come from the frame number: its low nine bits plus 750
            // give 750 to 1261 ms. Subtracting the delay, rather than zeroing the timer, keeps the
            // leftover time.
            if (timeSinceRadarEnemied > radarDelay)
            {
                timeSinceRadarEnemied -= radarDelay;
                float w = 0f;
                radarDelay = ((int)XnaUtility.frameNumber & 511) + 750;
                // Blip radius: the frame number plus the kill-cam focus, truncated and masked with
                // 6, gives 0, 2, 4 or 6, so w is 3, 5, 7 or 9.
                w = ((int)((int)XnaUtility.frameNumber +
                    killCamFocus.X +
                    killCamFocus.Y) &
                    6) + 3f;

                // No new blips are added while the game runs slowly, though existing blips still
                // fade.
                if (!XnaUtility.runningSlowly)
                {
                    // The blip is placed along the sweep's current direction, radarAngle minus a
                    // quarter turn, the same rotation draw uses for the sweep image.
                    radarEnemies.Add(new RadarEnemy(1f, new Vector2(XnaUtility.cos(radarAngle - MathHelper.PiOver2) * w, XnaUtility.sin(radarAngle - MathHelper.PiOver2) * w)));
                }
            }

            //Update blips
            for (int i = 0; i < radarEnemies.Count; ++i)
            {
                // A blip fades by 0.005 per update and lasts 200 updates from full. An expired
                // entry is replaced by the last entry and the list is shortened. i then steps back
                // so the moved entry is checked too; blip order does not matter.
                RadarEnemy re = radarEnemies[i];
                re.alpha -= 0.005f;
                if (re.alpha <= 0)
                {
                    int index = radarEnemies.Count - 1;
                    radarEnemies[i] = radarEnemies[index];
                    radarEnemies.RemoveAt(index);
                    i--;
                }
                else
                {
                    radarEnemies[i] = re;
                }
            }

            // angle and radarAngle both turn 0.05 radians per update and are wrapped back into 0
            // to 2π.
            angle -= 0.05f;
            if (angle < 0)
            {
                angle += MathHelper.TwoPi;
            }

            radarAngle -= 0.05f;
            if (radarAngle < 0)
            {
                radarAngle += MathHelper.TwoPi;
            }
        }

        public override void draw()
        {
            Color fadeColor = Color.White * towerAlpha;

            // Layer order is base, glowing lines, blips, rotating sweep, then glass on top; blips
            // ignore towerAlpha and use only their own fade.
            Image.drawCenteredPreSized(RadarTower.radarTowerBaseImage, center, RadarTower.baseSize, false, 0f, fadeColor);
            Image.drawCenteredPreSized(RadarTower.radarTowerLinesImage, center, RadarTower.lineSize, false, 0f, fadeColor * radarLinesGlow);

            RadarEnemy re;
            foreach (RadarEnemy e in radarEnemies)
            {
                re = e;

                Image.drawCenteredPreSized(pointImage, new Vector2(center.X + re.offset.X, center.Y + re.offset.Y), pointSize, false, 0f, Color.LimeGreen * re.alpha);
            }

            Image.drawCenteredPreSized(radarTowerInnerSweepImage, center, sweepSize, false, radarAngle - MathHelper.PiOver2, fadeColor);
            Image.drawCenteredPreSized(radarTowerGlassImage, center, glassSize, false, 0f, fadeColor);
        }

        //Not really a tangible "bullet", but we might wanna project something
        private int framesToWaitBeforeCheckingEnemies = 0;
        private RadarTowerBullet lastRadarBullet;
        public override void shoot()
        {
            // The bullet comes from the object pool; the boolean passed to init tells it whether
            // this scan may check enemies, true only when no wait is pending.
            RadarTowerBullet rtb = (RadarTowerBullet)ObjectPool.getObject(typeof(RadarTowerBullet));
            rtb.init(this, enemies, range, timeToReveal, framesToWaitBeforeCheckingEnemies == 0, radarAngle, leftXBoundingBoxValue, rightXBoundingBoxValue, lowerYBoundingBoxValue, upperYBoundingBoxValue);

            // The shared bullet array and its count are changed only under the bullets lock.
            lock (ThreadLocks.bulletsLock)
            {
                bullets[PlayingGame.numBullets++] = rtb;
            }

            // Kept so the next update can read how far away the nearest invisible enemy was.
            lastRadarBullet = rtb;
        }

        //A bullet called us, this means the enemy we scanned has been revealed, inside the radar bullet
        public void enemyScanned()
        {
            // Sets a flag shared by all radar towers, so several scans in one frame lead to at
            // most one cue.
            enemyWasScanned = true;
        }

        static bool enemyWasScanned = false;

        public static void handleAudioCuing()
        {
            // The cue plays only when a scan happened and at least 300 ms have passed since the
            // last cue. The flag is cleared on every call, so scans during the cool-down are
            // dropped, not queued.
            if (enemyWasScanned && timeSinceShotSound >= minDelayBetweenShotSounds)
            {
                timeSinceShotSound = 0;
                XACTAudio.playCue("radar");
            }
            enemyWasScanned = false;
        }

        public static void updateCues(int milliseconds)
        {
            // Time since the last cue; handleAudioCuing resets it to zero when the cue plays.
            timeSinceShotSound += milliseconds;
        }
    }
}
