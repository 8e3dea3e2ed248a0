/*
 * Base for bullets that act along a segment from start to end instead of travelling. init stores
 * every parameter and resets speed, attacked and dead; update and draw do nothing here, so
 * subclasses supply the effect.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class LineBullet : Bullet
    {
        public Vector2 start;
        public Vector2 end;

        public LineBullet()
            : base()
        {
            type = BulletType.LINE;
        }

        /// <summary>
        /// Called for each use, since it clears attacked and dead, which subclasses check and set.
        /// </summary>
        public void init(Tower firedFrom, Enemy target, Enemy[] enemies, Vector2 start, Vector2 end, int damage, float splashRadius, int numChains, int timeToReveal, float slowPercentage, int timeToSlow)
        {
            this.turretFiredFrom = firedFrom;
            this.target = target;
            this.enemies = enemies;

            this.start = start;
            this.end = end;

            this.damage = damage;
            this.splashRadius = splashRadius;

            this.numChains = numChains;
            this.timeToReveal = timeToReveal;

            this.slowPercentage = slowPercentage;
            this.timeToSlow = timeToSlow;

            this.speed = 0;

            this.attacked = false;

            this.dead = false;
        }

        /// <summary>
        /// The bullet reports the far end of its segment as its position.
        /// </summary>
        public override Vector2 getPos()
        {
            return this.end;
        }

        public override void update(int miliseconds)
        {
            
        }

        public override void draw()
        {
        }
    }
}
