/*
 * Releases a slowing wave around the tower whenever its shot delay has elapsed, with or without a
 * target. The charge ratio timeSinceShot * inverseShotDelay drives both how fast four shared image
 * layers spin and how bright the orb is. loadStaticData must run before draw, and init before
 * update. handleAudioCuing works with updateCues to turn the shared towerShot flag into at most
 * one sound per interval for all generators.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace Spoids
{
    class EMPGenerator : Tower
    {
        // default values for the EMP generator
        const int BASE_DAMAGE = 0;
        const int BASE_RANGE = 80;
        const int BASE_DELAY = 3000;

        public EMPGenerator()
        {
            name = "EMP Generator";
            slows = true;
            description = descript;
        }

        float turretAngle; // angle for the main tower
        static ImageInfo towerBaseImage; // image for the turret base
        static ImageInfo towerLinesImage; // image for the turret lines (blue rectangles swirling around the spinning octagon)
        static ImageInfo towerHandsImage; // image for the hands (upper part) of the tower
        static ImageInfo towerOrbImage; // image for the orb (middle part) of the tower
        float linesAngle; // angle for the inner lines of the tower
        float handsAngle; // angle for the hands of the tower
        float orbAngle; // angle for the orb of the tower
        protected float inverseShotDelay; // 1/shotDelay

        /// <summary>
        /// Each image is fetched only while its field is still null, but the scale vectors are
        /// recomputed on every call. They map pixel sizes to fixed on-screen sizes: a 54-pixel-wide
        /// base image gives 27 / 54 = 0.5.
        /// </summary>
        public static void loadStaticData()
        {
            if (towerBaseImage == null)
            {
                towerBaseImage = Image.getImageInfo("empGeneratorBase");
            }
            if (towerLinesImage == null)
            {
                towerLinesImage = Image.getImageInfo("empGeneratorLines");
            }

            if (towerHandsImage == null)
            {
                towerHandsImage = Image.getImageInfo("empGeneratorHands");
            }

            if (towerOrbImage == null)
            {
                towerOrbImage = Image.getImageInfo("empGeneratorOrb");
            }
            baseSize = new Vector2 (27f / towerBaseImage.pixelWidth, 27f / towerBaseImage.pixelHeight);
            lineSize = new Vector2 (27f / towerLinesImage.pixelWidth, 27f / towerLinesImage.pixelHeight);
            handsSize = new Vector2 (33f / towerHandsImage.pixelWidth, 33f / towerHandsImage.pixelHeight);
            orbSize = new Vector2 (29.25f / towerOrbImage.pixelWidth, 29.25f / towerOrbImage.pixelHeight);
        }
        private static Vector2 baseSize, lineSize, handsSize, orbSize;

        /// <summary>
        /// initialization function for our turret
        /// </summary>
        public void init(Tile tile, Enemy[] enemies, Bullet[] bullets)
        {
            // Stats are set before the base init call. lockOnEnemy and priority are set after it
            // because the base init resets them to false and NONE.
            this.buyPrice = 100;
            this.damage = this.baseDamage = 20;
            this.shotDelay = this.baseDelay = 2225;
            // Cached reciprocal so the per-frame charge ratio is a multiply: 1 / 2225 is about
            // 0.00045, so 1112 ms of charge gives about 0.5.
            inverseShotDelay = 1.0f / shotDelay;
            timeToSlow = 2250;
            damageIncreasePercentage = 1.25f;
			rangeIncreasePercentage = .15f;
            delayDecreasePercentage = .05f;
            this.init(tile, 90, enemies, bullets);
            turretAngle = 0;
            linesAngle = 0;
            handsAngle = 0;
            orbAngle = 0;
            lockOnEnemy = true;
            priority = TurretPriority.CLOSEST_TO_TURRET;
            canAttackFlying = true;
            canAttackGround = true;
            // 3000 already exceeds the 2225 ms delay, so the first update fires at once.
            this.timeSinceShot = BASE_DELAY;
            this.mustFaceEnemyToShoot = false;
            // With no target required, the base class skips enemy focusing and fires whenever the
            // delay has elapsed.
            mustHaveTargetToShoot = false;
            ParticleEffectManager.doEffect(ParticleEffectType.EMP_GENERATOR_CHARGE, center, 0, MathHelper.TwoPi);
        }


        static bool towerShot = false; // used for audio cueing, framework level stuff
        static int minDelayBetweenShotSounds = 100; // used for audio cueing, framework level stuff
        static int timeSinceShotSound = 0;

        public override int getUpgradePrice()
        {
            // A flat two-thirds of the buy price at every level: 100 / 1.5 truncates to 66.
            return (int)(buyPrice / 1.5f);
        }

        public override void update(int miliseconds)
        {
            // The base update advances timeSinceShot and may fire, resetting it to 0, so the ratio
            // below already reflects this frame's shot.
            base.update(miliseconds);
            if (isAlive)
            {
                turretAngle -= .075f;
                if (turretAngle < 0)
                {
                    turretAngle += MathHelper.TwoPi;
                }

                // Each layer turns by a constant 0.02 rad plus a share that grows with charge.
                // Halfway (ratio 0.5), the lines step 0.09 * 0.5 + 0.02 = 0.065 rad. The ratio can
                // pass 1 while timeSinceShot exceeds shotDelay.
                linesAngle += .09f * (timeSinceShot * inverseShotDelay) + .02f;
                if (linesAngle > MathHelper.TwoPi)
                {
                    linesAngle -= MathHelper.TwoPi;
                }

                handsAngle -= .19f * (timeSinceShot * inverseShotDelay) + .02f;
                if (handsAngle < 0)
                {
                    handsAngle += MathHelper.TwoPi;
                }

                orbAngle += .4f * (timeSinceShot * inverseShotDelay) + .02f;
                if (orbAngle > MathHelper.TwoPi)
                {
                    orbAngle -= MathHelper.TwoPi;
                }
            }
        }
        public override void draw()
        {
            // A fully faded tower draws nothing. Otherwise the layers are drawn back to front, so
            // the orb ends on top.
            if (towerAlpha <= 0)
            {
                return;
            }
            Color towerColor = Color.White * towerAlpha;
            Image.drawCenteredPreSized(towerBaseImage, this.center, baseSize, false, 0, towerColor);
            Image.drawCenteredPreSized(towerLinesImage, this.center, lineSize, false, linesAngle, towerColor);
            Image.drawCenteredPreSized(towerHandsImage, this.center, handsSize, false, handsAngle, towerColor);
            // The orb tint moves from dark gray right after a shot toward white as the charge
            // ratio nears 1, then fades with the tower.
            Image.drawCenteredPreSized(towerOrbImage, this.center, orbSize, false, orbAngle, Color.Lerp (new Color (.3f, .3f, .3f), Color.White, timeSinceShot * inverseShotDelay) * towerAlpha);
        }

        public override void shoot()
        {
            // The flag is static and shared by all generators, so several shots between two
            // handleAudioCuing calls still produce one sound.
            towerShot = true;
            EMPGeneratorBullet b = (EMPGeneratorBullet)ObjectPool.getObject(typeof(EMPGeneratorBullet));
            b.init(this, enemies, damage, range, .05f, timeToSlow);
            // The bullets array and PlayingGame.numBullets are shared, so the slot claim and the
            // increment happen under the lock.
            lock (ThreadLocks.bulletsLock)
            {
                bullets[PlayingGame.numBullets++] = b;
            }
            ParticleEffectManager.doEffect(ParticleEffectType.EMP_GENERATOR_SHOT, center, 0, MathHelper.TwoPi);
            ParticleEffectManager.doEffect(ParticleEffectType.EMP_GENERATOR_CHARGE, center, 0, MathHelper.TwoPi);
        }

        static char [] descript = "Emits an EMP wave that \nslows down any spoid that\ngets caught in it.".ToCharArray();

        /// <summary>
        /// Handle audio cue - called every time towers are supposed to 
        /// </summary>
        public static void handleAudioCuing()
        {
            // A cue plays only if some generator shot since the last call and at least 100 ms have
            // accumulated. The flag is cleared either way, so shots during the cooldown are
            // dropped rather than queued.
            if (towerShot && timeSinceShotSound >= minDelayBetweenShotSounds)
            {
                timeSinceShotSound = 0;
                XACTAudio.playCue("empgenerator");
            }
            towerShot = false;
        }
        public static void updateCues(int milliseconds)
        {
            timeSinceShotSound += milliseconds;
        }
    }
}
