/*
 * A menu item tied to one TurretPriority. It draws that priority's texture, indexed by the enum's
 * integer value, over a smaller black circle.
 */
using Microsoft.Xna.Framework;

namespace Spoids
{
    class TowerPriorityMenuItem : MenuItem
    {
        private TurretPriority priority;
        private static ImageInfo circleImage;
        private static Vector2 TEXTURE_SIZE = new Vector2(37.3f, 37.3f), SMALLER_TEXTURE_SIZE = new Vector2(26.642857f, 26.642857f);

        public TowerPriorityMenuItem()
        {
            circleImage = Image.getImageInfo("point");
        }

        public void init(Menu m, int index, TurretPriority tp)
        {
            base.init(m, index);
            priority = tp;
        }

        public TurretPriority getCorrespondingPriority()
        {
            return priority;
        }

        public override void draw(Vector2 pos, Color c)
        {
            // The circle's opacity is 0.85 times the color's alpha byte mapped to 0 to 1, so an
            // alpha of 128 gives about 0.43.
            Image.drawCentered(circleImage, pos, SMALLER_TEXTURE_SIZE, 0.0f, Color.Black * (0.85f * (c.A / 255f)));
            Image.drawCentered(MenuConstants.priotityTextures[(int)priority], pos, TEXTURE_SIZE, c);
        }
    }
}
