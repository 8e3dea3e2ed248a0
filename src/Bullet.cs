/*
 * Base type for projectiles. It holds the state every bullet shares: the tower that fired it, its
 * target, the enemy array, damage, and the slow and reveal parameters. Subclasses override init,
 * update and draw, and a bullet is removed once it is dead and no longer delayed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;
namespace Spoids
{
    class Bullet
    {
        protected Tower turretFiredFrom;
        protected Enemy target;
        protected Enemy[] enemies;
        protected bool attacked;
        public bool delayDisposal;

        public bool dead;

        protected BulletType type;
        protected int damage;
        protected float speed;
        protected int effectiveAgainstArmorTypeFlags;
        protected float splashRadius;
        protected int numChains;
        protected int timeToReveal;
        protected float slowPercentage;
        protected int timeToSlow;

        /// <summary>
        /// Sets attacked even when the target is null or already at zero health, so later calls
        /// never deal damage. A kill is credited only when this hit takes the target's health from
        /// above zero to zero or below.
        /// </summary>
        protected void attackEnemy()
        {
            if (!attacked)
            {
                if (target != null && target.getHealth() > 0)
                {
                    target.subtractHealth(damage);
                    if (target.getHealth() <= 0)
                    {
                        turretFiredFrom.addKill();
                    }
                }
            }
            attacked = true;
        }
        public virtual void init(){}
        public virtual void update(int miliseconds)
        {}
        public virtual void draw()
        {
        }
        
        public virtual bool isDead()
        {
            return (dead);
        }
        /// <summary>
        /// delayDisposal keeps a dead bullet alive; it becomes removable only when dead is true and
        /// delayDisposal is false.
        /// </summary>
        public virtual bool readyForDisposal()
        {
            return (dead && !delayDisposal);
        }

        public BulletType getBulletType()
        {
            return (type);
        }

        public virtual Vector2 getPos()
        {
            return Vector2.Zero;
        }
    }
}
