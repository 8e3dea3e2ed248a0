/*
 * Draws one row of the tower upgrade/sell menu. The row type chosen at init decides whether it
 * shows the upgrade price, the recycle price or a cancel label, and setTowerToShowStatsOn supplies
 * the tower whose prices are shown. Nothing is drawn until a tower is set.
 */
namespace Spoids
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    internal class UpgradeSellMenuItem : MenuItem
    {
        private Tower towerForItem;
        private bool drawStatsOnLeftSide;
        private static char[] recycleString = "Recycle For:".ToCharArray();
        private static char[] cancelString = "Cancel".ToCharArray();
        private UpgradeSellMenuItemType itemType;
        private static ImageInfo towerStatsBarImage;
        private static ImageInfo dollarSignImage;

        public UpgradeSellMenuItem()
        {
            // The images are shared by every item and fetched on first construction only.
            if (towerStatsBarImage == null)
            {
                towerStatsBarImage = Image.getImageInfo("towerStatsBar");
            }

            if (dollarSignImage == null)
            {
                dollarSignImage = Image.getImageInfo("dollarSign");
            }
        }

        public void init(Menu m, int index, UpgradeSellMenuItemType type)
        {
            base.init(m, index);
            this.itemType = type;
            drawStatsOnLeftSide = false;
        }

        public UpgradeSellMenuItemType getType()
        {
            return itemType;
        }

        public void setTowerToShowStatsOn(Tower t)
        {
            towerForItem = t;
        }

        public override void update(int milliseconds)
        {
            base.update(milliseconds);
        }

        public override void draw(Vector2 pos, Color c)
        {
            if (towerForItem == null)
            {
                return;
            }
            // Near the right edge the row shifts 290 left, so the 230-wide bar centred 145 to the
            // right stays on screen.
            if (pos.X >= (Board.RIGHT_EDGE - 300))
            {
                pos.X -= 290;
            }
            Image.drawCentered(towerStatsBarImage, pos + new Vector2(145, 0f), new Vector2(230f, 34f), 0f, c);

            Color drawColor = c;
            if (itemType == UpgradeSellMenuItemType.UPGRADE)
            {
                // Only levels below 3 show an upgrade price; level 3 or higher shows the max-level
                // text.
                if (towerForItem.getLevel() < 3)
                {
                    Image.draw("upgradeLevelWord", new Vector2(pos.X + 30, pos.Y + 15), new Vector2(144f, 32.6f), c);

                    if (Player.getMoney() < towerForItem.getUpgradePrice())
                    {
                        // Red marks an upgrade the player can't afford, and it keeps the passed
                        // colour's alpha so menu fades still apply.
                        drawColor = Color.Red * (c.A / 255f);
                    }

                    Image.draw("dollarSign", new Vector2(pos.X + 188, pos.Y + 15f), new Vector2(24, 26), drawColor);
                    IntToTexture.draw((uint)towerForItem.getUpgradePrice(), new Vector2(pos.X + 203, pos.Y + 15), 1f, false, drawColor);
                }
                else
                {
                    Font.draw("Fonts/Font18", "Tower At Max Level - " + towerForItem.getLevel(), new Vector2(pos.X + 30f, pos.Y), c);
                }
            }
            else if (itemType == UpgradeSellMenuItemType.SELL)
            {
                StringToSmallTexture.draw(recycleString, false, new Vector2(pos.X + 35, pos.Y + 15), c);

                // drawColor is still the passed colour here, so the recycle price is never tinted
                // red.
                Image.draw(dollarSignImage, new Vector2(pos.X + 193, pos.Y + 15), new Vector2(24, 26), 0f, drawColor);

                IntToTexture.draw((uint)towerForItem.getSellPrice(), new Vector2(pos.X + 208, pos.Y + 15), 1f, false, drawColor);
            }
            else
            {
                StringToSmallTexture.draw(cancelString, false, new Vector2(pos.X + 35, pos.Y + 15), c);
            }
        }
    }
}
