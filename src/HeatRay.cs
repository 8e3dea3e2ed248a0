/*
 * Draws and runs a ground-only turret whose damage ramps up while it keeps firing and cools down
 * once it stops. loadStaticData loads the shared images once and computes their scale factors, and
 * it has to run before draw uses them. init sets the stats for each tower. Each update clears
 * shotThisFrame and runs the base update, then uses whether shoot set the flag again to step
 * currentDamage and damageLevel up or down on timers. shoot spawns a pooled HeatRayBullet carrying
 * currentDamage, and a locked static counter caps heat-ray sound cues at two across all towers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace Spoids
{
    class HeatRay : Tower
    {
        /// <summary>
        /// One top image per damageLevel value 0 to 5, so damageLevel indexes it directly.
        /// </summary>
        private static ImageInfo[] towerTopImages = new ImageInfo[6];
        private static ImageInfo towerTubeImage;
        private static ImageInfo towerBaseImage;
        private Cue soundCue;
        /// <summary>
        /// Shared by all heat rays. shoot increments it when a cue starts, and update and stopAudio
        /// decrement it when a cue stops, each under heatRaySoundLock.
        /// </summary>
        private static int numSoundsPlaying = 0;

        private static char[] descript = "Effective turret on ground\nunits. The foundation of\nany good defense.".ToCharArray();

        /// <summary>
        /// Ramped damage handed to bullets, kept between damage and damage + 25.
        /// </summary>
        private int currentDamage;
        /// <summary>
        /// Milliseconds since the last ramp step, or since firing started or stopped.
        /// </summary>
        private int damageTimer;
        private int damageLevel;
        private bool shotThisFrame;

        private bool playParticlesThisFrame;

        private static Vector2 baseSize;
        private static Vector2 topSize;
        private static Vector2 tubeSize;

        public HeatRay()
        {
            description = descript;
        }

        public static void loadStaticData()
        {
            if (towerTopImages[0] == null)
            {
                towerTopImages[0] = Image.getImageInfo("heatRayTopZero");
                towerTopImages[1] = Image.getImageInfo("heatRayTopOne");
                towerTopImages[2] = Image.getImageInfo("heatRayTopTwo");
                towerTopImages[3] = Image.getImageInfo("heatRayTopThree");
                towerTopImages[4] = Image.getImageInfo("heatRayTopFour");
                towerTopImages[5] = Image.getImageInfo("heatRayTopFive");
            }

            if (towerBaseImage == null)
            {
                towerBaseImage = Image.getImageInfo("heatRayBase");
            }

            if(towerTubeImage == null)
            {
                towerTubeImage = Image.getImageInfo("heatRayTube");
            }

            // Scale factors that draw each image as a 27 or 30 unit square whatever its pixel
            // size. They are recomputed on every call, but the images are fetched only once.
            baseSize = new Vector2(27f / towerBaseImage.pixelWidth, 27f / towerBaseImage.pixelHeight);
            topSize = new Vector2(30f / towerTopImages[0].pixelWidth, 30f / towerTopImages[0].pixelHeight);
            tubeSize = new Vector2(30f / towerTubeImage.pixelWidth, 30f / towerTubeImage.pixelHeight);
        }

        public void init(Tile tile, Enemy[] enemies, Bullet[] bullets)
        {
            buyPrice = 215;
            shotDelay = baseDelay = 1;

            // All three start equal, and update then ramps currentDamage away from damage.
            damage = baseDamage = currentDamage = 3;
            damageTimer = 0;
            damageLevel = 0;
            
            shotThisFrame = false;
            
            damageIncreasePercentage = 1.5f;
            rangeIncreasePercentage = 0.10f;
            delayDecreasePercentage = 0.05f;


            init(tile, 160f, enemies, bullets);

            rotationSpeed = 0.1f;
            angle = (float)Math.PI / 2;
            lockOnEnemy = Player.defaultHeatRayTowerLockingPreference;
            priority = Player.defaultHeatRayTowerPriority;

            canAttackFlying = false;
            canAttackGround = true;

            mustFaceEnemyToShoot = true;
            mustHaveTargetToShoot = true;

            playParticlesThisFrame = true;

            name = "Heat Ray";
        }

        public override void update(int milliseconds)
        {
            // Remember whether the last update fired, then clear the flag so it is true afterwards
            // only if shoot runs during base.update.
            bool hadShot = shotThisFrame;
            shotThisFrame = false;

            base.update(milliseconds);

            // Switching between firing and idle restarts the timer, so each ramp counts from the
            // moment the state changed.
            if (shotThisFrame != hadShot)
            {
                damageTimer = 0;
            }

            damageTimer += milliseconds;

            // At most one step per update, and the remainder carries over. With damage 3, five 800
            // ms steps go 3, 8, 13, 18, 23, 28 and stop at the 28 cap, with damageLevel reaching
            // 5.
            if (damageTimer >= 800 && shotThisFrame)
            {
                currentDamage = Math.Min(currentDamage + 5, 25 + damage);
                damageTimer -= 800;
                damageLevel = Math.Min(damageLevel + 1, 5);
            }
            else if (damageTimer >= 300 && !shotThisFrame)
            {
                // Idle cooling is faster: every 300 ms, 28 falls to 22, 16, 10, 4 and then clamps
                // at 3.
                currentDamage = Math.Max(currentDamage - 6, damage);
                damageTimer -= 300;
                damageLevel = Math.Max(0, damageLevel - 1);
            }



            // Stops this tower's cue once it has no target or is not facing it, freeing its slot
            // in the shared count.
            if (focus == null || !facingEnemy)
            {
                if (soundCue != null)
                {
                    soundCue.Stop(AudioStopOptions.Immediate);
                    soundCue = null;
                    lock (ThreadLocks.heatRaySoundLock)
                    {
                        numSoundsPlaying--;
                    }
                }
            }  

            // Toggles on every update, so shoot emits particles on alternate updates only.
            playParticlesThisFrame = !playParticlesThisFrame;
        }


        /// <summary>
        /// Same teardown as in update, for callers that must silence the tower directly.
        /// </summary>
        public void stopAudio()
        {
            if (soundCue != null)
            {
                soundCue.Stop(AudioStopOptions.Immediate);
                soundCue = null;
                lock (ThreadLocks.heatRaySoundLock)
                {
                    numSoundsPlaying--;
                }
            }
        }

        public override void draw()
        {
            Color color = Color.White * towerAlpha;
            Image.drawCenteredPreSized(towerBaseImage, center, baseSize, false, 0, color);
            // The tube tint moves from yellow toward red by damageLevel / 6, reaching 5/6 of the
            // way at level 5. The quarter-turn offset lines the image up with angle.
            Image.drawCenteredPreSized(towerTubeImage, center, tubeSize, false, angle - (float)Math.PI / 2, Color.Lerp(Color.Yellow, Color.Red, damageLevel / 6f) * towerAlpha);
            // While firing, the next level's top fades in by damageTimer / 1000, giving 0.4 at 400
            // ms. The guard keeps damageLevel + 1 inside the six-entry array.
            if (shotThisFrame)
            {
                Image.drawCenteredPreSized(towerTopImages[damageLevel], center, topSize, false, angle - (float)Math.PI / 2, color);
                if (damageLevel < 5)
                {
                    Image.drawCenteredPreSized(towerTopImages[damageLevel + 1], center, topSize, false, angle - (float)Math.PI / 2, color * (damageTimer / 1000f));
                }
            }
            else
            {
                // While idle, the lower level draws solid and the current one fades out over the
                // first 200 ms of the timer. Level 0 stays fully opaque and has no lower image.
                if (damageLevel > 0)
                {
                    Image.drawCenteredPreSized(towerTopImages[damageLevel - 1], center, topSize, false, angle - (float)Math.PI / 2, color);
                }
                Image.drawCenteredPreSized(towerTopImages[damageLevel], center, topSize, false, angle - (float)Math.PI / 2, color * (damageLevel == 0 ? 1f : (200 - damageTimer) / 200f));
            }
        }

        public override void shoot()
        {
            shotThisFrame = true;

            // Direction from the tile center to the target, used for the bullet start, the
            // particle cone and the muzzle points.
            float tempAngle = XnaUtility.calcAngle(ref baseTile.center, ref focus.position);

            HeatRayBullet tempBullet = (HeatRayBullet)ObjectPool.getObject(typeof(HeatRayBullet));
            // The bullet starts 13 units out along that direction. Its last argument is
            // (damageLevel - 1) / 4 plus damageTimer / 4000, so level 3 at 400 ms gives 0.5 + 0.1
            // = 0.6.
            tempBullet.init(this, focus, enemies, bullets,
                new Vector2(baseTile.Center().X + 13f * XnaUtility.cos(tempAngle),
                    baseTile.Center().Y + 13f * XnaUtility.sin(tempAngle)),
                focus.position, currentDamage, level, (damageLevel - 1f) / 4f + ((float)damageTimer) / 1000f / 4f);

            // The lock covers both the store and the increment of the shared bullet count.
            lock (ThreadLocks.bulletsLock)
            {
                bullets[PlayingGame.numBullets++] = tempBullet;
            }

            // Particles appear 16 units out, in a cone of π/8 either side of the shot direction.
            if(playParticlesThisFrame)
                ParticleEffectManager.doEffect(ParticleEffectType.HEAT_RAY_SHOT,
                    new Vector2(baseTile.Center().X + 16f * XnaUtility.cos(tempAngle),
                    baseTile.Center().Y + 16f * XnaUtility.sin(tempAngle)), 
                    tempAngle - (float)Math.PI / 8, tempAngle + (float)Math.PI / 8);

            // A cue starts only if this tower has none and fewer than two are playing. The check
            // and the increment share one lock.
            lock (ThreadLocks.heatRaySoundLock)
            {
                if (soundCue == null && numSoundsPlaying < 2)
                {
                    soundCue = XACTAudio.playAndReturnCue("heatRay");
                    numSoundsPlaying++;
                }
            }
            
        }


        public static void handleAudioCuing()
        {
        }


        /// <summary>
        /// Zeroes the shared cue count without stopping any cue or clearing any tower's soundCue.
        /// </summary>
        public static void resetSounds()
        {
            numSoundsPlaying = 0;
        }
    }
}
