/*
 * An expanding ring centered on the firing tower's tile. init resets every parameter and clears
 * the set of enemies already hit, so an instance can be re-initialized. Each update grows the
 * radius by a speed that changes by a fixed acceleration per call. On alternating calls, it slows
 * and damages enemies newly inside the circle, once each. The ring dies on the first update after
 * the speed reaches zero. Enemies are read from a 1024-slot ring window given by
 * PlayingGame.enemiesStart and numEnemies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;
namespace Spoids
{
    class RadialBullet : Bullet
    {
        protected float currentRadius;
        protected float maxRadius;
        protected float radiusIncreaseSpeed;
        protected float startSpeed;
        protected float radialAcceleration;
        /// <summary>
        /// Keyed by enemyID, so each enemy is slowed and damaged at most once per ring, even though
        /// it stays inside the circle on later updates.
        /// </summary>
        protected Dictionary<int, Enemy> affectedEnemies;
        protected bool affectsFliers;
        protected Vector2 center;
        protected bool updateThisFrame;
        float leftXBoundingBoxValue, rightXBoundingBoxValue, lowerYBoundingBoxValue, upperYBoundingBoxValue;

        public RadialBullet()
        {
            affectedEnemies = new Dictionary<int, Enemy>(100);
        }
        public void init(Tower firedFrom, Enemy[] enemies, int damage,
            float startRadius, float endRadius, float radialSpeed, float radialAcceleration, int timeToReveal, float slowPercentage, int timeToSlow)
{
            this.turretFiredFrom = firedFrom;
            this.enemies = enemies;
            this.damage = damage;
            this.timeToReveal = timeToReveal;
            this.slowPercentage = slowPercentage;
            this.timeToSlow = timeToSlow;
            this.currentRadius = startRadius;
            this.maxRadius = endRadius;
            this.startSpeed = radialSpeed;
            this.radiusIncreaseSpeed = radialSpeed;
            this.radialAcceleration = radialAcceleration;
            affectedEnemies.Clear();
            type = BulletType.RADIAL;
            dead = false;
            affectsFliers = true;
            // With no tower, center keeps whatever value it held before.
            if (firedFrom != null)
            {
                center = firedFrom.getTile().center;
            }
            updateThisFrame = true;
        }

        public override void update(int miliseconds)
        {
            // The box uses the radius before this call's growth and rejects distant enemies before
            // the squared-distance test.
            leftXBoundingBoxValue = center.X - currentRadius;
            rightXBoundingBoxValue = center.X + currentRadius;
            lowerYBoundingBoxValue = center.Y - currentRadius;
            upperYBoundingBoxValue = center.Y + currentRadius;
            if (radiusIncreaseSpeed > 0)
            {
                float sqrRadius = currentRadius*currentRadius;
                // Enemies are scanned only every other call, starting with the first, but the
                // radius grows every call. An enemy passed over on a skipped call is still caught
                // on the next scan if it remains inside.
                if (updateThisFrame)
                {
                    int enemiesIndex = PlayingGame.enemiesStart;
                    for (int i = 0; i < PlayingGame.numEnemies; i++)
                    {
                        Enemy e = enemies[enemiesIndex];
                        // Masking with 1023 wraps the index around 1024 slots. For example, start
                        // 1022 with three enemies visits 1022, 1023 and 0.
                        enemiesIndex = (enemiesIndex + 1) & 1023;
                        if (e.position.X < leftXBoundingBoxValue || e.position.X > rightXBoundingBoxValue ||
                            e.position.Y < lowerYBoundingBoxValue || e.position.Y > upperYBoundingBoxValue)
                        {
                            continue;
                        }
                        if (!affectedEnemies.ContainsKey(e.enemyID))
                        {
                            float distanceToEnemy = XnaUtility.squaredDistanceBetween(ref center, ref e.position);
                            if (distanceToEnemy <= sqrRadius)
                            {
                                affectedEnemies.Add(e.enemyID, e);
                                // The slow applies on entry even when damage is zero.
                                e.affectSpeed(slowPercentage, timeToSlow);
                                if (damage > 0 && e.health > 0)
                                {
                                    e.subtractHealth(damage);
                                    if (e.health <= 0 && turretFiredFrom != null)
                                    {
                                        turretFiredFrom.addKill();
                                    }
                                }
                            }
                        }
                    }
                }
                this.currentRadius += radiusIncreaseSpeed;
                // Speed is clamped at zero. With speed 10 and acceleration -3, the radius grows by
                // 10, 7, 4 and 1, then speed is 0 and the next update sets dead. With zero or
                // positive acceleration, positive speed never ends the ring.
                radiusIncreaseSpeed = Math.Max(0, radiusIncreaseSpeed + radialAcceleration);
            }
            else
            {
                dead = true;
            }
            updateThisFrame = !updateThisFrame;
        }

        public override void draw()
        {
        }
    }
}
