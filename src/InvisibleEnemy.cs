/*
 * Defines an enemy that starts out invisible and draws a separately loaded center image under its
 * body image. loadStaticData must run before any draw, since draw uses the shared center image and
 * its scale. After construction, init sets the speed, health, reward and visibility flags. While
 * the enemy is visible, update tints it and then hands off to the base update.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class InvisibleEnemy : Enemy
    {
        static ImageInfo centerImage;
        static Vector2 drawSize;
        public InvisibleEnemy()
        {
            enemyImage = Image.getImageInfo("faderBody");
            size = 21;
            halfSize = size * 0.5f;
            color = Color.White;
            armorTypeFlags = 3;
        }
        public static void loadStaticData()
        {
            // The null check means the shared image and scale are set up only once, however often
            // this is called.
            if (centerImage == null)
            {
                centerImage = Image.getImageInfo("faderCenter");
                // The scale makes the image 21 units across at any texture size, e.g. a
                // 42-pixel-wide texture gives 21 / 42 = 0.5.
                drawSize = new Vector2(21f / centerImage.pixelWidth, 21f / centerImage.pixelHeight);
            }
        }
        public void init(int waveNumber, Path p)
        {
            init(0.75f, waveNumber, true, p);
            speed = 0.75f;
            health = 600;
            cashFromKill = 10;
            damageToPlayerHealth = 1;
            pointTowardsPath = false;
            rotationSpeed = -0.1f;
            flying = false;
            invisibleByDefault = true;
            invisible = true;
        }
        public override void update(int miliseconds)
        {
            if(!invisible)
            {
                // At 4250 or below the factor is clamped to 0 and the enemy stays white; at 5000
                // it is (5000 - 4250) / 750 = 1, giving the full green tint.
                color = Color.Lerp(Color.White, new Color(0.8f, 1f, 0.8f), Math.Max(0f, (timeLeftForVisibilityAffection - 4250) / 750f));
            }
            base.update(miliseconds);
        }
        public override void draw()
        {
            // When invisible, a fixed grey is scaled by both fade alphas; otherwise the tinted
            // color fades only with dieingAlpha.
            Color drawColor = invisible ? new Color(0.325f, 0.325f, 0.325f) * (invisibleFadeAlpha * dieingAlpha): color * dieingAlpha;
            // A quarter turn is subtracted from the angle so the image lines up with the enemy's
            // facing.
            Image.drawCenteredPreSized(centerImage, position, drawSize, false, angle - (MathHelper.Pi / 2), drawColor);
            base.draw();
        }
    }
}
