using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace Spoids
{
    /// <summary>
    /// Ground carrier, spawns 5 ground enemies after death
    /// </summary>
    class GroundCarrier : Enemy
    {
        const int releaseTime = 500;//how often it releases an enemy

        static ImageInfo flashImage;
        Enemy[] enemies;
        int timeReleasedPrev;//time last enemy was released
        int numReleased;//number of enemies released

        int time;//timer variable that represents how much time has gone by since the carrier's health reached zero

        //variables used in producing flashing effect on death, value produced in a sort of triangular wave
        float flashAmount = 1;//value for controlling how bright the flash color is
        bool flashWhite = true;//determines direction of change of this value

        /// <summary>
        /// Constructor for GroundCarrier.
        /// </summary>
        public GroundCarrier()
        {
            enemyImage = Image.getImageInfo("hatcherCenter");
            if (flashImage == null)
                flashImage = Image.getImageInfo("hatcherEgg");

            size = 50;
            halfSize = size * 0.5f;

            // Armour flag value taken as given; its meaning is defined by Enemy.
            armorTypeFlags = 4;
        }

        public static void loadStaticData()
        {
        }

        //initializes the carrier
        public void init(int waveNumber, Path path, Enemy[] e)
        {
            init(0.75f, waveNumber, false, path);

            color = Color.White;

            speed = 0.75f;
            health = 4650;
            cashFromKill = 35;
            damageToPlayerHealth = 5;

            pointTowardsPath = false;

            rotationSpeed = -0.125f;

            flying = false;
            invisible = false;
            invisibleByDefault = false;

            timeReleasedPrev = 0;
            numReleased = 0;
            time = 0;

            flashAmount = 1;
            flashWhite = true;

            enemies = e;
        }

        public override void update(int miliseconds)
        {
            // Triangular wave: rises by 0.04 per frame and falls by 0.02, so it climbs from 0 to 1
            // in 25 frames and drops back in 50. The step is per frame, not scaled by elapsed
            // time.
            if (flashWhite)
            {
                flashAmount += 0.04f;
                if (flashAmount >= 1)
                {
                    flashAmount = 1;
                    flashWhite = false;
                }
            }
            else
            {
                flashAmount -= 0.02f;
                if (flashAmount <= 0)
                {
                    flashAmount = 0;
                    flashWhite = true;
                }
            }

            if (health <= 0)
            {
                time += miliseconds;
                stallDisposal = true;//don't dispose until it has had the opportunity to spawn all the ground enemies

                //set release time to curr time - releaseTime so that it will release in the next frame
                //if we don't do this it will wait [releaseTime] before first releasing
                if (timeReleasedPrev == 0)
                    timeReleasedPrev = miliseconds - releaseTime;

                // Releases one small enemy at most per frame, at least releaseTime ms apart, until
                // five have been released.
                if (time - timeReleasedPrev > releaseTime && numReleased < 5)
                {
                    // Keeps the carrier drawn at full strength while it is still releasing
                    // enemies.
                    dieingAlpha = 2;
                    GroundEnemy3 enemy = (GroundEnemy3)ObjectPool.getObject(typeof(GroundEnemy3));
                    enemy.init(waveNumber, path);
                    enemy.start();
                    // The child takes over the carrier's spot on the path, so it continues from
                    // where the carrier died instead of from the entrance.
                    enemy.changeEnemyPath(position, nodeToTravelTo, distanceFromEnd, moveAngle);
                    lock(ThreadLocks.enemiesLock)
                    {
                        // Enemies live in a ring buffer; the new one is put in front of the
                        // current start, wrapping from -1 to the last index. With length 100 and
                        // start 0, start becomes 99.
                        if ((--PlayingGame.enemiesStart) < 0)
                            PlayingGame.enemiesStart += enemies.Length;
                        enemies[PlayingGame.enemiesStart] = enemy;
                        PlayingGame.numEnemies++;
                    }
                    numReleased++;
                    timeReleasedPrev = time;

                    ParticleEffectManager.doEffect(ParticleEffectType.HATCHER_EXPLOSION, position, 0, MathHelper.TwoPi);
                }
                // Disposal is allowed again only after all five are out.
                if (numReleased == 5)
                {
                    stallDisposal = false;
                }
            }

            base.update(miliseconds);
        }

        public override void draw()
        {
            // One egg is drawn for each enemy not yet released, spaced a fifth of a turn apart, so
            // the eggs disappear as enemies hatch.
            for (int i = 0; i < 5 - numReleased; i++)
            {
                Image.drawCentered(flashImage, position, new Vector2(size, size), angle-i*MathHelper.TwoPi/5-MathHelper.PiOver2, color*(dieingAlpha*flashAmount));
            }
            Image.drawCentered(enemyImage, position, new Vector2(size - 6, size - 6), -(angle-MathHelper.PiOver2), Color.White*dieingAlpha);
        }
    }
}
