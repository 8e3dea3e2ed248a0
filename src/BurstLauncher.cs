/*
 * Runs a turret that turns toward a target, kicks its barrel back when it fires, flashes a muzzle
 * sprite and alternates two barrel frames, faster while it has a target. init sets the stats and
 * caches the cosine and sine of the starting angle. update refreshes that cache only when the base
 * update turns the tower, and draw and shoot use it to place the barrel, flash, bullet and
 * particles. Shot sounds go through static fields shared by every instance: shoot raises a flag,
 * updateCues adds elapsed time, and handleAudioCuing plays at most one cue per call once enough
 * time has passed.
 */
using Microsoft.Xna.Framework;
using System;
using System.Linq;
using System.Threading;

namespace Spoids
{
    class BurstLauncher : Tower
    {
        private static float PI_OVER_TWO = XnaUtility.PiOver2;

        static char[] descript = "Effective tower on ground\nunits. The foundation of\nany good defense.".ToCharArray();

        private static float recoilDistance = 1.75f;
        private static float recoilTime = 100;
        /// <summary>
        /// Recoil step per update, treating an update as 16 ms: 1.75 * 2 / (100 / 16) = 0.56. The
        /// barrel reaches the full 1.75 in four updates (0.56, 1.12, 1.68, then clamped) and
        /// returns in four more.
        /// </summary>
        private static float recoilSpeed = recoilDistance * 2 / (recoilTime / 16f);

        static int minDelayBetweenShotSounds = 100;
        /// <summary>
        /// These are static, so one timer and one flag serve every Burst Launcher, and many towers
        /// firing together still produce one cue.
        /// </summary>
        static int timeSinceShotSound = 0;
        static bool towerShot = false;

        /// <summary>
        /// barrelFrameNum picks which of the two top images is drawn, and animationTimer
        /// accumulates milliseconds toward animationDelay.
        /// </summary>
        int barrelFrameNum;
        int animationTimer;
        int animationDelay;

        bool recoilingBack = false;
        float recoilOffset;

        float cosAngle;
        float sinAngle;

        float muzzleFlashAlpha;

        static ImageInfo towerBaseImage;
        static ImageInfo muzzleFlashImage;
        static ImageInfo[] towerTopImages;

        static Vector2 baseSize;
        static Vector2 topSize;

        private const int BASE_DAMAGE = 10;
        private const int BASE_RANGE = 100;

        private const int BASE_DELAY = 100;

        public BurstLauncher()
            : base()
        {
            name = "Burst Launcher";
            description = descript;
        }

        /// <summary>
        /// Loads relevant static data once, common between all instances of machine gun.
        /// </summary>
        public static void loadStaticData()
        {
            if (towerBaseImage == null)
            {
                towerBaseImage = Image.getImageInfo("burstLauncherBase");
                // Scales the base image to 27 units square.
                baseSize = new Vector2(27f / towerBaseImage.pixelWidth, 27f / towerBaseImage.pixelHeight);
            }
            if (muzzleFlashImage == null)
            {
                muzzleFlashImage = Image.getImageInfo("muzzleflash");
            }
            if (towerTopImages == null)
            {
                towerTopImages = new ImageInfo[2];
                for (int i = 0; i < towerTopImages.Length; i++)
                {
                    towerTopImages[i] = Image.getImageInfo("burstLauncherTop" + i);
                }

                // Both barrel frames are scaled by frame 0's pixel size, so they need matching
                // dimensions.
                topSize = new Vector2(30.599998f / towerTopImages[0].pixelWidth, 30f / towerTopImages[0].pixelHeight);
            }
        }

        /// <summary>
        /// For star machine gun.
        /// </summary>
        /// <param name="tile"></param>
        /// <param name="enemies"></param>
        /// <param name="bullets"></param>
        public void init(Tile tile, Enemy[] enemies, Bullet[] bullets)
        {
            barrelFrameNum = 0;

            animationTimer = 0;
            animationDelay = 100;

            buyPrice = 70;
            shotDelay = baseDelay = 200;
            damage = baseDamage = 31;
            range = BASE_RANGE;
            
            damageIncreasePercentage = 1.25f;
            rangeIncreasePercentage = 0.15f;
            delayDecreasePercentage = 0.05f;
            init(tile, BASE_RANGE, enemies, bullets);

            recoilOffset = 0;
            recoilingBack = false;
            rotationSpeed = 0.1f;
            // Set after the base init. At PI/2 the cached cosine is 0 and the sine is 1, and the
            // sprite rotation angle - PI/2 is 0, so the turret starts drawn unrotated.
            angle = PI_OVER_TWO;
            cosAngle = XnaUtility.cos(angle);
            sinAngle = XnaUtility.sin(angle);

            lockOnEnemy = Player.defaultMachineGunLockingPreference;
            priority = Player.defaultMachineGunPriority;

            canAttackFlying = true;
            canAttackGround = true;

            mustFaceEnemyToShoot = true;
            mustHaveTargetToShoot = true;

            muzzleFlashAlpha = 0;
        }

        #region Virtual Methods
        public override void draw()
        {
            
            // Uses the cached cosAngle and sinAngle, which init sets and update() refreshes after
            // the angle changes.
            Vector2 positionOffset = new Vector2(recoilOffset * cosAngle, recoilOffset * sinAngle);
            // towerAlpha fades the base, top and flash together.
            Color colorToUse = Color.White * towerAlpha;

            Image.drawCenteredPreSized(towerBaseImage, center, baseSize, false, 0f, colorToUse);
            // The top is pulled back against the barrel direction by recoilOffset.
            Image.drawCenteredPreSized(towerTopImages[barrelFrameNum],
                                        new Vector2(center.X - positionOffset.X, center.Y - positionOffset.Y),
                                        topSize,
                                        false, 
                                        angle - PI_OVER_TWO,
                                        colorToUse);

            // The flash sits 20 units out along the barrel and is skipped once its alpha reaches
            // zero or below.
            Vector2 barrelDrawPos = new Vector2(center.X + 20 * cosAngle,
                                                center.Y + 20 * sinAngle);

            if (muzzleFlashAlpha > 0)
            {
                Image.drawCentered(muzzleFlashImage,
                                   barrelDrawPos,
                                   new Vector2(25, 25),
                                   angle - PI_OVER_TWO,
                                   colorToUse * muzzleFlashAlpha);
            }
        }

        public override void update(int milliseconds)
        {
            float oldAngle = angle;
            base.update(milliseconds);
            // Trigonometry is recomputed only when the base update actually turned the tower.
            if (oldAngle != angle)
            {
                cosAngle = XnaUtility.cos(angle);
                sinAngle = XnaUtility.sin(angle);
            }

            if (recoilingBack)
            {
                // Moves out by recoilSpeed until clamped at recoilDistance, then returns toward 0
                // without going below it.
                recoilOffset = Math.Min(recoilDistance, recoilOffset + recoilSpeed);
                if (recoilOffset >= recoilDistance)
                {
                    recoilingBack = false;
                }
            }
            else
            {
                recoilOffset = Math.Max(0, recoilOffset - recoilSpeed);
            }

            // From 1 after a shot, seven decrements of 0.16 take it below zero; it is 0.04 after
            // six.
            muzzleFlashAlpha -= 0.16f;


            if (isAlive)
            {
                // The barrel frames animate only while the tower is alive.
                animationTimer += milliseconds;
                if (animationTimer >= animationDelay)
                {
                    // Subtracting the delay keeps the remainder, so frame timing does not drift
                    // with uneven update lengths.
                    animationTimer -= animationDelay;

                    // Decrementing from 0 wraps to 1 and from 1 goes to 0, so the two frames
                    // alternate.
                    barrelFrameNum--;
                    if (barrelFrameNum < 0)
                    {
                        barrelFrameNum = 1;
                    }
                }

                // The new delay applies from the next update's check: 50 ms per frame with a
                // target, 75 ms without.
                if (focus != null)
                {
                    animationDelay = 50;
                }
                else
                {
                    animationDelay = 75;
                }
            }
        }

        /// <summary>
        /// For star machine gun.
        /// </summary>
        public override void shoot()
        {
            // These flags drive the flash, recoil and shared sound on the following updates.
            muzzleFlashAlpha = 1f;

            recoilingBack = true;

            towerShot = true;

            //Fire from the tip of the barrel
            Vector2 positionToFireFrom = new Vector2(baseTile.center.X + 5.5f * cosAngle,
                                                     baseTile.center.Y + 5.5f * sinAngle);

            //Fire a bullet
            BurstLauncherBullet firedBullet = (BurstLauncherBullet)ObjectPool.getObject(typeof(BurstLauncherBullet));
            // The bullet starts 5.5 units from the tile center along the barrel, and the pooled
            // object is cast to the bullet type requested.
            firedBullet.init(this, focus, enemies, bullets, ref positionToFireFrom, damage, true);

            //Thread safety woot
            lock (ThreadLocks.bulletsLock)
            {
                // Taking the slot and incrementing the count under bulletsLock keeps two shooters
                // from writing the same slot.
                bullets[PlayingGame.numBullets++] = firedBullet;
            }

            // The particle burst is placed 8 units out and spreads from angle - PI/6 to angle +
            // PI/6, since PI_OVER_TWO / 3 is PI/6.
            ParticleEffectManager.doEffect(ParticleEffectType.BURST_LAUNCHER_SHOT,
                                           new Vector2(baseTile.center.X + 8 * cosAngle,
                                                     baseTile.center.Y + 8 * sinAngle),
                                           angle - PI_OVER_TWO / 3,
                                           angle + PI_OVER_TWO / 3);

        }
        #endregion

        #region Audio Cue Methods
        public static void handleAudioCuing()
        {

            // A shot during the cooldown plays no cue, and its flag is still cleared below, so it
            // is not replayed later.
            if (towerShot && timeSinceShotSound >= minDelayBetweenShotSounds)
            {
                timeSinceShotSound = 0;
                XACTAudio.playCue("burstlauncher");
            }

            towerShot = false;
        }
        public static void updateCues(int milliseconds)
        {
            // Adds elapsed time so handleAudioCuing can measure the gap since the last cue.
            timeSinceShotSound += milliseconds;
        }
        #endregion
    }
}
