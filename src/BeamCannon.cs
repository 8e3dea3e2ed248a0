/*
 * Runs a ground-only turret that builds a visible charge of particles, fires a pooled beam bullet
 * along the line to its target, and then kicks its barrel back and forward again. loadStaticData
 * fills the shared images and scale factors that draw reads, so it must run before any instance
 * draws. init sets the stats and hands the range to the base tower. Each update moves the recoil
 * and the muzzle flash, and it emits charge particles until shoot resets the cycle. Shots set one
 * shared flag that handleAudioCuing turns into a single sound cue.
 */
namespace Spoids
{
    using Microsoft.Xna.Framework;
    using System;

    internal class BeamCannon : Tower
    {
        private static ImageInfo towerTopImage;
        private static ImageInfo towerBaseImage;

        private static float PI_OVER_TWO = MathHelper.PiOver2;
        private static float recoilDistance = 4f;
        private static float recoilTime = 150f;
        /// <summary>
        /// Distance per update, not per millisecond: 8 / (150 / 16) ≈ 0.853, so about five updates
        /// out to 4 and five back at 16 ms frames.
        /// </summary>
        private static float recoilSpeed = (recoilDistance * 2f) / (recoilTime / 16f);
        private bool recoilingBack;
        private float recoilOffset;
        private static ImageInfo muzzleFlashImage;
        private int chargeTimer;
        private int numCharged;
        private float muzzleFlashAlpha;
        private static Vector2 baseSize;
        private static Vector2 topSize;
        private float inverseRange;

        private const int BASE_DAMAGE = 150;
        private const int BASE_RANGE = 300;
        private const int BASE_DELAY = 2500;

        public BeamCannon()
        {
            this.name = "Beam Cannon";
            this.description = descript;
        }

        public static void loadStaticData()
        {
            if (towerTopImage == null)
            {
                towerTopImage = Image.getImageInfo("beamCannonTop");
            }
            if (towerBaseImage == null)
            {
                towerBaseImage = Image.getImageInfo("beamCannonBase");
            }
            if (muzzleFlashImage == null)
            {
                muzzleFlashImage = Image.getImageInfo("muzzleflash");
            }

            // Turns the target on-screen size into scale factors, e.g. a 54-pixel-wide base image
            // gives 27 / 54 = 0.5. Images load only once, but these factors are rebuilt on every
            // call.
            baseSize = new Vector2(27f / (float)towerBaseImage.pixelWidth, 27f / (float)towerBaseImage.pixelHeight);
            topSize = new Vector2(28.5f / (float)towerTopImage.pixelWidth, 28.5f / (float)towerTopImage.pixelHeight);
        }


        public void init(Tile tile, Enemy[] enemies, Bullet[] bullets)
        {
            buyPrice = 135;

            shotDelay = 2050;
            baseDelay = 2050;

            damage = 620;
            baseDamage = 620;
            damageIncreasePercentage = 1.5f;

            this.rangeIncreasePercentage = 0.1f;

            this.delayDecreasePercentage = 0.05f;

            // Range is only known after the base init, so inverseRange must be computed after this
            // call and not before.
            this.init(tile, 185f, enemies, bullets);
            inverseRange = 1f / range;

            this.recoilOffset = 0f;
            this.chargeTimer = 0;
            this.numCharged = 0;
            this.rotationSpeed = 0.1f;
            this.angle = PI_OVER_TWO;

            lockOnEnemy = Player.defaultLaserTurretLockingPreference;
            priority = Player.defaultLaserTurretPriority;

            canAttackFlying = false;
            canAttackGround = true;
            mustFaceEnemyToShoot = true;
            mustHaveTargetToShoot = true;
            muzzleFlashAlpha = 0f;
        }


        public override void update(int milliseconds)
        {


            // The base tower update is skipped while the barrel is away from rest, so the tower
            // does no base-class work until the recoil has fully returned.
            if (recoilOffset == 0f) { base.update(milliseconds); }

            // Fades 10 alpha per second, so a flash set to 1 disappears after 100 ms; it may go
            // negative, which draw treats as hidden.
            muzzleFlashAlpha -= ((float)milliseconds / 1000f) * 10f;


            if (recoilingBack)
            {
                recoilOffset = Math.Min(recoilDistance, (recoilOffset += recoilSpeed));

                if (recoilOffset >= recoilDistance)
                {
                    recoilingBack = false;
                }

            }
            else
            {
                recoilOffset = Math.Max(0f, recoilOffset - recoilSpeed);
            }

            if (isAlive)
            {
                // True only at the start of a cycle, after init or a shot has zeroed both
                // counters, so the charge cue plays once per cycle.
                if (numCharged == 0 && chargeTimer == 0)
                {
                    XACTAudio.playCue("beamCharge");
                }


                chargeTimer += milliseconds;

                // At most one particle per update and at most 40 per cycle. With 16 ms frames the
                // timer reads 16, 32, 48, then 64, which emits and drops to 39; 55 emits again,
                // and so on.
                if (chargeTimer > 50 && numCharged < 40)
                {
                    chargeTimer -= 25;

                    // Particles appear 15 pixels out along the barrel and spread a quarter turn
                    // either side of the aim.
                    ParticleEffectManager.doEffect(ParticleEffectType.BEAM_CANNON_CHARGE, new Vector2(baseTile.Center().X + 15 * XnaUtility.cos(angle), baseTile.Center().Y + 15 * XnaUtility.sin(angle)), angle - MathHelper.PiOver4, angle + MathHelper.PiOver4);
                    numCharged++;
                }
            }
        }

        public override void draw()
        {
            Vector2 recoilOff = new Vector2(recoilOffset * XnaUtility.cos(angle), recoilOffset * XnaUtility.sin(angle));

            Color c = Color.White * towerAlpha;
            Image.drawCenteredPreSized(towerBaseImage, center, baseSize, false, 0f, c);

            // The top is pulled back against the aim by the recoil offset, and the sprite is
            // turned a quarter turn from the aim angle.
            Image.drawCenteredPreSized(towerTopImage, new Vector2(center.X - recoilOff.X, center.Y - recoilOff.Y), topSize, false, angle - PI_OVER_TWO, c);



            Vector2 muzzleFlashPos = new Vector2(center.X + 13f * XnaUtility.cos(angle), center.Y + 13f * XnaUtility.sin(angle));

            if (muzzleFlashAlpha > 0f)
            {
                Image.drawCentered(muzzleFlashImage, muzzleFlashPos, new Vector2(25f, 25f), angle - PI_OVER_TWO, c * muzzleFlashAlpha);
            }
        }


        public override void adjustRangeAmplification(float change)
        {
            base.adjustRangeAmplification(change);
            // Keeps the cached reciprocal in step with the new range, because shoot hands both to
            // the bullet.
            inverseRange = 1f / range;
        }

        public override void shoot()
        {
            // Aims from the tile centre straight at the target's position, not along the current
            // barrel angle.
            float shootingAngle = XnaUtility.calcAngle(ref this.baseTile.center, ref focus.position);
            BeamCannonBullet b = (BeamCannonBullet)ObjectPool.getObject(typeof(BeamCannonBullet));
            b.init(this, focus, enemies, new Vector2(baseTile.Center().X + 13 * XnaUtility.cos(shootingAngle), baseTile.Center().Y + 13 * XnaUtility.sin(shootingAngle)), new Vector2(baseTile.Center().X + range * XnaUtility.cos(shootingAngle), baseTile.Center().Y + range * XnaUtility.sin(shootingAngle)), range, inverseRange, shootingAngle, damage, level);
            lock (ThreadLocks.bulletsLock)
            {
                // Appends to the shared bullet array and bumps its count under the lock, so the
                // write and the increment happen together.
                bullets[PlayingGame.numBullets++] = b;
            }

            muzzleFlashAlpha = 1f;
            recoilingBack = true;
            chargeTimer = 0;
            numCharged = 0;

            // The shot particles spread π/8 either side of the shot line.
            ParticleEffectManager.doEffect(ParticleEffectType.BEAM_CANNON_SHOT, new Vector2(baseTile.Center().X + 14 * XnaUtility.cos(shootingAngle), baseTile.Center().Y + 14 * XnaUtility.sin(shootingAngle)), shootingAngle - .3926991f, shootingAngle + .3926991f);

            towerShot = true;
        }



        public static void handleAudioCuing()
        {
            // towerShot is shared by every beam cannon, so any number of shots since the last call
            // give one cue.
            if (towerShot)
            {
                XACTAudio.playCue("beamShoot");
            }
            towerShot = false;
        }


        private static char[] descript = "Effective turret on ground\nunits. The foundation of\nany good defense.".ToCharArray();
        private static bool towerShot = false;

    }
}
