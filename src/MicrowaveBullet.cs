/*
 * A one-shot pulse. On its first update it damages every living, non-flying enemy inside the
 * radius, scaled by alpha. On the next update it marks itself dead. Drawing tints and fades the
 * image by alpha.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;
namespace Spoids
{
    class MicrowaveBullet : RadialBullet
    {
        float alpha;
        bool ranOnce;

        public MicrowaveBullet()
        {
        }

        /// <summary>
        /// Passes radius as both start and end radius, with zero speed, slow and reveal. This
        /// class's update replaces the base one, so only the radius and damage matter.
        /// </summary>
        public void init(Tower firedFrom, Enemy[] enemies, float radius, int damage, float alpha)
        {
            this.init(firedFrom, enemies, damage, radius, radius, 0, 0, 0, 0, 0);
            this.alpha = alpha;
        }

        public override void draw()
        {
            // Green is 1.2 minus alpha and blue is 1 minus alpha, scaled by 0.75 times alpha. For
            // example, alpha 1 gives (1, 0.2, 0) at a 0.75 factor.
            Image.drawCentered("microwave", center, new Vector2(currentRadius * 2, currentRadius * 2), 0, new Color(1, 1.2f - alpha, 1 - alpha) * (alpha * 0.75f));
        }

        public override void update(int miliseconds)
        {
            if (!ranOnce)
            {
                // Scans every slot of the enemies array rather than the live window RadialBullet
                // uses, so each slot must hold an enemy.
                for(int i = 0; i < enemies.Length; i++)
                {
                    Enemy e = enemies[i];
                    if (!e.isFlying() && !e.isDead())
                    {
                        float distanceToEnemy = XnaUtility.squaredDistanceBetween(ref center, ref e.position);
                        float sqrRadius = currentRadius * currentRadius;
                        if (distanceToEnemy < sqrRadius)
                        {
                            // Damage is scaled by alpha and floored at 1. For example, damage 10
                            // with alpha 0.05 gives 0.5, which casts to 0 and is raised to 1.
                            e.subtractHealth(Math.Max(1, (int)(damage * alpha)));
                            if (e.getHealth() <= 0)
                            {
                                turretFiredFrom.addKill();
                            }
                        }
                    }
                }
                ranOnce = true;
            }
            else
            {
                dead = true;
            }
        }
    }
}
