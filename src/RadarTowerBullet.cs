/*
 * Performs a one-time radar sweep that reveals invisible enemies lying along a single angle within
 * a fixed radius. init fixes the radius by passing endRadius as both start and end with zero
 * growth, and it records the sweep angle and reveal time. The first update scans the enemies and
 * the second marks the bullet dead, so it exists for two updates. draw shows a radar image at a
 * fixed 170-unit size, turned to the sweep angle.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class RadarTowerBullet : RadialBullet
    {
        private const float RADIUS_INCREASE_SPEED = 0f;
        private const float RADIAL_ACCELERATION = 0f;

        static ImageInfo radarImage;

        float revealAngle;

        bool ranOnce;

        static Color drawColor = Color.LawnGreen * .2f;
        static Vector2 drawSize = new Vector2(170, 170);

        bool shouldCheckEnemies;
        /// <summary>
        /// Starts at 1,000,000 and is compared with squared distances, so it ends up holding the
        /// squared distance to the nearest invisible-by-default enemy, whether in range or not.
        /// </summary>
        public float closestInvisibleDistance;

        float leftXBoundingBoxValue;
        float rightXBoundingBoxValue;
        float lowerYBoundingBoxValue;
        float upperYBoundingBoxValue;

        public RadarTowerBullet()
            : base()
        {
        }
        public static void loadStaticData()
        {
            if (radarImage == null)
            {
                radarImage = Image.getImageInfo("radarWave");
            }
        }

        public void init(Tower firedFrom, Enemy[] enemies, float endRadius, int timeToReveal, bool checkForInvisibles, float angle, float boundingLeftX, float boundingRightX, float boundingLowerY, float boundingUpperY)
        {
            //Not sure if this will matter or not...
            base.init(firedFrom, enemies, 0,
                                endRadius, endRadius, 0.0f, 0f,
                                0, 0f, 0);

            this.timeToReveal = timeToReveal;
            center = firedFrom.getTile().center;
            revealAngle = angle;

            ranOnce = false;
            shouldCheckEnemies = checkForInvisibles;
            closestInvisibleDistance = 1000000;

            leftXBoundingBoxValue = boundingLeftX;
            rightXBoundingBoxValue = boundingRightX;
            lowerYBoundingBoxValue = boundingLowerY;
            upperYBoundingBoxValue = boundingUpperY;
        }

        public override void draw()
        {
            Image.drawCentered(radarImage,
                               center,
                               drawSize,
                               revealAngle,
                               drawColor);
        }

        public override void update(int miliseconds)
        {
            if (!ranOnce)
            {
                if (shouldCheckEnemies)
                {
                    float cosAngle = (float)Math.Cos(revealAngle);
                    float sinAngle = (float)Math.Sin(revealAngle);

                    // Walks numEnemies entries starting at enemiesStart; masking with 1023 wraps
                    // the index within 0 to 1023, so enemies is read as a ring.
                    int enemiesIndex = PlayingGame.enemiesStart;
                    for (int i = 0; i < PlayingGame.numEnemies; i++)
                    {
                        Enemy currentEnemy = enemies[enemiesIndex];
                        enemiesIndex = (enemiesIndex + 1) & 1023;

                        // Only enemies that are invisible by default are considered.
                        if (!currentEnemy.invisibleByDefault)
                        {
                            continue;
                        }

                        float distanceToEnemy = XnaUtility.squaredDistanceBetween(ref center, ref currentEnemy.position);

                        // The range check uses squared values: the enemy counts if its center is
                        // within currentRadius plus its half size.
                        float allowableDistance = currentRadius + currentEnemy.halfSize;
                        if (distanceToEnemy <= (allowableDistance * allowableDistance))
                        {
                            //Angle restrictions how close it will have to be to an enemy to be revealed
                            float distance = XnaUtility.sqrtApprox(distanceToEnemy);
                            // For example, with halfSize 10 and the enemy 50 units straight along
                            // the sweep angle, the test point lands on it at distance 0, which is
                            // at most 100, so it is revealed. At 50 units perpendicular, the test
                            // point is about 70.7 away and it is not.
                            Vector2 posOfTest = new Vector2(center.X + distance * cosAngle, center.Y + distance * sinAngle);
                            // Tests a point at the enemy's distance along the sweep angle against
                            // the squared half size.
                            if (XnaUtility.squaredDistanceBetween(ref posOfTest, ref currentEnemy.position) <= currentEnemy.halfSize * currentEnemy.halfSize)
                            {

                                // Reveals the enemy for timeToReveal and tells the tower. The cast
                                // requires that the firing tower is a RadarTower.
                                currentEnemy.affectVisibility(timeToReveal);

                                //Show that an enemy has been scanned
                                ((RadarTower)turretFiredFrom).enemyScanned();
                            }
                        }

                        // Tracks the nearest invisible enemy regardless of the range and angle
                        // tests above.
                        if (distanceToEnemy < closestInvisibleDistance)
                        {
                            closestInvisibleDistance = distanceToEnemy;
                        }
                    }
                }

                ranOnce = true;
            }
            else
            {
                // The second update ends the bullet.
                dead = true;
            }
        }
    }
}
