/*
 * A ground-only splash turret that fires a projectile at a chosen point on an enemy's path rather
 * than at the enemy itself. Each update, once the shot delay plus a random extra delay has passed,
 * findPotentialTargets gathers visible, non-flying enemies in range into a list ordered by the
 * turret's priority. shotLocationFound then walks each candidate's remaining path nodes and either
 * accepts a node or hands a segment to findShotLocation for bisection, storing the result in
 * shotLocation. shoot reads that field, spawns a pooled FireBallBullet toward it, and rerolls the
 * random delay and aiming error used by the next search.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class FireBallTurret : Tower
    {
        /// <summary>
        /// Seeded from the clock ticks and shared by every instance.
        /// </summary>
        private static Random random = new Random((int)System.DateTime.Now.Ticks);
        private static float PI_OVER_TWO = (float)Math.PI / 2f;

        private List<Enemy> potentialTargets;
        private Vector2 shotLocation;
        /// <summary>
        /// Extra milliseconds added to shotDelay before the next shot, rerolled by shoot within
        /// 0..999.
        /// </summary>
        private int randomDelay;
        /// <summary>
        /// Subtracted from splashDistance when testing a predicted position; rerolled by shoot
        /// within 0..19. With 10, the enemy must fall within 25 of the point.
        /// </summary>
        private float randomError;
        
        private float bulletSpeed = 3f;
        
        private float splashDistance = 35f;

        public FireBallTurret()
        {
            // Allocated once per instance; init clears it, so a pooled turret starts with an empty
            // list.
            potentialTargets = new List<Enemy>(100);

            name = "Heat Ray";
        }

        /// <summary>
        /// Calls the base init with 250, then overrides the stats. randomDelay goes back to 0 so
        /// the first threshold is just shotDelay.
        /// </summary>
        public void init(Tile tile, Enemy[] enemies, Bullet[] bullets)
        {
            init(tile, 250f, enemies, bullets);

            buyPrice = 250;
            shotDelay = baseDelay = 2750;
            damage = baseDamage = 200;
            damageIncreasePercentage = 1.5f;
            rangeIncreasePercentage = 0.1f;
            delayDecreasePercentage = 0.05f;
            rotationSpeed = 0.05f;
            angle = PI_OVER_TWO;
            lockOnEnemy = Player.defaultFireballTowerLockingPreference;
            priority = Player.defaultFireballTowerPriority;
            splashes = true;
            canAttackFlying = false;
            canAttackGround = true;
            mustFaceEnemyToShoot = false;
            mustHaveTargetToShoot = true;
            randomDelay = 0;

            potentialTargets.Clear();
        }

        public override void draw()
        {
            Image.drawCentered("FireballTurretBase", center, new Vector2(30, 30), 0f, Color.White * towerAlpha);
            Image.drawCentered("FireballTurretTop", center, new Vector2(30, 30), -angle, Color.White * towerAlpha);

            base.draw();
        }

        /// <summary>
        /// Walks numEnemies slots of the circular enemies array from enemiesStart. Each enemy that
        /// is not invisible, not flying and within rangeSquared of the tile centre is
        /// insertion-sorted into potentialTargets according to priority, leaving the best candidate
        /// at index 0.
        /// </summary>
        private void findPotentialTargets()
        {
            focus = null;
            potentialTargets.Clear();

            if (focus == null)
            {
                int enemyListIndex = PlayingGame.enemiesStart, count = 0;

                while (count < PlayingGame.numEnemies)
                {
                    if (!enemies[enemyListIndex].isInvisible() && !enemies[enemyListIndex].flying && XnaUtility.squaredDistanceBetween(ref baseTile.center, ref enemies[enemyListIndex].position) < rangeSquared)
                        if (priority == TurretPriority.CLOSEST_TO_EXIT)
                        {
                            // Ascending distanceLeft: a newcomer goes before the first entry with
                            // a strictly larger value, so ties keep scan order.
                            bool inserted = false;
                            for (int i = 0; i < potentialTargets.Count; i++)
                                if (enemies[enemyListIndex].distanceLeft() < potentialTargets[i].distanceLeft())
                                {
                                    potentialTargets.Insert(i, enemies[enemyListIndex]);
                                    inserted = true;
                                    break;
                                }

                            if (!inserted)
                                potentialTargets.Insert(potentialTargets.Count, enemies[enemyListIndex]);
                        }
                        else if (priority == TurretPriority.CLOSEST_TO_TURRET)
                        {
                            // Ascending squared distance from the tile centre. On an exact tie,
                            // the smaller distanceFromEnd goes first; otherwise the newcomer goes
                            // right after the tied entry. For example, with [A at 100] and B also
                            // at 100 but with a larger distanceFromEnd, the result is [A, B].
                            bool inserted = false;
                            for (int i = 0; i < potentialTargets.Count; i++)
                            {
                                float range1 = XnaUtility.squaredDistanceBetween(ref baseTile.center, ref enemies[enemyListIndex].position), range2 = XnaUtility.squaredDistanceBetween(ref baseTile.center, ref potentialTargets[i].position);
                                if (range1 < range2)
                                {
                                    potentialTargets.Insert(i, enemies[enemyListIndex]);
                                    inserted = true;
                                    break;
                                }
                                else if (range1 == range2)
                                {
                                    if (enemies[enemyListIndex].distanceFromEnd < potentialTargets[i].distanceFromEnd)
                                    {
                                        potentialTargets.Insert(i, enemies[enemyListIndex]);
                                        inserted = true;
                                        break;
                                    }
                                    else
                                    {
                                        potentialTargets.Insert(i + 1, enemies[enemyListIndex]);
                                        inserted = true;
                                        break;
                                    }
                                }
                            }

                            if (!inserted)
                                potentialTargets.Insert(potentialTargets.Count, enemies[enemyListIndex]);
                        }
                        else if (priority == TurretPriority.FASTEST)
                        {
                            // Descending getCurrentSpeed, with ties broken by distanceFromEnd the
                            // same way as for distance.
                            bool inserted = false;
                            for (int i = 0; i < potentialTargets.Count; i++)
                            {
                                if (enemies[enemyListIndex].getCurrentSpeed() > potentialTargets[i].getCurrentSpeed())
                                {
                                    potentialTargets.Insert(i, enemies[enemyListIndex]);
                                    inserted = true;
                                    break;
                                }
                                else if (enemies[enemyListIndex].getCurrentSpeed() == potentialTargets[i].getCurrentSpeed())
                                {
                                    if (enemies[enemyListIndex].distanceFromEnd < potentialTargets[i].distanceFromEnd)
                                    {
                                        potentialTargets.Insert(i, enemies[enemyListIndex]);
                                        inserted = true;
                                        break;
                                    }
                                    else
                                    {
                                        potentialTargets.Insert(i + 1, enemies[enemyListIndex]);
                                        inserted = true;
                                        break;
                                    }
                                }
                            }

                            if (!inserted)
                                potentialTargets.Insert(potentialTargets.Count, enemies[enemyListIndex]);
                        }
                        else if (priority == TurretPriority.STRONGEST)
                        {
                            // Descending getHealth, with ties placed by distanceFromEnd as above.
                            bool inserted = false;
                            for (int i = 0; i < potentialTargets.Count; i++)
                            {
                                if (enemies[enemyListIndex].getHealth() > potentialTargets[i].getHealth())
                                {
                                    potentialTargets.Insert(i, enemies[enemyListIndex]);
                                    inserted = true;
                                    break;
                                }
                                else if (enemies[enemyListIndex].getHealth() == potentialTargets[i].getHealth())
                                {
                                    if (enemies[enemyListIndex].distanceFromEnd < potentialTargets[i].distanceFromEnd)
                                    {
                                        potentialTargets.Insert(i, enemies[enemyListIndex]);
                                        inserted = true;
                                        break;
                                    }
                                    else
                                    {
                                        potentialTargets.Insert(i + 1, enemies[enemyListIndex]);
                                        inserted = true;
                                        break;
                                    }
                                }
                            }

                            if (!inserted)
                                potentialTargets.Insert(potentialTargets.Count, enemies[enemyListIndex]);
                        }
                        else if (priority == TurretPriority.WEAKEST)
                        {
                            // Ascending getHealth, with ties placed by distanceFromEnd as above.
                            bool inserted = false;
                            for (int i = 0; i < potentialTargets.Count; i++)
                            {
                                if (enemies[enemyListIndex].getHealth() < potentialTargets[i].getHealth())
                                {
                                    potentialTargets.Insert(i, enemies[enemyListIndex]);
                                    inserted = true;
                                    break;
                                }
                                else if (enemies[enemyListIndex].getHealth() == potentialTargets[i].getHealth())
                                {
                                    if (enemies[enemyListIndex].distanceFromEnd < potentialTargets[i].distanceFromEnd)
                                    {
                                        potentialTargets.Insert(i, enemies[enemyListIndex]);
                                        inserted = true;
                                        break;
                                    }
                                    else
                                    {
                                        potentialTargets.Insert(i + 1, enemies[enemyListIndex]);
                                        inserted = true;
                                        break;
                                    }
                                }
                            }

                            if (!inserted)
                                potentialTargets.Insert(potentialTargets.Count, enemies[enemyListIndex]);
                        }
                        else if (priority == TurretPriority.CLOSEST_TO_EXIT)
                        {
                            bool inserted = false;

                            for (int i = 0; i < potentialTargets.Count; i++)
                                if (enemies[enemyListIndex].distanceLeft() < potentialTargets[i].distanceLeft())
                                {
                                    potentialTargets.Insert(i, enemies[enemyListIndex]);
                                    inserted = true;
                                    break;
                                }

                            if (!inserted)
                                potentialTargets.Insert(potentialTargets.Count, enemies[enemyListIndex]);
                        }

                    count++;

                    // Wraps to 0 past the array end, so a window starting near the end continues
                    // from the front.
                    enemyListIndex = (enemyListIndex + 1 >= enemies.Length) ? 0 : enemyListIndex + 1;
                }
            }
        }

        public override void update(int miliseconds)
        {
            angle -= 0.03f;

            // Keeps angle in [0, 2π) as it decreases by 0.03 each update.
            if (angle < 0)
                angle += MathHelper.TwoPi;

            isAlive = true;

            timeSinceShot += miliseconds;

            // randomDelay makes shots at the base delay land 2750 to 3749 ms apart. If no
            // candidate yields a shot location, timeSinceShot keeps growing and the search repeats
            // every update.
            if (timeSinceShot >= shotDelay + randomDelay)
            {
                findPotentialTargets();

                // Candidates are tried in priority order, and the first one with a usable shot
                // location is fired at.
                for (int i = 0; i < potentialTargets.Count; i++)
                    if (shotLocationFound(potentialTargets[i]))
                    {
                        shoot();
                        break;
                    }

                handleFiring();
            }
            
            if (PlayingGame.numBullets > 0)
                killCamFocus = bullets[PlayingGame.numBullets - 1].getPos();
            else
                updateKillCamFocus();
        }

        /// <summary>
        /// Walks the enemy's path from the node it is heading to. It adds up segment lengths and
        /// divides by current speed to get timeToNode for each node. The first pass measures from
        /// the enemy's centre; later passes advance to the next node and measure from the previous
        /// one. nodePosition starting at Vector2.Zero is what marks the first pass. The method
        /// returns false once the last node has been passed.
        /// </summary>
        private bool shotLocationFound(Enemy e)
        {
            Path p = e.getPath();
            float totalTravelDistance = 0f, timeToPrevNode = 0f;

            Vector2 enemyPosition = e.center(), nodePosition = Vector2.Zero;
            PathNode node = e.getNodeTravelingTo();

            while (node != null)
            {
                if (!nodePosition.Equals(Vector2.Zero))
                {
                    enemyPosition = node.getCenter();
                    node = p.isLastNode(node) ? null : p.nextNode(node);

                    if (node == null)
                        break;
                }

                nodePosition = node.getCenter();

                XnaUtility.distanceBetween(ref baseTile.center, ref nodePosition);
                float distanceToTurret = 120f;

                float distanceToNode = XnaUtility.distanceBetween(ref enemyPosition, ref nodePosition);
                totalTravelDistance += distanceToNode;
                float timeToNode = totalTravelDistance / e.getCurrentSpeed();

                // A segment is examined once its end value reaches 120. If 120 is also at or above
                // timeToPrevNode, the predicted position at 120 lies on this segment.
                if (distanceToTurret <= timeToNode)
                {
                    float angle = XnaUtility.calcAngle(ref enemyPosition, ref nodePosition);

                    if (distanceToTurret >= timeToPrevNode)
                    {
                        // Segment start plus the unit direction times speed times (120 -
                        // timeToPrevNode). For example, speed 2 with timeToPrevNode 100 puts the
                        // enemy 40 units along the segment.
                        Vector2 futureEnemyPosition = enemyPosition + new Vector2(XnaUtility.cos(angle) * e.getCurrentSpeed() * (distanceToTurret - timeToPrevNode), XnaUtility.sin(angle) * e.getCurrentSpeed() * (distanceToTurret - timeToPrevNode));

                        // Compared squared: if the prediction is within splashDistance minus
                        // randomError of the end node, the node itself becomes the target.
                        if(XnaUtility.squaredDistanceBetween(ref futureEnemyPosition, ref nodePosition) < (splashDistance - randomError) * (splashDistance - randomError))
                        {
                            shotLocation = nodePosition;
                            return true;
                        }
                    }

                    // Otherwise the segment is bisected, passing the distance travelled up to the
                    // segment's start.
                    if (findShotLocation(e, enemyPosition, nodePosition, node, totalTravelDistance - XnaUtility.distanceBetween(ref enemyPosition, ref nodePosition), timeToPrevNode))
                        return true;
                }

                // This node's value becomes the start value for the next segment.
                timeToPrevNode = timeToNode;
            }

            return false;
        }

        public override void shoot()
        {
            // Takes a bullet from the pool, stores it at the next free slot of the shared bullets
            // array and advances the count.
            FireBallBullet bullet = (FireBallBullet)ObjectPool.getObject(typeof(FireBallBullet));
            bullet.init(this, bullets, shotLocation, enemies, baseTile.Center(), bulletSpeed, 50);
            bullets[PlayingGame.numBullets++] = bullet;

            // Resetting timeSinceShot restarts the wait; Random.Next excludes its upper bound,
            // giving delay 0..999 and error 0..19.
            timeSinceShot = 0;
            randomDelay = random.Next(0, 1000);
            randomError = random.Next(0, 20);
        }

        /// <summary>
        /// Recursively halves the start–end segment. The midpoint is accepted when it lies within
        /// the splash radius of the enemy's predicted position; otherwise the code recurses into
        /// the half chosen by the comparisons below. Recursing into the later half carries forward
        /// the distance and timeToMiddle; the earlier half keeps the original values.
        /// </summary>
        private bool findShotLocation(Enemy e, Vector2 start, Vector2 end, PathNode originalEnd, float previousTravelDistance, float timeToPrevNode)
        {
            Vector2 middle = new Vector2((start.X + end.X) / 2f, (start.Y + end.Y) / 2f);
            XnaUtility.distanceBetween(ref baseTile.center, ref middle);
            float distanceToTower = 120f;
            float timeToMiddle = (previousTravelDistance + XnaUtility.distanceBetween(ref start, ref middle)) / e.getCurrentSpeed();

            float angle = XnaUtility.calcAngle(ref start, ref end);
            // Same prediction as in shotLocationFound, measured from this segment's start using
            // timeToPrevNode.
            Vector2 enemyPositionAtPrevTimeToMiddle = start + new Vector2(XnaUtility.cos(angle) * e.getCurrentSpeed() * (distanceToTower - timeToPrevNode), XnaUtility.sin(angle) * e.getCurrentSpeed() * (distanceToTower - timeToPrevNode));

            float newAngle = XnaUtility.calcAngle(ref enemyPositionAtPrevTimeToMiddle, ref end);

            float distanceFromMiddleToEnemy = XnaUtility.squaredDistanceBetween(ref enemyPositionAtPrevTimeToMiddle, ref middle);

            if (distanceFromMiddleToEnemy < (splashDistance - randomError) * (splashDistance - randomError))
            {
                shotLocation = middle;
                return true;
            }
            else
            {
                // When the start value already exceeds 120, the earlier half is taken if either
                // end or middle is nearer the turret than start; otherwise the later half is
                // taken.
                if (distanceToTower < timeToPrevNode)
                {
                    if (XnaUtility.distanceBetween(ref baseTile.center, ref end) < XnaUtility.distanceBetween(ref baseTile.center, ref start) ||
                        XnaUtility.distanceBetween(ref baseTile.center, ref middle) < XnaUtility.distanceBetween(ref baseTile.center, ref start))
                        return findShotLocation(e, start, middle, originalEnd, previousTravelDistance, timeToPrevNode);
                    else
                        return findShotLocation(e, middle, end, originalEnd, previousTravelDistance + XnaUtility.distanceBetween(ref start, ref middle), timeToMiddle);
                }
                else if (XnaUtility.distanceBetween(ref middle, ref originalEnd.center) > XnaUtility.distanceBetween(ref enemyPositionAtPrevTimeToMiddle, ref originalEnd.center) ||
                    XnaUtility.sin(e.getMovingAngle()) == XnaUtility.sin(newAngle + Math.PI))
                    return findShotLocation(e, middle, end, originalEnd, previousTravelDistance + XnaUtility.distanceBetween(ref start, ref middle), timeToMiddle);
                else
                    return findShotLocation(e, start, middle, originalEnd, previousTravelDistance, timeToPrevNode);
            }
        }
    }
}
