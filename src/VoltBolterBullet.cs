/*
 * Chain-lightning bullet: each instance is one drawn segment ending on an enemy. Its init finds
 * the nearest eligible enemy within range of its target and inits a pooled copy of itself aimed
 * there, so the whole chain is built recursively at once. The chain stops when it holds numChains
 * + 1 enemies or no candidate remains. Each link copies the list of already-chained enemies, so no
 * enemy is linked twice, and previousBullet lets a link with no candidate retry from earlier
 * enemies. Every link also queues an explosion at its target; update attacks once after 32 ms and
 * then fades the bolt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Spoids
{
    class VoltBolterBullet : LineBullet
    {
        /// <summary>
        /// chainRangeSquared is 65 × 65 = 4225, so range tests compare squared distances and skip
        /// the square root.
        /// </summary>
        int chainRange = 65, chainRangeSquared = 4225;
        private static Random r = new Random((int)DateTime.Now.Ticks);
        private List<Enemy> chains;
        private Bullet[] bullets;
        /// <summary>
        /// The link whose init created this one; null for the first link.
        /// </summary>
        private VoltBolterBullet previousBullet;
        /// <summary>
        /// Number of in-range candidates found by the last scan, minus the one chosen.
        /// </summary>
        private int numPotentials;
        private Enemy source;
        /// <summary>
        /// Milliseconds since init.
        /// </summary>
        private int aliveTime;
        /// <summary>
        /// Chosen per link; they reverse the drawn angle and pick the mirrored image.
        /// </summary>
        private bool flippedVerticle;
        private bool flippedHorizontal;
        private float length;
        private Vector2 center;
        private float angle;
        private ImageInfo drawnImage;
        private ImageInfo drawnImage2;
        private float alpha = 1f;

        public VoltBolterBullet()
            : base()
        {
            chains = new List<Enemy>(4);

            effectiveAgainstArmorTypeFlags = 7;
        }

        public static ImageInfo lightningImage, flippedLightningImage;
        public static void loadStaticData()
        {
            if (lightningImage == null)
            {
                lightningImage = Image.getImageInfo("lightningBullet");
            }

            if (flippedLightningImage == null)
            {
                flippedLightningImage = Image.getImageInfo("lightningBulletFlipped");
            }
        }

        static Color explosionBulletColor = new Color(0.75f, 0.75f, 1);
        /// <summary>
        /// ch holds the enemies already chained; it is copied into this bullet's own list. source
        /// is where the segment starts, target where it lands.
        /// </summary>
        public void init(Tower firedFrom, Enemy source, Enemy target, Enemy[] enemies, Bullet[] b,
            Vector2 start, Vector2 end,
            int damage,
            int numChains, List<Enemy> ch,
            bool secondBullet,
            VoltBolterBullet previousBullet)
        {
            this.init(firedFrom, target, enemies, start, end, damage, 0f, numChains, 0, 0f, 0);
            this.chainRange = 65;
            this.aliveTime = 0;
            this.alpha = 1;

            /// Clientside-determinism fix:
            Vector2 t = firedFrom.getTile().center;
            // Bit 0 clear reverses the angle, and bits 0 and 1 both set pick the flipped image;
            // for 7, 7 & 1 = 1 (no reversal) and 7 & 3 = 3 (flipped image).
            int sillyInt = (int)XnaUtility.frameNumber + ((int)(firedFrom.killCamFocus.X) + (int)(t.Y));
            this.flippedVerticle = (sillyInt & 1) == 0;
            this.flippedHorizontal = (sillyInt & 3) == 3;

            this.source = source;
            this.previousBullet = previousBullet;

            // The segment's length and midpoint place the image in draw.
            this.length = XnaUtility.distanceBetween(ref start, ref end);
            this.center = new Vector2((start.X + end.X) * 0.5f, (start.Y + end.Y) * 0.5f);
            this.angle = flippedVerticle ? XnaUtility.calcAngle(ref end, ref start) : XnaUtility.calcAngle(ref start, ref end);

            this.chains.Clear();
            if (ch != null)
            {
                foreach (Enemy e in ch)
                {
                    chains.Add(e);
                }
            }
            bullets = b;
            this.damage = damage;
            drawnImage = flippedHorizontal ? flippedLightningImage : lightningImage;

            /// Clientside determinism fix:
            sillyInt = (int)XnaUtility.frameNumber + ((int)(firedFrom.killCamFocus.X) + (int)(t.Y))
                + ((int)firedFrom.killCamFocus.Y);
            // Recomputed with killCamFocus.Y added so the second image can differ; this also
            // replaces flippedVerticle, but angle was already set from the earlier value.
            this.flippedVerticle = (sillyInt & 1) == 0;
            this.flippedHorizontal = (sillyInt & 3) == 3;
            drawnImage2 = flippedHorizontal ? flippedLightningImage : lightningImage;

            // The first link starts the chain with its own target.
            if (chains.Count == 0)
            {
                chains.Add(target);
            }

            // Room remains for more links: numChains 2 allows three chained enemies.
            if (chains.Count < numChains + 1)
            {
                Enemy newTarget = null;
                float distanceSquared = -1f, tempD;
                Enemy prospective = target;
                int index = chains.Count - 1;
                this.numPotentials = 0;

                // Searches around prospective. On a hit it spawns the next link; if there is no
                // hit and the previous link had spare candidates, it backs up one chained enemy
                // and searches again, and otherwise it stops.
                while (newTarget == null && prospective != null)
                {
                    // A box test rejects distant enemies before the exact squared distance is
                    // computed.
                    float minX = prospective.position.X - chainRange;
                    float maxX = prospective.position.X + chainRange;
                    float maxY = prospective.position.Y + chainRange;
                    float minY = prospective.position.Y - chainRange;

                    int x = PlayingGame.enemiesStart;
                    
                    for (int i=0;i<PlayingGame.numEnemies;i++)
                    {
                        Enemy g = enemies[x];
                        x = ((x + 1) & 1023); /* Bitwise equivalent of (++x) & (ArraySizes.enemyMask) */
                        // Invisible, flying and already-chained enemies are never chosen.
                        if (!g.invisible && !g.flying
                            && !chains.Contains(g)
                            && !((g.position.X < minX) || (g.position.X > maxX)
                                || (g.position.Y < minY) || (g.position.Y > maxY)))
                        {
                            tempD = XnaUtility.squaredDistanceBetween(ref prospective.position, ref g.position);
                            if (tempD < chainRangeSquared)
                            {
                                numPotentials += 1;
                                if ((newTarget == null) || (tempD < distanceSquared))
                                {
                                    newTarget = g;
                                    distanceSquared = tempD;
                                }
                            }
                        }
                    }
                    
                    if (newTarget != null)
                    {
                        // The chosen enemy no longer counts as a spare candidate.
                        numPotentials--;
                        chains.Add(newTarget);
                        // The new link starts at this link's end and receives chains with
                        // newTarget added, so its own init continues the search from there.
                        VoltBolterBullet vbb = (VoltBolterBullet)ObjectPool.getObject(typeof(VoltBolterBullet));
                        vbb.init(turretFiredFrom, prospective, newTarget, enemies, bullets, end, newTarget.position, damage, numChains, chains,
                            secondBullet, this);
                        // The lock keeps the shared bullet count increment and the slot write
                        // together.
                        lock (ThreadLocks.bulletsLock)
                        {
                            bullets[PlayingGame.numBullets++] = vbb;
                        }
                    }
                    else if ((previousBullet != null) && (previousBullet.numPotentials > 0))
                    {
                        // Backs up to the enemy chained before prospective.
                        previousBullet = previousBullet.previousBullet;
                        index--;
                        if (index >= 0)
                        {
                            prospective = chains[index];
                        }
                        else
                        {
                            prospective = null;
                        }
                    }
                    else
                    {
                        prospective = null;
                    }
                }      
            }

            {
                // Every link, whether or not it extended the chain, adds an explosion and a
                // particle burst at its target.
                ExplosionBullet eb = (ExplosionBullet)ObjectPool.getObject(typeof(ExplosionBullet));
                eb.init(ref target.position, 12, 16, 4, ref explosionBulletColor);
                lock (ThreadLocks.bulletsLock)
                {
                    bullets[PlayingGame.numBullets++] = eb;
                }

                ParticleEffectManager.doEffect(ParticleEffectType.VOLT_BOLTER_EXPLOSION, target.position, 0f, (float)(2 * Math.PI));
            }
        }
        


        /// <summary>
        /// Drops source and target once they die or reach the end. From 32 ms on, attacks once if
        /// not done already, then loses 0.1 alpha per update, so it is marked dead after about 10
        /// more updates.
        /// </summary>
        public override void update(int miliseconds)
        {
            aliveTime += miliseconds;

            if (source != null)
            {
                if (source.health <= 0 || source.reachedEnd)
                {
                    source = null;
                }
            }

            if (target != null)
            {
                if (target.health <= 0 || target.reachedEnd)
                {
                    target = null;
                }
            }

            if (aliveTime >= 32)
            {
                if (!attacked)
                {
                    attackEnemy();
                }

                alpha -= 0.1f;
                if (alpha <= 0)
                {
                    dead = true;
                }
            }
        }

        /// <summary>
        /// Draws both image variants 40 wide and as long as the segment, centered on its midpoint
        /// and rotated a quarter turn from the segment angle, so the image's height runs along the
        /// segment.
        /// </summary>
        public override void draw()
        {
            Color c = Color.White * alpha;
            Image.drawCentered(drawnImage, this.center, new Vector2(40, length), angle + ((float)(Math.PI / 2)), c);
            Image.drawCentered(drawnImage2, this.center, new Vector2(40, length), angle + ((float)(Math.PI / 2)), c);
        }
    }
}
