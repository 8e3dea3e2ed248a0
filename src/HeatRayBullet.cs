using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// One frame's slice of the heat ray's beam: it follows its target, hits it once on its first
    /// update and fades out within a few frames, tinted from yellow to red by the tower's heat.
    /// </summary>
    class HeatRayBullet : LineBullet
    {
        private const float LASER_THICKNESS = 4;
        private static ImageInfo laserImage;

        private float alpha;
        private Color color;
        private Vector2 center;

        public HeatRayBullet()
        {
            effectiveAgainstArmorTypeFlags = AttackingEffectiveArmor.NORMAL;
        }

        public static void loadStaticData()
        {
            if (laserImage == null)
            {
                laserImage = Image.getImageInfo("greenLaser");
            }
        }

        /// <summary>
        /// heat runs from about -0.25 (cold) to 1.25 (hot); it is clamped to 0..1 for the tint.
        /// The slice spawns no further bullets, so the shared array b is not kept, and the tint
        /// comes from heat alone, so level is not used.
        /// </summary>
        public void init(Tower firedFrom, Enemy target, Enemy[] enemies, Bullet[] b, Vector2 start, Vector2 end, int damage, int level, float heat)
        {
            init(firedFrom, target, enemies, start, end, damage, 0f, 0, 0, 0f, 0);
            color = Color.Lerp(Color.Yellow, Color.Red, MathHelper.Clamp(heat, 0f, 1f));
            alpha = 1f;
            center = new Vector2((start.X + end.X) * 0.5f, (start.Y + end.Y) * 0.5f);
        }

        public override void update(int miliseconds)
        {
            end = target.position;
            start = new Vector2(turretFiredFrom.center.X + 13f * XnaUtility.cos(turretFiredFrom.angle),
                                 turretFiredFrom.center.Y + 13f * XnaUtility.sin(turretFiredFrom.angle));
            center.X = (start.X + end.X) * 0.5f;
            center.Y = (start.Y + end.Y) * 0.5f;

            if (!attacked)
            {
                attackEnemy();
                ParticleEffectManager.doEffect(ParticleEffectType.HEAT_RAY_BULLET_EXPLOSION, end, 0f, MathHelper.TwoPi);
            }

            // The tower adds a new slice every update, so each one is gone after three updates.
            alpha -= 0.34f;
            if (alpha <= 0)
            {
                dead = true;
            }
        }

        public override void draw()
        {
            Image.drawCentered(laserImage, center, new Vector2(LASER_THICKNESS,
                XnaUtility.distanceBetween(ref start, ref end)), XnaUtility.calcAngle(ref start, ref end) + XnaUtility.PiOver2, color * alpha);
        }
    }
}
