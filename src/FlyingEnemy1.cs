using System;
using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// Flying cruiser that squeezes its body width between 3 and size each cycle to look like it
    /// rolls, and emits an engine trail every 64 ms.
    /// </summary>
    class FlyingEnemy1 : Enemy
    {
        /// <summary>
        /// The texture for the ship body.
        /// </summary>
        private static ImageInfo bodyImage1;

        /// <summary>
        /// Switches when the animation changes direction.
        /// </summary>
        private bool change;

        /// <summary>
        /// The width of the animation.
        /// </summary>
        private float width;

        /// <summary>
        /// Timer for the engine trail.
        /// </summary>
        private int trailTimer;

        /// <summary>
        /// Just the constructor.
        /// </summary>
        public FlyingEnemy1()
            : base()
        {
            enemyImage = Image.getImageInfo("cruiserEye");

            color = Color.White;
            size = 27f;
            halfSize = size * 0.5f;
            armorTypeFlags = (int)ArmorType.FLYING;
        }  // end constructor

        /// <summary>
        /// Must run after the sprite sheets are registered and before any draw, because bodyImage1
        /// is static and shared by every instance.
        /// </summary>
        public static void loadStaticData()
        {
            bodyImage1 = Image.getImageInfo("cruiserBody");
        }  // end loadStaticData

        /// <summary>
        /// Initializes the flying enemy1 with the path we follow.
        /// </summary>
        /// <param name="path"></param>
        public void init(int waveNumber, Path path)
        {
            // Base init runs first; the fields set below overwrite whatever it set.
            init(2, waveNumber, false, path);

            speed = 2;
            health = 1225;
            cashFromKill = 15;
            damageToPlayerHealth = 1;
            pointTowardsPath = true;
            flying = true;
            invisibleByDefault = false;

            width = size;
            change = false;

            // The negative start delays the first trail puff until 564 ms have accumulated.
            trailTimer = -500;
        }  // end init

        /// <summary>
        /// Overriden to draw the ship body and its shadow.
        /// </summary>
        public override void draw()
        {
            //No alpha in any enemy mess-ups.
            Color a = color * dieingAlpha;
            // Base drawing happens first, so the shadow and the body are layered over it.
            base.draw();

            //Shadow Texture (Floating Looking Bits)
            Image.drawCentered(bodyImage1, new Vector2(position.X + 8f, position.Y - 8f), new Vector2(width, size), angle - (float)(Math.PI * 0.5), Color.Black * (0.5f * dieingAlpha));
            Image.drawCentered(bodyImage1, position, new Vector2(width, size), angle - (float)(Math.PI * 0.5), a);
        }  // end draw

        /// <summary>
        /// Called every frame to take care of our animation.
        /// </summary>
        /// <param name="miliseconds">Milliseconds since last frame.</param>
        public override void update(int miliseconds)
        {
            //Animation
            if (change == false)
            {
                // The rate scales with speedPercentage, so slowed enemies animate more slowly. At
                // 2.5 per frame the width goes from 27 to 3 in about 10 frames.
                width -= 2.5f * speedPercentage;
                if (width <= 3)
                {
                    change = !change;
                    width = 3;
                }
            }  // end change false check
            else if (change == true)
            {
                width += 2.5f * speedPercentage;
                if (width >= size)
                {
                    change = !change;
                    width = size;
                }
            }  // end change true check

            //Trail
            trailTimer += miliseconds;
            // Subtracting 64 instead of resetting keeps the leftover time, so puffs stay evenly
            // spaced, with at most one per frame.
            if (trailTimer >= 64)
            {
                //Shift the point of origin back behind the enemy.
                Vector2 offset = new Vector2(moveCos * 2.0f, moveSin * 2.0f);
                // Particles are emitted in a 60 degree cone pointing opposite to moveAngle.
                ParticleEffectManager.doEffect(ParticleEffectType.CRUISER_TRAIL, new Vector2(position.X - offset.X, position.Y - offset.Y), moveAngle - (float)Math.PI - (float)(Math.PI / 6), moveAngle - (float)Math.PI + (float)(Math.PI / 6));
                trailTimer -= 64;
            }  // end trail creation

            base.update(miliseconds); // Moves Enemy
        }  // end update
    }  // end class FlyingEnemy1
}  // end namespace Spoids
