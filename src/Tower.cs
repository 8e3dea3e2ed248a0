using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace Spoids
{
    class Tower
    {
        // for our methods that find random numbers.
        static Random random = new Random((int)DateTime.Now.Ticks);
        static float TWO_PI = MathHelper.TwoPi;
        static float PI_OVER_TWO = MathHelper.PiOver2;
        public static bool spoidCreatedThisFrame = false;

        protected const float LENGTH = 30;  // length in pixels of tower's width (assuming tower is square)
        protected Tile baseTile;    // the tile that the tower has been placed at - set to NULL if the tower has been sold off

        protected Bullet[] bullets;   // the array of bullets shot
        protected Enemy[] enemies; // the array of enemies that the game is keeping track of
        public Vector2 center;   // the center of where the tower is, relative to the position of the board

        // stats: set these in the init() methods
        public bool isSelected;  // toggle to true if the player has clicked on the tower after building it
        protected float towerAlpha = 1f; // alpha of the tower - used as a transition alpha in and out
        public bool isAlive = true; // whether the tower is still active on the board
        protected int kills;    // amount of kills that this tower has made during the course of play: we increase this if the bullet hits the enemy and the enemy has < 0 HP
        protected int buyPrice; // how much did this tower initially cost

        protected int sellPrice;   // the amount of money the player gets when selling this tower
        protected string name;  // the tower's name
        protected char[] description; // shows a brief description of the tower
        public float rangeAlpha; // for our gradual fade-in fade-out of tower's range circle

        protected int level = 1; // level of the tower
        protected bool increaseRangeAlpha = true; // for our gradual fade-in fade-out of tower's range circle
        protected bool displayUpgradeStats; // for showing level 2 and level 3 range circles for upgrading
        public Vector2 killCamFocus; // focus of kill cam
        public static int MAX_LEVEL = 3;   // towers have a max level of 3 - changing this to make levels higher WILL cause problems

        // FOLLOWING STATS SHOULD BE SET IN THE EXTENDED CLASSES
        protected int amountInvested; // total amount of money invested in tower (upgrades + buyprice). Used to calculate sellprice
        protected float upgradeRatio = 2; // upgradeprice:buyprice ratio.
        protected float restockingPrecentage = .5f; // percentage of buyPrice + amountInvested the player receives back when they sell a tower.
        protected float slowPercentageIncrease = 0f; // does this tower slow down spoids?
        protected float rangeIncreasePercentage = .25f;    // percentage of the baseTower's range the upgraded tower's range should increase by on upgrading the tower by one level
        protected float damageIncreasePercentage = .25f; // percentage of the baseTower's damage the upgraded tower's damage should increase by on upgrading the tower by one level
        protected float delayDecreasePercentage = .1f; // percentage of the baseTower's delay the upgraded tower's delay should decrease by on upgrading the tower by one level
        public Enemy focus; // the enemy the tower is currently focusing on
        protected float rotationSpeed = 0.1f;  // how fast the tower can turn its barrel around to face the enemy
        protected float inverseRotationSpeedTimesEight = 1.25f; // scales how fast the turret slows down while turning towards its idle angle

        // for idling: when theres no enemy for the turret to focus on
        public float angle; // the angle that the tower's turret is facing
        protected float angleToEnemy; // the angle to turn towards the newly focused-on enemy
        protected bool mustFaceEnemyToShoot;    // boolean to check if the turret needs to be facing an enemy in order to shoot

        protected bool mustHaveTargetToShoot = true; // does this tower require a target? radars and pickups, for example, don't
        public bool facingEnemy;    // check if this turret is facing its enemy or not: if not facing its enemy, don't shoot (set to false by default)
        protected int idleTime; // keep track of idle time, in milliseconds
        protected int idleThreshold;   // how long to idle for?
        protected float idleAngle;    // when did the tower idle at

        // finding new targets
        protected int updatesSinceLookingForNewTarget; // used for lock on enemy
        protected bool canAttackFlying; // whether or not the tower can attack flying enemies
        protected bool canAttackGround; // whether or not the tower can attack ground enemies
        protected int shotDelay;    // the amount of time to wait before the tower can shoot again, in MILLISECONDS
        protected int timeSinceShot;   // this keeps track of the amount of time that has passed since the turret's last shot, in MILLISECONDS.
        
        // range fields
        protected float range;   // range of tower's attack
        protected float rangeSquared; // range^2 - saving time instead of having to run pow() multiple times
        protected float rangeAmplification; // multiplier applied to the tower's range by nearby radar towers
        protected bool canHaveRangeAmplified; // can the tower have its range amplified?

        // damage/attack fields
        protected int baseDamage; // the damage that the tower does when it hits an enemy. - is the 'base' damage points until it is upgraded
        protected int baseDelay; // how often the tower shoots in milliseconds. - is the 'base' shot delay until it is upgraded
        protected float baseRange; // the range that the turret has - is the 'base' range until it is upgraded
        protected int damage;
        protected int timeToSlow; // how many milliseconds the enemy should be slowed down for
        protected int timeToReveal; // how many milliseconds the enemy should be revealed for
        protected bool slows;   // does the turret slow down the enemies?
        protected bool reveals; // does the turret reveal invisible enemies?
        protected bool chains; // does the tower chain to more than one enemy after it hits the first one?
        protected bool splashes; // does the tower apply damage in an AoE?

        // bounding boxes
        protected float [] rangeMultiples;  // precalculated multiples of (range^2)
        protected float leftXBoundingBoxValue, rightXBoundingBoxValue, lowerYBoundingBoxValue, upperYBoundingBoxValue; // the reasonable maximum and minimum locations where the enemy can be (you can't draw one bounding box around a rotated object) for fast checking before the tower checks for where enemies are.

        // Hides method for selecting a tower to focus on
        protected bool lockOnEnemy; // used for hiding the findNewTarget function. set to false to hide the target. main towers should use the unhidden version, set the others
        protected TurretPriority priority; // used for enemy selection priority
        protected int framesToWaitToCheckForNewTarget; // modifiable time to wait before turret tries to find a new target, to speed up FPS, but can be very laggy if we measure this on the update() in milliseconds (but we don't need that precise of measurement

        float camMoveSpeed;

        static ImageInfo radialWaveImage; // image for the tower's radial wave

        public Tower ()
        {
            if (radialWaveImage == null)
            {
                radialWaveImage = Image.getImageInfo("radialWave");
            }

            rangeMultiples = new float[9];
        }

        /// <summary>
        /// parent class init - to be extended by subclasses
        /// </summary>
        /// <param name="tile"></param>
        public void init (Tile tile, float r, Enemy[] e, Bullet[] b)
        {
            framesToWaitToCheckForNewTarget = 0;
            this.baseTile = tile;
            if (tile != null)
            {
                this.center = this.baseTile.Center();
            }
            // rangeSquared, rangeMultiples, the bounding box and camMoveSpeed are all derived from
            // r; anything that later changes range has to rebuild them together.
            this.baseRange = this.range = r;
            this.rangeSquared = this.range * this.range;
            this.enemies = e;
            this.bullets = b;
            this.rangeAmplification = 1;
            this.canHaveRangeAmplified = true;
            this.focus = null;
            this.kills = 0;
            this.idleAngle = PI_OVER_TWO;
            lock (random)
            {
                // The initial idle delay is 1250 to 2749 ms; the lock guards the shared Random.
                this.idleThreshold = random.Next (1500);
            }
            this.idleThreshold += 1250;
            if (this.getTile () != null)
            {
                this.killCamFocus = this.getTile ().center;
            }
            this.lockOnEnemy = false;
            this.rangeAlpha = .5f;
            this.level = 1;
            this.updatesSinceLookingForNewTarget = 0;
            this.priority = TurretPriority.NONE;
            towerAlpha = 1f;
            isAlive = true;

            // These are thresholds of 1.25 to 5 times the squared range, used in findNewTarget to
            // decide how many frames to wait before the next search.
            this.rangeMultiples[8] = rangeSquared * 5;
            this.rangeMultiples[7] = rangeSquared * 4.5f;
            this.rangeMultiples[6] = rangeSquared * 4;
            this.rangeMultiples[5] = rangeSquared * 3.5f;
            this.rangeMultiples[4] = rangeSquared * 3;
            this.rangeMultiples[3] = rangeSquared * 2.5f;
            this.rangeMultiples[2] = rangeSquared * 2;
            this.rangeMultiples[1] = rangeSquared * 1.5f;
            this.rangeMultiples[0] = rangeSquared * 1.25f;

            // Distance the kill camera moves per update. It goes negative when range is below 16.
            this.camMoveSpeed = (float)(Math.Sqrt (this.range) - 4);
            this.leftXBoundingBoxValue = this.center.X - this.range;
            this.rightXBoundingBoxValue = this.center.X + this.range;
            this.lowerYBoundingBoxValue = this.center.Y - this.range;
            this.upperYBoundingBoxValue = this.center.Y + this.range;
        }

        public virtual void draw ()
        {
        }

        /// <summary>
        /// draw the range circle
        /// </summary>
        public void drawRange ()
        {
            // The gold circle showing the next level's range appears only while the tower is
            // selected, upgradeable, alive and asked to show upgrade stats.
            if(this.isSelected && this.level < MAX_LEVEL && this.isAlive && this.displayUpgradeStats)
                Image.drawCentered(radialWaveImage, this.center, new Vector2(this.getUpgradedRange() * 2, this.getUpgradedRange() * 2), 0, Color.Goldenrod * this.rangeAlpha);
            if (this.rangeAlpha > 0 && this.towerAlpha > 0)
                Image.drawCentered(radialWaveImage, this.center, new Vector2(this.range * 2, this.range * 2), 0, Color.LightGreen * this.rangeAlpha * this.towerAlpha);
        }

        public void setTowerAlpha (float a)
        {
            towerAlpha = a;
        }

        /// <summary>
        /// Get the title the tower was generated on.
        /// </summary>
        /// <returns></returns>
        public Tile getTile ()
        {
            return baseTile;
        }

        /// <summary>
        /// SET the tile the tower was generated on.
        /// </summary>
        public void setTile (Tile t)
        {
            this.baseTile = t;
            if(t != null)
                this.center = t.Center ();
        }

        /// <summary>
        /// Set the tower's center point instead of using the default, which is the position of the tile the tower belongs to
        /// </summary>
        /// <param name="c"></param>
        public void setCenter (Vector2 c)
        {
            this.center = c;
        }

        /// <summary>
        /// Handle buy / sell action: If we need to affect other towers somehow when this tower is bought or sold, use this method
        /// </summary>
        /// <param name="turrets"></param>
        public virtual void handleBuyAction(List<Tower> turrets)
        {
            foreach (Tower tw in turrets)
            {
                if (tw.GetType() == typeof(RadarTower))
                {
                    // Only radar towers that are already placed count: if this tower is within a
                    // radar's range, its range is amplified by that radar's bonus.
                    float dist = XnaUtility.squaredDistanceBetween(ref center, ref tw.getTile().center);
                    if (dist <= tw.rangeSquared)
                        adjustRangeAmplification(((RadarTower)tw).percentageIncreaseToNeighborsRange);
                }
            }
        }
        public virtual void handleSellAction(List<Tower> turrets)
        {
        }
        // utility functions
        protected void checkIfEnemyIsCloserToEnd(Enemy enemy)
        {
            // Requires a non-null focus.
            if (enemy.distanceFromEnd < focus.distanceFromEnd)
            {
                focus = enemy;
            }
        }
        /// <summary>
        /// A cheap box test comes before the exact squared-distance test.
        /// </summary>
        private bool checkIfEnemyIsStillInRange()
        {
            Vector2 enemyPos = focus.position;

            if (enemyPos.X < leftXBoundingBoxValue || enemyPos.X > rightXBoundingBoxValue || enemyPos.Y < lowerYBoundingBoxValue || enemyPos.Y > upperYBoundingBoxValue)
            {
                return false;
            }
            else if (Math.Abs(center.X - enemyPos.X) > range || Math.Abs(center.Y - enemyPos.Y) > range || XnaUtility.squaredDistanceBetween(ref center, ref enemyPos) > rangeSquared)
            {
                return false;
            }
            return true;
        }
        private void findNewTarget()
        {
            float dist = 1000000f;  // some big number so that the turret can initialize dist to a big number
            float dist2 = 1000000f;  // some big number so that the turret can initialize dist to a big number

            if (focus != null)
            {
                dist2 = XnaUtility.squaredDistanceBetween(ref center, ref focus.position);
            }
            // The enemies array is a ring buffer of 1024 slots: the scan starts at
            // PlayingGame.enemiesStart and walks numEnemies live entries, wrapping past the end,
            // so the array length must stay 1024 for the mask below to hold.
            int startIndex = PlayingGame.enemiesStart;  // we start the for-loop below at 0; however, since we've adjusted the start point for the enemies array, we need to calc the offset
            for (int b = 0; b < PlayingGame.numEnemies; b++)
            {
                int a = startIndex;
                startIndex++;   // update for next iteration
                // Only valid because 1024 is a power of two; e.g. 1023 + 1 = 1024, and 1024 & 1023
                // = 0 wraps back to slot 0.
                startIndex &= 1023;    // bitwise & instead of using modulo operator: a % 1024 == a & 1023

                Enemy tempEnemy = enemies[a];

                bool thisIsFlyingEnemy = tempEnemy.flying;
                if (!thisIsFlyingEnemy || canAttackFlying)
                {   // either enemy is on ground, or enemy is flying and tower can attack air
                    if (thisIsFlyingEnemy || canAttackGround)
                    {   // either enemy is flying, or enemy is on ground and tower can attack ground
                        int tempEnemyHealth = tempEnemy.health;    

                        if (tempEnemyHealth > 0)
                        {   // dead spoids can't be targeted
                            // The condition is true unless the nearest distance so far is already
                            // in range and this enemy lies outside the square bounding box around
                            // the tower, so once an in-range enemy has been seen, enemies outside
                            // the box are skipped without a distance calculation.
                            if ((!(dist <= rangeSquared) || !(tempEnemy.position.X < leftXBoundingBoxValue || tempEnemy.position.X > rightXBoundingBoxValue || tempEnemy.position.Y < lowerYBoundingBoxValue || tempEnemy.position.Y > upperYBoundingBoxValue)))
                            {   // if our current target is in range, and we don't have to find a new target because our current target is not inside the pregenerated intelligent bounding box, we don't need to iterate through the enemies - we have a perfectly suitable target!
                                float tempDist = XnaUtility.squaredDistanceBetween(ref center, ref tempEnemy.position);
                            
                                // dist keeps the smallest squared distance of any targetable
                                // enemy, in range or not; it sets the recheck delay below.
                                if(tempDist < dist) {
                                    dist = tempDist;
                                }
                                // Invisible enemies can only be picked up within 42 pixels (42 *
                                // 42 = 1764 squared), whatever the tower's range.
                                float maxCheckRange = tempEnemy.invisible ? 42 * 42 : rangeSquared;
                                                    // between current target and enemy in game array
                                if (tempDist <= maxCheckRange)
                                {   
                                    if (focus == null)
                                    {   // if the turret currently has no enemies on sight
                                        focus = tempEnemy;
                                        dist2 = XnaUtility.squaredDistanceBetween(ref center, ref focus.position); // update the distance between the turret and the current spoid target.
                                    }
                                    else
                                    {
                                        // by default, we sort by enemies closest to the turret.
                                        // the turret will change its target if this dum spoid comes into range
                                        Enemy prevFocus = focus;
                                        float tempDistBetweenTurretAndEnemy = tempDist;
                                        switch (priority)
                                        {
                                            case TurretPriority.CLOSEST_TO_TURRET:
                                                if (tempDistBetweenTurretAndEnemy < dist2)
                                                {   // if tempEnemy is closer to the turret, set tempEnemy as the turret's target
                                                    focus = tempEnemy;
                                                }
                                                else if (tempDistBetweenTurretAndEnemy == dist2)
                                                {   // if the two enemies are at the same distance from the turret, then determine which one is closer to end.
                                                    checkIfEnemyIsCloserToEnd(tempEnemy);
                                                }
                                                break;

                                            case TurretPriority.WEAKEST:
                                                if (tempEnemyHealth < focus.health)
                                                {   // if tempEnemy has less health than the currently focused enemy, set tempEnemy as the turret's target
                                                    focus = tempEnemy;
                                                }
                                                else if (tempEnemyHealth == focus.health)
                                                {   // if the two enemies are just as weak as each other, then determine which one is closer to end
                                                    checkIfEnemyIsCloserToEnd(tempEnemy);
                                                }
                                                break;

                                            case TurretPriority.CLOSEST_TO_ENTRANCE:
                                                if (tempEnemy.distanceFromEnd > focus.distanceFromEnd)
                                                {
                                                    focus = tempEnemy;
                                                }
                                                break;

                                            case TurretPriority.FASTEST:
                                                if (tempEnemy.getCurrentSpeed() > focus.getCurrentSpeed())
                                                {   // update if the currently focused enemy is faster
                                                    focus = tempEnemy;
                                                }
                                                else if (tempEnemy.getCurrentSpeed() == focus.getCurrentSpeed())
                                                {
                                                    checkIfEnemyIsCloserToEnd(tempEnemy);
                                                }
                                                break;

                                            case TurretPriority.STRONGEST:
                                                if (tempEnemyHealth > focus.health)
                                                {   // update if the currently focused enemy has less health
                                                    focus = tempEnemy;
                                                }
                                                else if (tempEnemyHealth == focus.health)
                                                {   // if the two enemies have the same health, only update the turret's focus if the currently focused enemy is further the newly focused enemy
                                                    checkIfEnemyIsCloserToEnd(tempEnemy);
                                                }
                                                break;

                                            case TurretPriority.CLOSEST_TO_EXIT:
                                                checkIfEnemyIsCloserToEnd(tempEnemy);
                                                break;
                                        }

                                        if (prevFocus != focus)
                                        {   // if the focus has changed, update the squared distance of the turret to the currently focused enemy
                                            dist2 = XnaUtility.squaredDistanceBetween(ref center, ref focus.position);
                                        }
                                    }
                                }   // end dist <= rangeSquared
                            }   // end squared values
                        }   // end if evaluation for tempEnemy health
                    }   // end if-statement for choosing between ground or flying enemies which are selected as potential targets
                }   // end if-statement for choosing between flying enemies which are selected as potential targets
            }

            // The farther the nearest enemy is, the longer the tower waits before searching again.
            // For example, with range 90, rangeSquared is 8100; a nearest enemy at squared
            // distance 20000 exceeds 2 * 8100 = 16200 but not 2.5 * 8100 = 20250, so the tower
            // waits 20 frames. If no enemy qualified, dist stays at 1000000, and that gives 80
            // frames for any range under about 447.
            if (dist > rangeMultiples[8])
            {
                this.framesToWaitToCheckForNewTarget = 80;
            }
            else if(dist > rangeMultiples[7])
            {
                this.framesToWaitToCheckForNewTarget = 70;
            }
            else if (dist > rangeMultiples[6])
            {
                this.framesToWaitToCheckForNewTarget = 60;
            }
            else if (dist > rangeMultiples[5])
            {
                this.framesToWaitToCheckForNewTarget = 50;
            }
            else if (dist > rangeMultiples[4])
            {
                this.framesToWaitToCheckForNewTarget = 40;
            }
            else if (dist > rangeMultiples[3])
            {
                this.framesToWaitToCheckForNewTarget = 30;
            }
            else if (dist > rangeMultiples[2])
            {
                this.framesToWaitToCheckForNewTarget = 20;
            }
            else if (dist > rangeMultiples[1])
            {
                this.framesToWaitToCheckForNewTarget = 10;
            }
            else if (dist > rangeMultiples[0])
            {
                this.framesToWaitToCheckForNewTarget = 5;
            }
            else
            {
                this.framesToWaitToCheckForNewTarget = 0;
            }
        }
        private void handleEnemyFocusing()
        {
            // Towers that fire without a target (such as radar towers and pickups) never search
            // for one.
            if (!mustHaveTargetToShoot)
            {
                return;
            }

            if (focus != null)
            {   // if the turret has an enemy to focus on
                if (focus.health <= 0 || focus.reachedEnd || focus.invisible)
                {   // the enemy is dead / escaped / invisible
                    focus = null;    // clear it from the turret
                }
                else if (!checkIfEnemyIsStillInRange())
                {   // enemy is out of range
                    focus = null;   // clear it from the turret
                }
                // A tower that had a focus this frame searches immediately if that focus was just
                // dropped.
                this.framesToWaitToCheckForNewTarget = 0;   
            }   // end if-statement for turret has an enemy to focus on

            // if turret has an enemy to focus on and the enemy is STILL in range (remember the if statement from above: we're checking if enemies are alive and in range... basically the same thing) then we don't have to do anything
            // if focus == null, then we need to find the closest enemy for the turret to focus on
            if (!lockOnEnemy)
            {
                updatesSinceLookingForNewTarget++;
                if (updatesSinceLookingForNewTarget >= 40)
                {
                    focus = null;
                    updatesSinceLookingForNewTarget = 0;    // go back to checking for new targets if the turret won't assign it's target to whatever it's locked on to (prevents turrets getting stuck on an invisible enemy)
                }
            }

            if (focus == null)
            {   // targeting flag was enabled, now we find an enemy in the immediate range to focus on
                // The countdown is skipped in any frame in which an enemy was spawned, so new
                // enemies are found right away.
                if (framesToWaitToCheckForNewTarget > 0 && !spoidCreatedThisFrame) {   // to prevent FPS drops, only check for new targets if the frame counter reaches 0
                    framesToWaitToCheckForNewTarget--;
                    return;
                }
                findNewTarget();
            }
        }

        public virtual void handleTurretRotation()
        {
            if (focus != null)
            {
                // The angle is measured from the tile centre, not from center, so a tower whose
                // center was set apart from its tile aims from the tile; baseTile must not be null
                // while there is a focus.
                angleToEnemy = XnaUtility.calcAngle (ref baseTile.center, ref focus.position);
                // calculate the 2 other angles of the triangle formed by the turret and its 2 points, and then find the 3rd angle: this is the angleToEnemy variable
                if (Math.Abs(angleToEnemy - angle) > rotationSpeed)
                {
                    facingEnemy = false;    // we're turning towards our enemy - the rotation is not complete, so we can't shoot yet
                    if(angleToEnemy - angle > 0)
                    {
                        if (angleToEnemy - angle < MathHelper.Pi)
                            angle += rotationSpeed;
                        else
                            angle -= rotationSpeed;
                    }
                    else
                    {
                        if (angleToEnemy - angle > -MathHelper.Pi)
                            angle -= rotationSpeed;
                        else
                            angle += rotationSpeed;
                    }
                    if (angle > TWO_PI)
                    {
                        angle -= TWO_PI; // to keep angle between 0 - 360o
                    }
                    else if (angle < 0)
                    {
                        angle += TWO_PI;
                    }

                    if(Math.Abs(angleToEnemy - angle) < rotationSpeed)
                    {   // close enough to angleToEnemy to count it as equal
                        angle = angleToEnemy;
                        facingEnemy = true;
                        idleTime = 0;
                        // This resets the idle timer to a value taken from the frame number and
                        // camera position, in the range 0 to 3297, so towers don't all start
                        // idling at the same moment.
                        idleThreshold = ((int)XnaUtility.frameNumber + (int)killCamFocus.X + (int)killCamFocus.Y) & 3297;
                    }
                }
                else
                {   // otherwise, the tower is facing the enemy
                    facingEnemy = true; // facing enemy is true since angle = 45.6 and ang = 45.59, for example could be true forever
                    angle = angleToEnemy; // so we give angle = 45.6 so that it'll equal angleToEnemy and then we can start the if statement above from fresh each time we update (because we're re checking if our rotation is complete)
                }
            }
            else
            {   // no DUMB spoids to focus on - look around the map!
                if (idleTime >= idleThreshold)
                {
                    // This picks one of 128 evenly spaced headings, from 0 up to just under 2*pi,
                    // based on the frame number and kill-cam position.
                    idleAngle = ((int)(XnaUtility.frameNumber + (int)killCamFocus.X + (int)killCamFocus.Y) & 127) * (TWO_PI / 128f);   // 128 is a random number - just looking up against the screen to gaze around the map
                    // Next idle period is 1250 to 3297 ms.
                    idleThreshold = ((int)(XnaUtility.frameNumber + (int)killCamFocus.X + (int)killCamFocus.Y) & 2047) + 1250; // 1000 milliseconds - giving the turret's a 1000 bonus at the beginning for a more accurate idling time - also, randomize the time the turret will idle
                    idleTime = 0;

                }

                float absIdleAngleAngle = Math.Abs (idleAngle - angle);
                // The snap tolerance is 0.075 * rotationSpeed, so with the default of 0.1 it is
                // 0.0075 radians.
                if (absIdleAngleAngle > rotationSpeed * 0.075f)
                {   // not a close enough match yet, keep flying towards idleAngle
                    // Idle turning eases off as the target angle gets close: the step is
                    // rotationSpeed times the angle gap times 1.25, capped at half of
                    // rotationSpeed.
                    float multiplier = Math.Max(0, Math.Min (0.5f,  absIdleAngleAngle * inverseRotationSpeedTimesEight));
                    facingEnemy = false; // we're turning towards our idleAngle - the rotation is not complete, so we can't shoot yet :3
                    if (idleAngle - angle > 0)
                    {
                        if (idleAngle - angle < MathHelper.Pi)
                        {   // if the difference between the angles are less than 180, we can just add this amount since it wont screw up our rounding procedures
                            angle += rotationSpeed * multiplier;
                        }
                        else
                        {   // otherwise, if angle exceeds 180 degrees, we can just subtract this amount; this is what the operator does for adding to the angle
                            angle -= rotationSpeed * multiplier;
                        }
                    }
                    else
                    {
                        if (idleAngle - angle > -MathHelper.Pi)
                        {   // if the difference between the angles are less than 180, we can just subtract this amount
                            angle -= rotationSpeed * multiplier;
                        }
                        else
                        {   // otherwise, we can just add this here since its the remainder amount we need to complete on...
                            angle += rotationSpeed * multiplier;
                        }
                    }
                    if (angle > TWO_PI)
                    { // make sure the angle is still between 360 - 0
                        angle -= TWO_PI;
                    }
                    else if (angle < 0)
                    {
                        angle += TWO_PI;
                    }

                    if (Math.Abs(idleAngle - angle) <= rotationSpeed * 0.075f) // close enough to angleToEnemy to count it as equal
                    {
                        angle = idleAngle;  // update the turret's angle accordingly
                        facingEnemy = true;
                    }
                }
                else
                {
                    angle = idleAngle;
                }
            }
        }

        /// <summary>
        /// handles towers firing their barrels
        /// </summary>
        protected virtual void handleFiring()
        {
            if (timeSinceShot >= shotDelay)
            {
                if (focus != null || !mustHaveTargetToShoot)
                {   // pickup and radartower mostly
                    // Towers that don't need to face a target fire as soon as the delay has
                    // passed.
                    if (facingEnemy || !mustFaceEnemyToShoot)
                    {   // check if this turret is facing the enemy AND check if we care about it facing the enemy before firing
                        shoot();
                        timeSinceShot = 0;
                    }
                }
            }   // end if-statement for when turrets are ready to shoot i.e. their timeSin >= shotDelay
        }

        /// <summary>
        /// main function to update our turret
        /// </summary>
        public virtual void update(int milliseconds)
        {
            // timeSinceShot keeps counting past shotDelay, so firing is gated only by reaching the
            // delay.
            timeSinceShot += milliseconds;

            if (focus == null)
            {   // if we don't have a dumb spoid to shoot, increment idle Time
                idleTime += milliseconds;
            }
            else
            {   // turret is focused on a target, so set idleTime to 0 and update the idle angle to the angle it's facing
                // While a tower has a target, idleAngle follows its current angle, so idling
                // resumes from where it last aimed.
                idleTime = 0;
                idleAngle = angle;
            }

            // The range circle fades by 0.02 per update, between 0 and 0.5, whether or not the
            // tower is alive.
            updateRangleAlpha(isSelected);

            if(isAlive)
            {
                handleEnemyFocusing();

                handleTurretRotation();

                handleFiring();
                updateKillCamFocus();
            }
        }

        public void updateRangleAlpha (bool selected)
        {
            if (!selected)
            {
                rangeAlpha = Math.Max(0, rangeAlpha - .02f);
            }
            else
            {
                rangeAlpha = Math.Min(.5f, rangeAlpha + .02f);
            }
        }

        /// <summary>
        /// increment kill counter
        /// </summary>
        public void addKill()
        {
            this.kills++;
        }

        /// <summary>
        /// increase range with range amplifier
        /// </summary>
        /// <param name="change"></param>
        public virtual void adjustRangeAmplification (float change) {

            if (canHaveRangeAmplified)
            {
                // Amplification never drops below 1, so removing a radar bonus can't shrink range
                // below what the level gives.
                this.rangeAmplification = Math.Max (1, this.rangeAmplification + change);
                // Range is recomputed from baseRange and the current level, so amplification
                // changes don't build up on each other. For example, base 90 at level 2 with an
                // increase of 0.15 gives (int)103.5 = 103, and with amplification 1.2 that becomes
                // 123.6.
                this.range = (int)(baseRange + (rangeIncreasePercentage * baseRange) * (level - 1)) * rangeAmplification;
                
                this.rangeSquared = range * range; // cause you never know when you want load up on them precalculated values

                this.rangeMultiples[8] = rangeSquared * 5;
                this.rangeMultiples[7] = rangeSquared * 4.5f;
                this.rangeMultiples[6] = rangeSquared * 4;
                this.rangeMultiples[5] = rangeSquared * 3.5f;
                this.rangeMultiples[4] = rangeSquared * 3;
                this.rangeMultiples[3] = rangeSquared * 2.5f;
                this.rangeMultiples[2] = rangeSquared * 2;
                this.rangeMultiples[1] = rangeSquared * 1.5f;
                this.rangeMultiples[0] = rangeSquared * 1.25f;
                this.leftXBoundingBoxValue = this.center.X - this.range;
                this.rightXBoundingBoxValue = this.center.X + this.range;
                this.lowerYBoundingBoxValue = this.center.Y - this.range;
                this.upperYBoundingBoxValue = this.center.Y + this.range;
            }
            // Kept in step with range even when amplification is disabled. For example, range 90
            // gives sqrt(90) - 4, which is about 5.49 pixels per update for the camera.
            this.camMoveSpeed = (float)(Math.Sqrt (this.range) - 4);
        }

        /// <summary>
        /// upgrades the turret by 1 level to increase damage, range, and decrease delay
        /// </summary>
        public virtual void upgradeLevel()
        {
            // adjustRangeAmplification(0) then rebuilds rangeMultiples, the bounding box and the
            // derived values for the new range.
            if (level < 3)
            {   // player can upgrade us up to level 2 or 3.
                this.amountInvested += getUpgradePrice();
                // This uses the level before it is incremented, so going from level 1 to 2 adds
                // one rangeIncreasePercentage step. Unlike getUpgradedRange, it also applies
                // rangeAmplification.
                this.range = (int)(baseRange + (rangeIncreasePercentage * baseRange) * level) * rangeAmplification;
                this.rangeSquared = range * range;
                this.damage = (int)(baseDamage + (damageIncreasePercentage * baseDamage * level));
                this.shotDelay = (int)(baseDelay - (delayDecreasePercentage * baseDelay * level));
                this.level++;
                adjustRangeAmplification(0);
            }
        }

        /// <summary>
        /// Tower exploded. Clear tiling.
        /// </summary>
        public virtual void selfDestruct()
        {
            // The tile becomes unusable rather than free again.
            this.baseTile.state.status = TileState.TileStatus.UNUSABLE;
            Board.handleChanges();
        }

        /// <summary>
        /// Base class does nothing. When a tower wants to shoot, it will call me.
        /// </summary>
        public virtual void shoot() {}

        // GET METHODS
        // --------------------------------------------------------
        /// <summary>
        /// Returns the base buy price - this will be modified by our RadarTower, though, so I am making this a virtual function
        /// </summary>
        /// <returns></returns>
        public virtual int getBuyPrice()
        {
            return buyPrice;
        }

        public TurretPriority getPriority()
        {
            return this.priority;
        }

        public void setPriority (TurretPriority tp)
        {
            priority = tp;
        }

        /// <summary>
        /// Cost to upgrade to the next level.
        /// </summary>
        /// <returns></returns>
        public virtual int getUpgradePrice()
        {
            return (int)(buyPrice * upgradeRatio * level);
        }

        public int getSellPrice()
        {
            // For example, if buyPrice is 100 and 200 was spent on upgrades, the tower sells for
            // (300) * 0.5 = 150.
            return (int)((amountInvested + buyPrice) * restockingPrecentage);
        }

        /// <summary>
        /// Returns base level damage.
        /// </summary>
        /// <returns></returns>
        public int getDamage()
        {
            return damage;
        }

        /// <summary>
        /// Returns what the next level damage will be.
        /// </summary>
        /// <returns></returns>
        public int getUpgradedDamage()
        {
            if (level < MAX_LEVEL)
            {
                return (int)(baseDamage + (damageIncreasePercentage * baseDamage * level));
            }
            else
            {
                return damage;
            }
        }

        public float getRange()
        {
            return range;
        }

        public float getUpgradedRange()
        {
            if (level < MAX_LEVEL)
            {
                return (int)(baseRange + (rangeIncreasePercentage * baseRange * level));
            }
            else
            {
                return range;
            }
        }

        public float getShotDelay()
        {
            return shotDelay / 1000f;
        }
        public float getUpgradedShotDelay()
        {
            if (level < MAX_LEVEL)
            {
                return (int)(baseDelay - (delayDecreasePercentage * baseDelay * level)) / 1000f;
            }
            else
            {
                return getShotDelay();
            }
        }
        public string getName()
        {
            return name;
        }

        public int getLevel()
        {
            return level;
        }

        public bool attacksGround()
        {
            return canAttackGround;
        }
        public bool attacksAir()
        {
            return canAttackFlying;
        }
        public bool slowsEnemies()
        {
            return slows;
        }
        public bool revealsEnemies()
        {
            return reveals;
        }
        public bool chainsEnemies()
        {
            return chains;
        }
        public bool doesSplashDamage()
        {
            return splashes;
        }
        public int getKills()
        {
            return kills;
        }

        public void displayUpgradeRange (bool display)
        {
            this.displayUpgradeStats = display;
        }

        public float getRevealTime()
        {
            return timeToReveal;
        }

        public float getSlowTime()
        {
            return timeToSlow;
        }

        public char[] getDescription()
        {
            return description;
        }
        /// <summary>
        /// uses some fancy math to smoothly move the killCamFocus to the location of where the focus is for the turret
        /// </summary>
        protected void updateKillCamFocus()
        {
            float dist;
            float angle;
            if (focus != null)
            {   // if we have a focus, move the killCamFocus towards the focus
                dist = XnaUtility.squaredDistanceBetween(ref killCamFocus, ref focus.position);
                angle = XnaUtility.calcAngle(ref killCamFocus, ref focus.position);
                if (dist <= camMoveSpeed * camMoveSpeed)
                {
                    killCamFocus = focus.position;
                }
                else
                {
                    killCamFocus += new Vector2(camMoveSpeed * XnaUtility.cos(angle), camMoveSpeed * XnaUtility.sin (angle));
                }
            }
            else
            {   // if we don't have a focus, move the killCamFocus towards the barrel's area which is the ANGLE of the barrel + range
                // Radar towers jump the kill camera straight to the point one range out along the
                // barrel angle; other towers glide towards it.
                if (GetType() == typeof(RadarTower))
                {   // sorry spoids
                    killCamFocus = new Vector2(XnaUtility.cos(this.angle) * this.range + this.center.X, XnaUtility.sin(this.angle) * this.range + center.Y);
                }
                else
                {
                    Vector2 moveTowards = new Vector2 (XnaUtility.cos(this.angle) * this.range + this.center.X, XnaUtility.sin(this.angle) * this.range + center.Y);
                    dist = XnaUtility.squaredDistanceBetween(ref killCamFocus, ref moveTowards);
                    if (dist <= camMoveSpeed * camMoveSpeed)
                    {
                        killCamFocus = moveTowards;
                    }
                    else
                    {
                        angle = XnaUtility.calcAngle(ref killCamFocus, ref moveTowards);
                        killCamFocus += new Vector2(camMoveSpeed * XnaUtility.cos(angle), camMoveSpeed * XnaUtility.sin(angle));
                    }
                }
            }
        }

        public float getTimeSinceShot()
        {
            return timeSinceShot / 1000f;
        }
    }
}
