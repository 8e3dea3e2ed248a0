using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    /// <summary>
    /// Beam that hits every ground enemy along its segment once, 50 ms after firing, then fades
    /// out.
    /// </summary>
    class BeamCannonBullet : LineBullet
    {
        static ImageInfo greenLaserImage, blueLaserImage, redLaserImage;

        ImageInfo drawnImage;
        string textureString;

        float alpha;
        int aliveTime;
        static float laserThickness = 10;

        float x2Minusx1;
        float y2Minusy1;
        float laserLength, inverseLaserLength, squaredLaserLength;
        float laserAngle;

        //precompute a bunch of things that will be of use in update()
        float boundingLeft;
        float boundingRight;
        float boundingTop;
        float boundingBottom;

        Vector2 center;

        public BeamCannonBullet() : base()
        {
            effectiveAgainstArmorTypeFlags = 3;
        }

        public static void loadStaticData()
        {
            if (greenLaserImage == null)
            {
                greenLaserImage = Image.getImageInfo("greenLaser");
            }
            if (blueLaserImage == null)
            {
                // All three colour slots load the same image.
                blueLaserImage = Image.getImageInfo("greenLaser");
            }
            if (redLaserImage == null)
            {
                redLaserImage = Image.getImageInfo("greenLaser");
            }
        }

        public void init(Tower firedFrom, Enemy target, Enemy[] enemies, Vector2 start, Vector2 end, float length, float inverseLength, float angle, int damage, int turretLevel)
        {
            base.init(firedFrom, target, enemies, start, end, 
                      damage /*INT damage*/, 0 /*FLOAT splashRadius*/, 0 /*INT numChains*/, 
                      0 /*INT timeToReveal*/, 1f /*float slowPercentage*/, 0 /*INT timeToSlow*/);

            x2Minusx1 = end.X - start.X;
            y2Minusy1 = end.Y - start.Y;
            squaredLaserLength = length * length;
            laserLength = length;
            inverseLaserLength = inverseLength;

            center = new Vector2((start.X + end.X) * 0.5f, (start.Y + end.Y) * 0.5f);
            laserAngle = angle;

            drawnImage = greenLaserImage;

            alpha = 1f;
            aliveTime = 0;

            //precompute a bunch of things that will be of use in update()
            boundingLeft = start.X - laserLength;
            boundingRight = start.X + laserLength;
            boundingBottom = start.Y - laserLength;
            boundingTop = start.Y + laserLength;

        }

        

        public override void update(int miliseconds)
        {
            aliveTime += miliseconds;

            // Damage is applied once, after the first 50 ms; the attacked flag stops later frames
            // from hitting again.
            if (aliveTime >= 50)
            {
                if (!this.attacked)
                {
                    Vector2 turretPosition = turretFiredFrom.getTile().center;

                    Vector2 enemyLocation;

                    int enemyIndex = PlayingGame.enemiesStart;

                    // Enemies live in a ring buffer of 1024 slots; the mask wraps the index, e.g.
                    // 1023 + 1 becomes 0.
                    for (int i = 0; i < PlayingGame.numEnemies; enemyIndex = (enemyIndex + 1) & 1023, ++i)
                    {
                        Enemy t = enemies[enemyIndex];

                        enemyLocation = t.position;

                        if(!t.flying && t.health > 0
                            &&
                            (
                                (enemyLocation.X >= boundingLeft)
                                &&
                                (enemyLocation.X <= boundingRight)
                                &&
                                (enemyLocation.Y >= boundingBottom)
                                &&
                                (enemyLocation.Y <= boundingTop)
                            ) //basic bounding box test for all four edges
                            && (XnaUtility.squaredDistanceBetween(ref start, ref enemyLocation) <= squaredLaserLength) //accomplish this test conditionally so we only run the distance() calculation if the abs(x1-x0) && abs(y1-y0) are less than the laser's bounding box.  use precalcualted inverse distance
                            && (Math.Abs((x2Minusx1) * (this.start.Y - enemyLocation.Y) - (this.start.X - enemyLocation.X) * y2Minusy1) * inverseLaserLength <= t.halfSize + laserThickness) //check if the line formed by the beam and an enemy has a small enough determinant (this means it is close to the line segment formed by the laser)
                            && t.health > 0)

                        {
                            //check the angle of the line with that of the enemy too
                            float angle = XnaUtility.calcAngle(ref turretPosition, ref t.position);
                            
                            // Only enemies within 30 degrees of the tower's facing are hit; the
                            // second test covers facing angles that are a full turn lower than the
                            // enemy angle.
                            if (Math.Abs(turretFiredFrom.angle - angle) < (MathHelper.Pi / 6f) || Math.Abs(turretFiredFrom.angle + (MathHelper.TwoPi) - angle) < (MathHelper.Pi / 6f))
                            {
                                //subtract health
                                t.subtractHealth(this.damage);

                                if (t.health <= 0)
                                {
                                    this.turretFiredFrom.addKill();
                                }

                                //do a nice particle effect
                                ParticleEffectManager.doEffect(ParticleEffectType.BEAM_CANNON_EXPLOSION, t.position, 0, (float)Math.PI * 2f);
                            }
                        }
                    }
                    this.attacked = true;
                }

                // Alpha drops 0.065 per update, so from 1 the beam is dead after 16 updates.
                this.alpha -= 65 / 1000f;

                if (alpha <= 0)
                {
                    this.dead = true;
                }
            }
        }

        public override void draw()
        {
            Image.drawCentered(drawnImage, this.center, new Vector2(laserThickness, laserLength), this.laserAngle + MathHelper.PiOver2, Color.White * alpha);
        }
    }
}
