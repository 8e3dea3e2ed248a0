/*
 * Runs a turret that turns toward targets, recoils its top slightly on each shot and fires a
 * bullet aimed at the target's position at that moment. It computes the cosine and sine of its
 * angle on each draw and shot rather than caching them. Its shot sound uses static fields shared
 * by every Pulse Laser: shoot sets a flag, updateCues adds elapsed time, and handleAudioCuing
 * plays one cue when the flag is set and at least 97 ms have passed.
 */
using Microsoft.Xna.Framework;
using System;
using System.Linq;
using System.Threading;

namespace Spoids
{
    class PulseLaser : Tower
    {
        private static float PI_OVER_TWO = XnaUtility.PiOver2;
        
        private static float recoilDistance = 0.5f;
        private static float recoilTime = 50.0f;
        /// <summary>
        /// 0.5 * 2 / (50 / 16) = 0.32 per update, so the top reaches the full 0.5 recoil in two
        /// updates (0.32, then clamped) and returns in two.
        /// </summary>
        private static float recoilSpeed = recoilDistance * 2 / (recoilTime / 16f);
        

        bool recoilingBack = false;
        float recoilOffset;

        //Sound stuff
        private static int minDelayBetweenShotSounds = 97;
        /// <summary>
        /// Static, so one timer and one flag cover every Pulse Laser at once.
        /// </summary>
        private static int timeSinceShotSound = 0;
        private static bool towerShot = false;

        static char[] descript = "Basic and cheap tower\neffective at attacking all\nenemies. The foundation\nto any defense.".ToCharArray();

        //Textures drawn
        static ImageInfo turretBaseImage;
        static ImageInfo turretImage;
        static ImageInfo muzzleFlashImage;

        static Vector2 topSize;
        static Vector2 baseSize;

        float muzzleFlashAlpha;

        public PulseLaser()
            : base()
        {
            name = "Pulse Laser";
            description = descript;
        }

        /// <summary>
        /// Loads relevant static data once, common between all instances of machine gun.
        /// </summary>
        public static void loadStaticData()
        {
            if (turretBaseImage == null)
            {
                turretBaseImage = Image.getImageInfo("pulseLaserBase");
            }
            if (turretImage == null)
            {
                turretImage = Image.getImageInfo("pulseLaserTop");
            }
            if (muzzleFlashImage == null)
            {
                muzzleFlashImage = Image.getImageInfo("muzzleflash");
            }

            // These sizes are recomputed on every call, outside the null checks, to draw the top
            // 30 units square and the base 27 units square.
            topSize = new Vector2(30f / turretImage.pixelWidth, 30f / turretImage.pixelHeight);
            baseSize = new Vector2(27f / turretBaseImage.pixelWidth, 27f / turretBaseImage.pixelHeight);
        }

        /// <summary>
        /// For star machine gun.
        /// </summary>
        /// <param name="tile"></param>
        /// <param name="enemies"></param>
        /// <param name="bullets"></param>
        public void init(Tile tile, Enemy[] enemies, Bullet[] bullets)
        {
            range = 115;
            buyPrice = 40;

            shotDelay = baseDelay = 125;
            damage = baseDamage = 30;
            damageIncreasePercentage = 1.25f;
            rangeIncreasePercentage = 0.15f;
            delayDecreasePercentage = 0.05f;

            // The range of 115 is set above and also passed to the base init here.
            init(tile, 115, enemies, bullets);

            recoilOffset = 0;
            recoilingBack = false;
            rotationSpeed = 0.1f;
            // Set after the base init; at PI/2 the sprite rotation angle - PI/2 is 0.
            angle = PI_OVER_TWO;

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
            Vector2 positionOffset = new Vector2(recoilOffset * XnaUtility.cos(angle), recoilOffset * XnaUtility.sin(angle));
            Color colorToUse = Color.White * towerAlpha;

            Image.drawCenteredPreSized(turretBaseImage, center, baseSize, false, 0f, colorToUse);
            // The top is drawn pulled back against the barrel direction by recoilOffset.
            Image.drawCenteredPreSized(turretImage, center - positionOffset, topSize, false, angle - PI_OVER_TWO, colorToUse);

            Vector2 barrelDrawPos = new Vector2(center.X + 20 * XnaUtility.cos(angle),
                                                center.Y + 20 * XnaUtility.sin(angle));

            // The flash is drawn on every call, 20 units out along the barrel, with its opacity
            // taken from muzzleFlashAlpha.
            Image.drawCentered(muzzleFlashImage,
                               barrelDrawPos,
                               new Vector2(25, 25),
                               angle - PI_OVER_TWO,
                               colorToUse * muzzleFlashAlpha);
        }

        public override void update(int milliseconds)
        {
            base.update(milliseconds);

            if (recoilingBack)
            {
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

            // Falls 0.16 per update from the 1 that shoot sets.
            muzzleFlashAlpha -= 0.16f;
        }

        /// <summary>
        /// For star machine gun.
        /// </summary>
        public override void shoot()
        {
            towerShot = true;
            muzzleFlashAlpha = 1f;

            recoilingBack = true;

            //Fire from the tip of the barrel
            Vector2 positionToFireFrom = new Vector2(baseTile.Center().X + 13 * XnaUtility.cos(angle),
                                                     baseTile.Center().Y + 13 * XnaUtility.sin(angle));

            //Fire a bullet
            PulseLaserBullet firedBullet = (PulseLaserBullet)ObjectPool.getObject(typeof(PulseLaserBullet));
            // This dereferences focus, so it needs a current target. The bullet leaves 13 units
            // along the barrel toward the target's position when fired and carries the tower's
            // level.
            firedBullet.init(this, focus, enemies, bullets, positionToFireFrom, focus.position, damage, level);

            //Thread safety woot
            lock (ThreadLocks.bulletsLock)
            {
                // Taking the slot and incrementing the count under bulletsLock keeps concurrent
                // shooters from writing the same slot.
                bullets[PlayingGame.numBullets++] = firedBullet;
            }

            // Particles start at the firing point and spread from angle - PI/6 to angle + PI/6.
            ParticleEffectManager.doEffect(ParticleEffectType.PULSE_LASER_SHOT,
                                           positionToFireFrom,
                                           angle - PI_OVER_TWO / 3,
                                           angle + PI_OVER_TWO / 3);
        }

        #endregion

        #region Audio Cue Methods
        public static void handleAudioCuing()
        {

            // During the cooldown no cue plays, and the flag is cleared anyway.
            if (towerShot && timeSinceShotSound >= minDelayBetweenShotSounds)
            {
                timeSinceShotSound = 0;
                XACTAudio.playCue("pulselaser");
            }

            towerShot = false;
        }
        public static void updateCues(int milliseconds)
        {
            timeSinceShotSound += milliseconds;
        }
        #endregion
    }
}
