/*
 * Moves a bullet in fixed steps toward an enemy, turning at a limited rate and striking once the
 * target is within one step plus a small radius. init must run before update; it aims at the
 * target and resets all per-shot state. Each update checks the board bounds and periodically
 * relocks onto the nearest eligible enemy after losing the target. It then turns, and either hits
 * or moves and accelerates. Subclasses reuse position, the heading's cosine and sine, and
 * halfSpeed when drawing.
 */
using System;
using Microsoft.Xna.Framework;

namespace Spoids
{
    class PointBullet : Bullet
    {
        // if a target is destroyed, looks for new target within this radius
        private const float NEW_LOCK_RANGE = 90 * 2;
        /// <summary>
        /// 32400; compared with squared distances, so no square root is needed.
        /// </summary>
        private const float NEW_LOCK_RANGE_SQUARED = NEW_LOCK_RANGE * NEW_LOCK_RANGE;


        // when a bullet detects when it's close enough to hit it's target, it just sees if a target is within
        // 4 pixels. I has to be pretty close so that the splatter effects look good (so that the spashes
        // appear to radiate circularly outward form the center of enemy at it's circle radius).
        private const float ENEMY_DETECTION_RADIUS = 4;

        // Cause lag, otherwise.
        private const int UPDATES_TILL_RELOCK = 5;

        protected Vector2 position;
        protected Vector2 targetLocation;
        protected float maxSpeed;
        protected float startSpeed;
        protected float acceleration;
        protected float halfSpeed;
        protected float moveAngle;
        protected float rotationSpeed;
        protected bool followEnemy;
        protected bool aimless;
        protected bool targetingAirEnemy;
        protected int updatesSinceRelocked;


        protected float previousMoveAngle;
        /// <summary>
        /// Recomputed only when moveAngle changes; the move in update uses the values from before
        /// this update's turn.
        /// </summary>
        protected float cosOfAngle;
        protected float sinOfAngle;

        public void init(Tower firedFrom, Enemy target, Enemy[] enemies, Vector2 start, float startSpeed, 
            float maxSpeed, float acceleration, bool follow, bool ignoreOriginalEnemy, int damage,
            float splashRadius, int timeToReveal, float slowPercentage, int timeToSlow) { 

            turretFiredFrom = firedFrom;
            this.target = target;
            originalEnemy = target;
            this.enemies = enemies;
            position = start;
            this.speed = startSpeed;
            this.startSpeed = startSpeed;
            this.maxSpeed = maxSpeed;
            this.acceleration = acceleration;
            this.followEnemy = follow;
            this.ignoreOriginalEnemy = ignoreOriginalEnemy;
            this.damage = damage;
            this.splashRadius = splashRadius;
            this.timeToReveal = timeToReveal;
            this.slowPercentage = slowPercentage;
            this.timeToSlow = timeToSlow;
            rotationSpeed = 0.1f;
            targetingAirEnemy = false;
            // Kept at half of speed as update accelerates the bullet.
            halfSpeed = speed / 2;
            updatesSinceRelocked = 0;
            timeAlive = 0;

            // With a null target, targetLocation and moveAngle keep whatever values this object
            // already held.
            if (target != null)
               targetLocation = target.position;
            type = BulletType.POINT;

            // Resetting these lets init be called again on the same object to start a fresh shot.
            attacked = false;
            dead = false;
            aimless = false;
            lostOriginalTarget = false;
           
            if (target != null)
                moveAngle = XnaUtility.calcAngle(ref position, ref target.position);
            previousMoveAngle = moveAngle;
            cosOfAngle = XnaUtility.cos(moveAngle);
            sinOfAngle = XnaUtility.sin(moveAngle);

        }

        private static float TwoPI = 2 * (float)Math.PI;
        private static Vector2 NO_TARGET_DESTINATION = Vector2.Zero;

        
        // handles the small left/right adjustments in direction
        private void handleRotation()
        {
            // Aimless bullets keep their heading.
            if (aimless)
                return;

            float angle = XnaUtility.calcAngle(ref position, ref targetLocation);
            float angleDifference = (angle - moveAngle);

            // Turns by at most rotationSpeed in the shorter direction; a difference beyond π means
            // the other way round is shorter. Example: moveAngle 0.05 and angle 6.2 differ by
            // 6.15, so the heading drops to -0.05 and wraps to about 6.23.
            if (Math.Abs(angleDifference) > rotationSpeed)
            {
                if (angleDifference > 0)
                {
                    if (angleDifference < Math.PI)
                        moveAngle += rotationSpeed;
                    else
                        moveAngle -= rotationSpeed;
                }
                else
                {
                    if (angleDifference > -Math.PI)
                        moveAngle -= rotationSpeed;
                    else
                        moveAngle += rotationSpeed;
                }

                if (moveAngle > TwoPI)
                    moveAngle -= TwoPI;
                else if (moveAngle < 0)
                    moveAngle += TwoPI;
            }
            else
            {
                // Within one step the heading snaps to the exact angle instead of overshooting it.
                moveAngle = angle;
            }



        }

        protected bool lostOriginalTarget;
        protected Enemy originalEnemy;
        protected bool ignoreOriginalEnemy;
        protected int timeAlive;


        // re-aquires target
        private void handleNewTargetLocking()
        {
            // -1 means no candidate yet; if it is still -1 after the loop, the bullet becomes
            // aimless while target is left as it was.
            float smallestDistance = -1;

            int index = PlayingGame.enemiesStart;

            for (int i = 0; i < PlayingGame.numEnemies; i++)
            {
                Enemy e = enemies[index];
                // Enemies sit in a circular buffer beginning at enemiesStart; masking with 1023
                // wraps at 1024, so the array needs at least 1024 entries.
                index = (index + 1) & 1023;

                if (targetingAirEnemy && !e.flying)
                    continue;

                if (e.enemyDead)
                    continue;

                if (e.invisible)
                    continue;

                if (e == originalEnemy)
                {
                    // The original enemy is skipped when the bullet ignores it, or for the first
                    // 50 ms of flight, so a freshly fired bullet does not re-lock onto the enemy
                    // it just lost.
                    if (ignoreOriginalEnemy || timeAlive < 50)
                        continue;
                }

                // so that it can repeatedly shoot at starting point
              

                    float dx = Math.Abs(position.X - e.position.X);
                    // Per-axis checks reject far enemies before the squared distance is computed.
                    if (dx > NEW_LOCK_RANGE)
                        continue;

                    float dy = Math.Abs(position.Y - e.position.Y);
                    if (dy > NEW_LOCK_RANGE)
                        continue;

                    float distance = XnaUtility.squaredDistanceBetween(ref position, ref e.position);

                    if (distance > NEW_LOCK_RANGE_SQUARED)
                        continue;

                    if (distance < smallestDistance || smallestDistance < 0)
                    {
                        target = e;
                        smallestDistance = distance;
                        this.aimless = false;
                    }
                
            }

            if (smallestDistance == -1)
                aimless = true;
        }

        public override void update(int miliseconds)
        {

            // Bullets more than 45 units beyond the board die and return before anything else,
            // timeAlive included.
            if (position.X < Board.LEFT_EDGE - 45 ||
                position.X > Board.RIGHT_EDGE + 45 ||
                position.Y < Board.BOTTOM_EDGE - 45 ||
                position.Y > Board.TOP_EDGE + 45)
            {
                dead = true;
                return;
            }

            // Only timeAlive uses elapsed milliseconds; movement, acceleration and turning are per
            // update.
            timeAlive += miliseconds;

            // lostOriginalTarget is never cleared here, so after a loss the bullet keeps
            // re-searching even once it has a new target, and can switch to a nearer one.
            if (target == null || target.enemyDead)
                lostOriginalTarget = true;

            updatesSinceRelocked++;
            // lost target
            if (lostOriginalTarget || target.enemyDead || target.reachedEnd)
            {
                // lostOriginalTarget being false implies target is non-null, so the condition
                // above never reads a null target. The counter runs from init, so a bullet that
                // loses its target after 20 updates searches at once, then every 12 updates.
                if (updatesSinceRelocked >= 12)
                {
                    handleNewTargetLocking();
                    updatesSinceRelocked = 0;
                }
            }


            // sets the new target location
            if (!aimless && target != null)
                targetLocation = target.position;
            else if (aimless)
                targetLocation = NO_TARGET_DESTINATION;

            // While aimless, targetLocation is the zero vector and rotation is skipped, so the
            // bullet flies straight while the hit test still measures against that point.
            handleRotation();

            // see if hit enemy
            float distanceToTarget = XnaUtility.squaredDistanceBetween(ref position, ref targetLocation);
            // A hit counts when the target lies within this step plus ENEMY_DETECTION_RADIUS. At
            // speed 6 the squared distance must be at most (6 + 4)² = 100, so a bullet cannot step
            // past its target.
            float tempSpeed = speed;

            // if bullet would had gone past target this frame
            // note: +4 added to increase bullet range for detecting if it hits the target (allows for splash effects to
            // look better)
            if (distanceToTarget <= (tempSpeed + ENEMY_DETECTION_RADIUS) * (tempSpeed + ENEMY_DETECTION_RADIUS))
            {
                // Snapping onto the target makes the impact happen at its exact position.
                position = targetLocation;
                attackEnemy();
                dead = true;
            }
            else
            {
                // move bullet
                position.X += speed * cosOfAngle;
                position.Y += speed * sinOfAngle;

                // speed up bullet
                if (speed < maxSpeed)
                {
                    // With start 4, acceleration 0.5 and max 6: 4.5, 5, 5.5, 6, then clamped at 6.
                    speed += acceleration;
                    if (speed > maxSpeed)
                        speed = maxSpeed;
                    halfSpeed = speed * 0.5f;
                }
            }

            // Updated after moving, so this update's turn takes effect on the next step, while
            // subclasses drawing after update already see the new heading.
            if (previousMoveAngle != moveAngle)
            {
                cosOfAngle = XnaUtility.cos(moveAngle);
                sinOfAngle = XnaUtility.sin(moveAngle);
            }

            previousMoveAngle = moveAngle;
        }

        public override void draw()
        {

        }

        protected virtual void handleSplashing()
        {
            
        }
        public override Vector2 getPos()
        {
            // Vector2 is a struct, so callers get a copy.
            return position;
        }
    }
}
