using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    /// <summary>
    /// Menu row showing a tower's damage, range and speed as 0 to 100 values inside spinning
    /// circles.
    /// </summary>
    class TowerStatsMenuItem : MenuItem
    {
        private const float MAX_TURRET_DAMAGE = 620f;
        /// <summary>
        /// Damage of 620 maps to 100; range of 240 maps to 100.
        /// </summary>
        private const float INVERSE_MAX_TURRET_DAMAGE = 1 / MAX_TURRET_DAMAGE;

        private const float MAX_TURRET_RANGE = 240f;
        private const float INVERSE_MAX_TURRET_RANGE = 1 / MAX_TURRET_RANGE;

        /// <summary>
        /// Shot delay is compared against 2.5 after it is multiplied below.
        /// </summary>
        private const float MAX_TURRET_DELAY = 2.5f;
        private const float INVERSE_MAX_TURRET_DELAY = 1 / MAX_TURRET_DELAY;

        Tower towerForItem;

        //Textue image designed to show the name of the tower
        ImageInfo nameTexture;
        Vector2 nameTextureSize;
        float nameYOffset;

        //Angles used to control the circling images
        float[] circleAngles;

        //Values that will be ticked up
        int damageValue;
        int rangeValue;
        int speedValue;

        //The text that will be drawn in the middle of each circle
        char[] damageText;
        char[] rangeText;
        char[] speedText;

        static ImageInfo uiStatsCircleImage;
        static ImageInfo blankImage;

        static ImageInfo damageWordImage;
        static ImageInfo rangeWordImage;
        static ImageInfo speedWordImage;

        /// <summary>
        /// Loads static data common among all stat menu items.
        /// </summary>
        public TowerStatsMenuItem()
        {
            
            
            circleAngles = new float[3];
            
            if (uiStatsCircleImage == null)
            {
                uiStatsCircleImage = Image.getImageInfo("uiStatsCircle");
            }
            if (blankImage == null)
            {
               blankImage = Image.getImageInfo("blank");
            }
            if (damageWordImage == null)
            {
                damageWordImage = Image.getImageInfo("damageWord");
            }
            if (rangeWordImage == null)
            {
                rangeWordImage = Image.getImageInfo("rangeWord");
            }
            if (speedWordImage == null)
            {
                speedWordImage = Image.getImageInfo("speedWord");
            }

            //For drawing the number in the middle of the stats circles
            damageText = new char[4];//4 is max number of digits (ie 1000)
            rangeText = new char[4];
            speedText = new char[4];
        }

        #region Virtual Methods
        /// <summary>
        /// Initalizes agnostic menu data and the corresponding turret it refers to.
        /// This way, we can convert e.g. the machine gunner's effective damage into a statbar out of 100.
        /// </summary>
        /// <param name="index">the number this menu item is in a vertical menu</param>
        /// <param name="t">the machine gun inidicating that this item refers to machine gunner data</param>
        public void init(Menu m, int index, Tower t)
        {
            base.init(m, index);

            circleAngles[0] = 0;
            circleAngles[1] = 0;
            circleAngles[2] = 0;
            
            towerForItem = t;
            
            //Some towers store damage differently - average their damage for stats
            int averageDamageMultiplier = 1;
            // The tower type sets a multiplier, e.g. Burst Launcher's 31 per shot counts as 93.
            if (t.GetType() == typeof(BurstLauncher) || t.GetType() == typeof(HomingMissileTower))
            {
                averageDamageMultiplier = 3;
            }
            if (t.GetType() == typeof(VoltBolter))
            {
                averageDamageMultiplier = 6;
            }
            if (t.GetType() == typeof(HeatRay))
            {
                averageDamageMultiplier = 10;
            }

            //Some towers store delay differently - average their delay for stats
            float delayMultiplier = 4;
            if (t.GetType() == typeof(EMPGenerator) || t.GetType() == typeof(BeamCannon))
            {
                delayMultiplier = 1;
            }

            //convert whichever damage stat is relevant for the turret to the damage value (a clever linear system shifting ranges of damage on the N-scale to a range between 1 - 100)
            //For some towers such as burst launcher and voltbolter, we multiply their damage because their damage is expressed in terms of one shot.
            //And the delay of every tower but the beam cannon and emp generator is multiplied by 4 to add more variation for the player.
            damageValue = (int)Math.Ceiling(((float)towerForItem.getDamage() * averageDamageMultiplier) * INVERSE_MAX_TURRET_DAMAGE * 100.0f);
            // Pulse Laser range 115 gives ceil(115 / 240 * 100) = 48.
            rangeValue = (int)Math.Ceiling(towerForItem.getRange() * INVERSE_MAX_TURRET_RANGE * 100.0f);
            // Speed is 1 minus the scaled delay as a fraction of 2.5, so a longer delay gives a
            // lower value.
            speedValue = (int)Math.Ceiling((1 - towerForItem.getShotDelay() * delayMultiplier * INVERSE_MAX_TURRET_DELAY) * 100.0f);

            //Load the textures for the drawn items
            nameTexture = MenuConstants.towerTextureInfo[t.GetType()].menuTexture;
            nameTextureSize = MenuConstants.towerTextureInfo[t.GetType()].menuTextureSize;
            nameYOffset = MenuConstants.towerTextureInfo[t.GetType()].menuTextureOffsetY;
            
            //Set up each of the arrays that contains the number in the middle of the statbars
            StringConstants.getCharArray((uint)damageValue, ref damageText);
            StringConstants.getCharArray((uint)rangeValue, ref rangeText);
            StringConstants.getCharArray((uint)speedValue, ref speedText);
        }

        public override void update(int milliseconds)
        {
            base.update(milliseconds);

            //Move the angles around the circle
            circleAngles[0] += 0.045f + 0.025f * damageValue * 0.01f;
            circleAngles[1] += 0.045f + 0.025f * rangeValue * 0.01f;
            circleAngles[2] += 0.045f + 0.025f * speedValue * 0.01f;

            //Make sure the angles aren't above a circle - because that looks silly
            for (int i = 0; i < 3; i++)
            {
                while (circleAngles[i] > XnaUtility.TWO_PI)
                {
                    circleAngles[i] -= XnaUtility.TWO_PI;
                }
            }

        }

        /// <summary>
        /// Draws the statbar for a given turret.
        /// </summary>
        /// <param name="value">The number to be displayed (ie 2, 54, 87)</param>
        /// <param name="text">The characters already converted for speed</param>
        /// <param name="pos">Position ot draw on the screen, centered</param>
        /// <param name="angle">Rotation to draw the image at (for the circling green circle)</param>
        /// <param name="c">Color of everything</param>
        private void drawStats(int value, ref char[] text, Vector2 pos, float angle, Color c)
        {
            //Draw the statbar item
            Image.drawCentered(uiStatsCircleImage,
                                pos,
                                new Vector2(65, 65),
                                angle,
                                c);

            //Draw the number in the middle
            StringToLargeTexture.drawCentered(text,
                                              .61f,  //THIS IS SMALL ON PURPOSE
                                              pos + new Vector2(0, 12),
                                              false,
                                              c);
            
            //Draw the little lines
            float lineWidth = 3.25f;
            float lineGap = .75f;
            // Four squares light up at thresholds of above 0, 25, 50 and 75, drawn above and below
            // the number.
            for (int i = 0; i < 4; i++)
            {
                Image.drawCentered(blankImage,
                                    pos + new Vector2(-1.5f * lineWidth - 1.5f * lineGap + (i * (lineWidth + lineGap)), 15),
                                    new Vector2(lineWidth, lineWidth),
                                    0,
                                    ((value > i * 25) ? Color.White : new Color(.04f, .2f, .353f)) * (c.A * 0.003921568f));

                Image.drawCentered(blankImage,
                                    pos + new Vector2(-1.5f * lineWidth - 1.5f * lineGap + (i * (lineWidth + lineGap)), -15),
                                    new Vector2(lineWidth, lineWidth),
                                    0,
                                    ((value > i * 25) ? Color.White : new Color(.04f, .2f, .353f)) * (c.A * 0.003921568f));
            }
        }
        public override void draw(Vector2 pos, Color c)
        {
            // A fully transparent item draws nothing.
            if (c.A <= 0)
            {
                return;
            }
            //Determine what the color the draw will be - saves computation of constantly reapplying alpha
            Vector2 tempPos = pos;
            float alpha = c.A * 0.003921569f;
            tempPos.Y -= 0;
            Color colorToUse = Color.White * alpha;

            TowerTextureInfo textureInfo = MenuConstants.towerTextureInfo[towerForItem.GetType()];


            //Draw the name of the tower
            StringToLargeTexture.drawCentered(textureInfo.titleCharArray,
                                              .9f,
                                              new Vector2(tempPos.X + 107, tempPos.Y + 28),
                                              false,
                                              colorToUse);
            tempPos.Y -= 16;

            //Draw the description for the tower
            Image.drawCentered(textureInfo.descriptionTexture,
                                new Vector2(tempPos.X + 107, tempPos.Y - textureInfo.descriptionTextureSize.Y * .5f),
                                textureInfo.descriptionTextureSize,
                                0,
                                colorToUse);

            tempPos.Y -= 108;


            //Draw the damage level
            tempPos.X += 12;
            Image.drawCentered(damageWordImage,
                               tempPos,
                               new Vector2(90f, 32),
                               0,
                               colorToUse);

            drawStats(damageValue,
                      ref damageText,
                      tempPos - new Vector2(0, 47),
                      circleAngles[0],
                      colorToUse);

            tempPos.X += 100;
            Image.drawCentered(rangeWordImage,
                               tempPos,
                               new Vector2(72, 32),
                               0,
                               colorToUse);
            drawStats(rangeValue,
                      ref rangeText,
                      tempPos - new Vector2(0, 47),
                      circleAngles[1],
                      colorToUse);

            tempPos.X += 96;
            Image.drawCentered(speedWordImage,
                               tempPos,
                               new Vector2(72.6f, 32),
                               0,
                               colorToUse);
            drawStats(speedValue,
                      ref speedText,
                      tempPos - new Vector2(0, 47),
                      circleAngles[2],
                      colorToUse);


            tempPos.Y -= 35;

            tempPos.Y -= 50;
        }
        #endregion

        #region Accessor Methods
        public Tower getCorrespondingTurret()
        {
            return towerForItem;
        }
        #endregion
    }
}
