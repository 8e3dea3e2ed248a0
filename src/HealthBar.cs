/*
 * Tracks a unit's health and shields as fractions of their maximums and draws them as two overlaid
 * bars with an outline at a given point. update takes new values and a position on each call and
 * recomputes a fraction only when its value changes. draw uses the results. Nothing is drawn while
 * alpha is 0, which is the constructor's value, until setAlpha raises it. loadStaticData must run
 * before draw to fill the shared images.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Spoids
{
    class HealthBar
    {
        private Vector2 position;
        public int maxHealth;
        /// <summary>
        /// The inverses must be set by the owner. The constructor leaves them at 0, which makes
        /// every percentage that update computes 0.
        /// </summary>
        public float inverseMaxHealth;
        public int currentHealth;
        public int maxShields;
        public float inverseMaxShields;
        public int currentShields;

        public float healthPercentage;
        private float healthBarSize;
        /// <summary>
        /// Width of a full bar; each bar's width is this value times its fraction, so a fraction of
        /// 0.6 gives 12.
        /// </summary>
        private static float healthBarFullSize = 20;

        private float shieldsPercentage;
        private float shieldsBarSize;

        private float alpha;

        private static Vector2 outlineSize = new Vector2(22, 5);
        private static float offsetY = 14;

        private static Color healthyColor = Color.Lime * 0.8F;
        private static Color damagedColor = Color.Yellow * 0.8F;
        private static Color criticalColor = Color.Red * 0.8F;
        private static Color shieldsColor = Color.LightSkyBlue * 01.0F;
        private static Color outlineColor = Color.Black * 0.8F;

        private static ImageInfo healthBarImage = null;
        private static ImageInfo healthBarOutlineImage = null;

        public HealthBar(Vector2 p, int h, int s)
        {
            position = p;
            maxHealth = h;
            currentHealth = maxHealth;
            healthBarSize = healthBarFullSize;
            healthPercentage = 1;
            maxShields = s;
            currentShields = s;
            // A unit without shields starts with an empty shield bar rather than a full one.
            shieldsPercentage = s > 0 ? 1 : 0;
            shieldsBarSize = healthBarFullSize * shieldsPercentage;
            alpha = 0;
        }

        public static void loadStaticData()
        {
            if (healthBarImage == null)
            {
                healthBarImage = Image.getImageInfo("healthBar");
            }
            if (healthBarOutlineImage == null)
            {
                healthBarOutlineImage = Image.getImageInfo("healthBarOutline");
            }

            // This must run after the lookups because it reads the outline image's pixel size; 22
            // and 5 are divided by that size.
            outlineSize = new Vector2(22 / healthBarOutlineImage.pixelWidth, 5 / healthBarOutlineImage.pixelHeight);
        }

        public void update(int newHealth, int newShields, Vector2 p)
        {
            // A hidden bar keeps its last position; it follows p, shifted by offsetY, only while
            // alpha is above 0.
            if (alpha > 0)
            {
                position = new Vector2(p.X, p.Y + offsetY);
            }

            // Percentages are recomputed only on change; a new bar starts full.
            if (newHealth != currentHealth)
            {
                currentHealth = newHealth;
                // With maxHealth 200 and inverseMaxHealth 0.005, health 120 gives 0.6, which is a
                // 12-wide bar drawn in the damaged color.
                healthPercentage = currentHealth * inverseMaxHealth;
                healthBarSize = healthBarFullSize * healthPercentage;
            }

            if (newShields != currentShields)
            {
                currentShields = newShields;
                shieldsPercentage = currentShields * inverseMaxShields;
                shieldsBarSize = healthBarFullSize * shieldsPercentage;
            }
        }

        public void draw()
        {
            if (alpha <= 0)
            {
                return;
            }

            // Above 0.75 is healthy, above 0.25 is damaged, and 0.25 or less is critical; exactly
            // 0.75 counts as damaged.
            if (healthPercentage > 0.75F)
            {
                Image.drawCentered(healthBarImage, position, new Vector2(healthBarSize, 2.25F), 0, healthyColor * alpha);
            }
            else if (healthPercentage > 0.25F)
            {
                Image.drawCentered(healthBarImage, position, new Vector2(healthBarSize, 2.25F), 0, damagedColor * alpha);
            }
            else
            {
                Image.drawCentered(healthBarImage, position, new Vector2(healthBarSize, 2.25F), 0, criticalColor * alpha);
            }

            // Shields draw over the health bar at the same center and the outline is drawn last,
            // so this order decides what appears on top.
            if (shieldsPercentage > 0)
            {
                Image.drawCentered(healthBarImage, position, new Vector2(shieldsBarSize, 2.25F), 0, shieldsColor * alpha);
            }
            Image.drawCenteredPreSized(healthBarOutlineImage, position, outlineSize, false, 0, outlineColor * alpha);
        }

        public void setAlpha(float a)
        {
            alpha = a;
        }
    }
}
