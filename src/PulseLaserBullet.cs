using Microsoft.Xna.Framework;
using System;

namespace Spoids
{
    class PulseLaserBullet : LineBullet
    {
        private const float LASER_THICKNESS = 5;
        private const float SHADOW_OFFSET = 5;
#if XBOX360
		private const float PI_OVER_2 = 1.53938043f;
#else
        private const float PI_OVER_2 = (float)Math.PI / 2;
#endif
        private static ImageInfo greenLaserImage;
        private static ImageInfo blueLaserImage;
        private static ImageInfo redLaserImage;

        private ImageInfo drawnImage;
        private float alpha;
        private int aliveTime;
        private bool targetingAirEnemy;
        private int turretLevel;
        private Vector2 center;

        private Bullet[] bullets;

        public PulseLaserBullet()
        {
            effectiveAgainstArmorTypeFlags = AttackingEffectiveArmor.NORMAL;
        }

        public static void loadStaticData()
        {
            if (greenLaserImage == null)
            {
                greenLaserImage = Image.getImageInfo("greenLaser");
            }
            if (blueLaserImage == null)
            {
                blueLaserImage = Image.getImageInfo("greenLaser");
            }
            if (redLaserImage == null)
            {
                redLaserImage = Image.getImageInfo("greenLaser");
            }
        }

        public void init(Tower firedFrom, Enemy target, Enemy[] enemies, Bullet[] b, Vector2 start, Vector2 end, int damage, int level)
        {
            init(firedFrom, target, enemies, start, end, damage, 0f, 0, 0, 1f, 0);
            turretLevel = level;
            drawnImage = turretLevel == 1 ? greenLaserImage : turretLevel == 2 ? redLaserImage : blueLaserImage;
            alpha = 1f;
            aliveTime = 0;
            targetingAirEnemy = target.flying;
            bullets = b;
            center = new Vector2((start.X + end.X) * 0.5f, (start.Y + end.Y) * 0.5f);
        }

        public override void update(int miliseconds)
        {
            aliveTime += miliseconds;

            end = target.position;
            start = new Vector2(turretFiredFrom.center.X + 13f * XnaUtility.cos(turretFiredFrom.angle),
                                 turretFiredFrom.center.Y + 13f * XnaUtility.sin(turretFiredFrom.angle));
            center.X = (start.X + end.X) * 0.5f;
            center.Y = (start.Y + end.Y) * 0.5f;

            if (aliveTime >= 25)
            {
                if (!attacked)
                {
                    attackEnemy();
                }
                else
                {
                    Color ecolor = (turretLevel == 1 ? new Color(0.65f, 1f, 0.65f) : turretLevel == 2 ? new Color(1f, 0.75f, 0.75f) : new Color(0.75f, 0.75f, 1f));
                    ExplosionBullet ebullet = (ExplosionBullet)ObjectPool.getObject(typeof(ExplosionBullet));
                    ebullet.init(ref end, 12f, 16f, 4f, ref ecolor);
                    lock (ThreadLocks.bulletsLock)
                    {
                        bullets[PlayingGame.numBullets++] = ebullet;
                    }
                }
                alpha -= 0.16f;

                if (alpha <= 0)
                {
                    dead = true;
                }
            }
        }

        public override void draw()
        {
            Image.drawCentered(drawnImage, center, new Vector2(LASER_THICKNESS,
                XnaUtility.distanceBetween(ref start, ref end)), XnaUtility.calcAngle(ref start, ref end) + PI_OVER_2, Color.White * alpha);
        }
    }
}
