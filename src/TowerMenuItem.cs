using Microsoft.Xna.Framework;

namespace Spoids
{
    class TowerMenuItem : MenuItem
    {
        /// <summary>
        /// The tower stored within the item.
        /// </summary>
        private Tower towerForItem;

        /// <summary>
        /// The tower's name.
        /// </summary>
        private ImageInfo nameTexture;

        /// <summary>
        /// The texture size of the name.
        /// </summary>
        private Vector2 nameTextureSize;

        /// <summary>
        /// The names have offsets to help spacing.
        /// </summary>
        private float nameYOffset;

        private static ImageInfo towerStatsBarImage;

        private static ImageInfo dollarSignImage;

        private char[] moneyValue;

        /// <summary>
        /// Constructor.
        /// </summary>
        public TowerMenuItem()
            : base()
        {
            // The static images are fetched by the first item constructed, so the sprite sheets
            // must be loaded before then.
            if (towerStatsBarImage == null)
            {
                towerStatsBarImage = Image.getImageInfo("towerStatsBar");
            }  // end if null

            if (dollarSignImage == null)
            {
                dollarSignImage = Image.getImageInfo("dollarSign");
            }  // end if null

            // Buffer filled by getCharArray in init, sized for four characters.
            moneyValue = new char[4];
        }  // end constructor

        /// <summary>
        /// Along with base.
        /// </summary>
        /// <param name="t">The tower being stored.</param>
        public void init(Menu m, int index, Tower t)
        {
            base.init(m, index);

            towerForItem = t;
            nameTexture = MenuConstants.towerTextureInfo[t.GetType()].menuTexture;
            nameTextureSize = MenuConstants.towerTextureInfo[t.GetType()].menuTextureSize;
            nameYOffset = MenuConstants.towerTextureInfo[t.GetType()].menuTextureOffsetY;

            // The price text is built once here, so it only changes when init runs again.
            // Affordability is rechecked on every draw.
            StringConstants.getCharArray((uint)towerForItem.getBuyPrice(), ref moneyValue);
        }  // end init

        /// <summary>
        /// Draws the turret and the little overlay with data on it.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="c"></param>
        public override void draw(Vector2 pos, Color c)
        {
            // Fully transparent items skip all drawing, including the tower.
            if (c.A <= 0)
            {
                return;
            }  // end if zero alpha

            towerForItem.setCenter(pos);
            towerForItem.setTowerAlpha((float)c.A * (1.0f / 255));
            towerForItem.draw();

            //Texture fades in.  Stats
            if (pos.X >= Board.RIGHT_EDGE - 300f)
            {
                // Near the right edge, the stats panel shifts 290 to the left so it stays on
                // screen.
                pos.X = pos.X - 290f;
            }  // end if off the edge
            float alpha = (float)c.A * (1.0f / 255);

            // The panel is centred 145 to the right of pos, so at 230 wide it spans pos.X + 30 to
            // pos.X + 260.
            Image.drawCentered(towerStatsBarImage, pos + new Vector2(145f, 0), new Vector2(230f, 34f), 0, Microsoft.Xna.Framework.Color.White * alpha);

            Image.draw(nameTexture, new Vector2(pos.X + 35f,
                                    pos.Y + ((nameTextureSize.Y - nameYOffset) * 0.5f)), nameTextureSize, 0, Microsoft.Xna.Framework.Color.White * alpha);

            Color checkMoney = Color.White * alpha;
            // The price turns red while the player cannot afford the tower.
            if (Player.getMoney() < towerForItem.getBuyPrice())
            {
                checkMoney = Color.Red * alpha;
            }  // end unable to buy

            Image.draw(dollarSignImage, new Vector2(pos.X + 193,
                                    pos.Y + ((nameTextureSize.Y - nameYOffset) * 0.5f)), new Vector2(24, 26), 0, checkMoney);

            StringToSmallTexture.draw(moneyValue, 1, false, new Vector2(pos.X + 208, pos.Y + ((nameTextureSize.Y - nameYOffset) * 0.5f)), checkMoney);
        }  // end draw

        /// <summary>
        /// Returns the corresponding tower if required.
        /// Only used in MenuItemClick (quick check).
        /// </summary>
        /// <returns></returns>
        public Tower getCorrespondingTurret()
        {
            return towerForItem;
        }  // end getCorrespondingTurret
    }  // end class TowerMenuItem
}  // end namespace Spoids
