/*
 * Moves one sprite in a straight line and shifts its colour and transparency until it dies, with
 * three behaviours chosen at init. Forward particles move outward: slowing ones fade with speed,
 * and steady or speeding ones fade in. Reverse particles start nearly still and grow more opaque
 * with distance. update must run before draw, because it alone sets drawColor.
 */
namespace Spoids
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;

    internal class Particle
    {
        private float scale;
        private float alpha;
        private float speed;
        private float acceleration;
        private float maxDistance;
        private float distanceTraveled;
        private float angle;
        private float drawAngle;
        private float drawAngleChangeSpeed;
        private float cosAngle;
        private float sinAngle;
        private float startSpeed;
        private float inverseStartSpeed;
        private float inverseMaxDistanceMinusTwoHundred;
        private float maxDistanceDivided;
        private float inverseMaxDistance;
        private Color startColor;
        private Color endColor;
        private Color drawColor;
        private Vector2 size;
        private Vector2 position;
        private ImageInfo image;
        public bool dead;
        private bool reverseParticle;
        private bool speedScale;

        public Particle()
        {
        }

        public void init(ImageInfo img, ref Vector2 pos, ref Color startC, ref Color endC, ref Vector2 size, float speed, float accel, float maxDist, float angle, float drawAngleSpeed, bool reverse, bool speedScale)
        {
            this.image = img;
            this.position = pos;
            this.startColor = startC;
            this.endColor = endC;
            this.size = size;
            // Reverse particles start almost at rest, but startSpeed below still takes the passed
            // speed, so colour and alpha compare against it.
            this.speed = reverse ? 0.001f : speed;
            this.speedScale = speedScale;
            startSpeed = speed;
            inverseStartSpeed = 1f / startSpeed;

            this.acceleration = accel;
            this.maxDistance = maxDist;
            // Forward particles with non-negative acceleration start fading in only after
            // travelling maxDistance / 45, e.g. 9 units for 405.
            maxDistanceDivided = maxDistance * 1f / 45f;
            inverseMaxDistanceMinusTwoHundred = 1f / (maxDistance - 200f);
            inverseMaxDistance = 1f / maxDistance;

            this.angle = angle;
            this.drawAngleChangeSpeed = drawAngleSpeed;
            this.drawAngle = angle;
            this.distanceTraveled = 0f;
            dead = false;
            this.reverseParticle = reverse;
            this.alpha = reverse ? 0.001f : 1f;

            // A forward particle that speeds up starts invisible and fades in.
            if (!reverse && accel > 0f)
            {
                alpha = 0f;
            }
            cosAngle = XnaUtility.cos(angle);
            sinAngle = XnaUtility.sin(angle);
        }

        public bool isDead()
        {
            return dead;
        }

        public void update(int milliseconds)
        {
            if (!dead)
            {
                // Speed is clamped at zero and applied once per update regardless of milliseconds.
                speed = Math.Max(0f, speed + acceleration);
                position.X += speed * cosAngle;
                position.Y += speed * sinAngle;
                distanceTraveled += Math.Abs(speed);
                drawAngle += drawAngleChangeSpeed;
                if (!reverseParticle && acceleration < 0f)
                {
                    // Opacity follows remaining speed, e.g. start 4 and now 1 gives 0.25.
                    alpha = speed * inverseStartSpeed;
                }
                else if (!reverseParticle)
                {
                    if (distanceTraveled > maxDistanceDivided)
                    {
                        alpha = Math.Min(1f, alpha + .0025f * speed);
                    }
                }
                else
                {
                    alpha = distanceTraveled * inverseMaxDistance;
                }

                // The colour runs from startColor at full start speed to endColor at rest.
                drawColor = Color.Lerp(this.startColor, this.endColor, 1f - (speed * inverseStartSpeed)) * alpha;

                // Dies when one of these holds: a forward particle with non-positive acceleration
                // has faded to 0.065 or less; a reverse particle's alpha passes 1, i.e. it has
                // travelled beyond maxDistance; a forward particle's speed is 0.175 or less; or a
                // forward particle reaches maxDistance.
                if (((reverseParticle || acceleration <= 0f) && (!reverseParticle && alpha <= .065f)) || ((reverseParticle && alpha > 1f) || (!reverseParticle && speed <= .175f) || (!reverseParticle && distanceTraveled >= maxDistance)))
                {
                    dead = true;
                }
            }
        }

        public void draw()
        {
            if (!speedScale)
            {
                Image.drawCentered(image, position, size, drawAngle, drawColor);

            }
            else
            {
                // Size grows with distance over maxDistance - 200, e.g. 100 travelled with
                // maxDistance 400 gives half size.
                Image.drawCentered(image, position, new Vector2(size.X * (distanceTraveled * inverseMaxDistanceMinusTwoHundred), size.Y * (distanceTraveled * inverseMaxDistanceMinusTwoHundred)), drawAngle, drawColor);

            }
        }
    }
}
