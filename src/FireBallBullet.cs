using System;
using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// Fireball that flies in a straight line to a fixed point in about two seconds. A simulated
    /// vertical velocity makes it grow, then shrink, and its shadow drifts with its size.
    /// </summary>
    class FireBallBullet : PointBullet
    {
        //fireball attacking types
        private const float SECONDS_TO_REACH_TARGET = 2;
        private const float STARTING_Y_VEL = 9.8f;//meters per second
        private const float GRAVITY = 9.8f;//meters per second per second
        private const float DAMAGE_RADIUS = 50;

        //shadow weapon attacking types
        private const float SHADOW_OFFSET = 9.8f;
        private const float MAX_SHADOW_ALPHA = 0.7f;
        private const float MIN_ALPHA_DIFFERENCE = 0.45f;
        private const float TEXTURE_ROTATION_SPEED = 0.04f;

        private string texture;
        private float rotationAngle;//used by shadow weapon
        private float totalDist;
        private float yVel;

        float size = 3;
        private Bullet[] bullets;

        public FireBallBullet()
        {
        }
        public void init(Tower firedFrom, Bullet[] bullets, Vector2 target, Enemy[] enemies, Vector2 start, float startSpeed, int damage)
        {
            // The base init sets the position. The angle and distance below are measured from that
            // position.
            init(firedFrom, null, enemies, start, startSpeed, startSpeed, 0, false, false, damage, DAMAGE_RADIUS, 0, 0, 0);

            //shadow weapon effect
            rotationAngle = 0;
            size = 3;
            this.bullets = bullets;
            texture = "Images/Bullets/fireball";
            //end shadow weapon effect

            //Fireball attacking type
            targetLocation = target;
            moveAngle = XnaUtility.calcAngle(ref position,ref target);
            yVel = STARTING_Y_VEL;
            totalDist = XnaUtility.distanceBetween(ref position, ref target);
            // Step length per update, assuming 60 updates a second. For example, 300 units over 2
            // seconds gives 2.5 per update.
            speed = totalDist / SECONDS_TO_REACH_TARGET / 60;//apparently per 60th of a second
            //end Fireball attacking type
        }

        public override void update(int miliseconds)
        {
            //shadow weapon effect
            rotationAngle += TEXTURE_ROTATION_SPEED;
            //end shadow weapon effect
            //Fireball attacking type
            float distFromTarget = XnaUtility.distanceBetween(ref position,ref targetLocation);
            // Within one step it snaps onto the target instead of overshooting. attacked ensures
            // dead is set only once.
            if (distFromTarget <= speed)
            {
                position = targetLocation;
                if (!attacked)
                {
                    attacked = true;
                    dead = true;
                }
            }
            else
            {
                position += new Vector2(speed * XnaUtility.cos(moveAngle), speed * XnaUtility.sin(moveAngle));
            }
            // yVel starts at 9.8 and drops 9.8 per second, so it reaches 0 after 1 s (half the
            // flight) and about -9.8 on arrival. Size grows while yVel is positive and then
            // shrinks back close to 3.
            yVel -= GRAVITY * miliseconds / 1000f;
            size += yVel/5;
            //end Fireball attacking type
        }
        public override void draw()
        {
            //shadow weapon effect
            float alpha = (GRAVITY - Math.Abs(yVel)) / GRAVITY;
            // alpha is 1 at the peak (yVel 0) and 0 at launch and impact, so shadow opacity runs
            // from 0.7 at the ends down to 0.25 at the peak. The shadow's offset grows with size.
            Image.drawCentered("fireball", new Vector2(position.X + size / 2 - SHADOW_OFFSET, position.Y - size / 2 + SHADOW_OFFSET), new Vector2(size, size), new Color(0, 0, 0, MAX_SHADOW_ALPHA - MIN_ALPHA_DIFFERENCE * alpha));
            Image.drawCentered("fireball", position, new Vector2(size, size), rotationAngle, Color.White * 1);
            //end shadow weapon effect
        }
    }
}
