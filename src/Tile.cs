/*
 * Represents one board square: its position and centre, its status, any tower on it, and effect
 * values that board effects add to it. Static fields hold a colour cycle shared by all tiles.
 * setLevel picks a palette, updateTileColor advances it, and setTileAlpha or setColorTheme rebuild
 * the cached colour for tiles with no effect. draw renders usable, non-path tiles and tints them
 * red and brighter by their effect values.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Spoids
{
    class Tile
    {
        public Tower turretOnTile;
        public TileState state;
        public Vector2 position;
        public Vector2 center;
        /// <summary>
        /// One palette per level; each row lists two or three colours that updateTileColor blends
        /// through in a loop.
        /// </summary>
        private static Color[][] cycleColors = new Color[][] {
            new Color[] { Color.Lerp(Color.DodgerBlue, Color.Black, .25f), Color.Lerp(new Color(.1f, .15f, 1f), Color.Black, .25f),},
            new Color[] { Color.Lerp(Color.IndianRed, Color.Black, .25f), Color.Lerp(Color.GreenYellow, Color.Black, .55f),},
            new Color[] {  Color.Lerp(Color.ForestGreen, Color.Black, .275f), Color.Lerp(Color.Green, Color.Black, .15f)},
            new Color[] { Color.Lerp(Color.MediumPurple, Color.Black, .1f), Color.Lerp(Color.RoyalBlue, Color.Black, .05f), new Color(.4f, .25f, .5f)},
            new Color[] { new Color(.65f, .65f, 0f), Color.DarkOrange},
            new Color[] { Color.Lerp(Color.SkyBlue, Color.Black, .15f),  new Color(.4f,.4f,.45f)},
            new Color[] { Color.DarkOrange, new Color(.5f, .2f, .05f)},
            new Color[] { Color.DarkSlateGray, new Color(.2f, .2f, .25f)}
        };
        private static int cycleColorIndex = 0;
        private static int nextColorIndex = 1;
        private static float cycleColorTransitionAmount = 0.0f;
        private static Color cycleColor = cycleColors[0][0];
        private static int levelColor = 0;
        public static Color nonPathColor = Color.LimeGreen;
        private static Color freeTileValues = Color.Lerp(nonPathColor, Color.Black, 0.15f);
        private static Color freeTileColor = new Color((float)freeTileValues.R, (float)freeTileValues.G, (float)freeTileValues.B, 0.6f);
        private static Color pathTileColor = Color.Black * 0.00001f;

        public float lengthWidth;
        public float halfLengthWidth;
        private static float baseAlpha = .50f;
        public float effectAlpha;
        public float effectRed;
        public float effectColorPercent;

        

        private static ImageInfo outlinedTileImage;
        private static ImageInfo pathTileImage;

        /// <summary>
        /// Cached colour for tiles with no effect; setTileAlpha and setColorTheme rebuild it, but
        /// updateTileColor does not.
        /// </summary>
        private static Color nonPathNoEffectColor = nonPathColor * baseAlpha;

        public float alphaPercentage = 1.0f;

        private static float tileAlpha = 1.0f;

        private Vector2 tileDimensions;

        public Tile(Vector2 pos, float lw, int c, int r)
        {
            position = pos;
            lengthWidth = lw;
            halfLengthWidth = lw / 2.0f;
            alphaPercentage = 1.0f;
            // The centre lies half a side right of position and half a side lower in Y; for
            // example, position (100, 200) with side 40 gives (120, 180).
            center = new Vector2(position.X + lengthWidth / 2, position.Y - lengthWidth / 2);
            state = new TileState(c, r, TileState.TileStatus.FREE);
            turretOnTile = null;

            // The first tile built loads both static images; setProperties relies on this, since
            // it reads outlinedTileImage without loading it.
            if (outlinedTileImage == null)
            {
                outlinedTileImage = Image.getImageInfo("tile");
            }

            if (pathTileImage == null)
            {
                pathTileImage = Image.getImageInfo("blank");
            }

            // Scale that sizes the tile image to lw on each axis.
            tileDimensions = new Vector2(lw / outlinedTileImage.pixelWidth, lw / outlinedTileImage.pixelHeight);
        }

        public void setProperties(Vector2 pos, float lw, int c, int r)
        {
            position = pos;
            lengthWidth = lw;
            halfLengthWidth = lw / 2.0f;
            alphaPercentage = 1.0f;
            center = new Vector2(position.X + lengthWidth / 2, position.Y - lengthWidth / 2);
            tileDimensions = new Vector2(lw, lw);
            alphaPercentage = 1.0f;
            // Unlike the constructor, this also clears the effect values, so a re-placed tile
            // starts with no effect.
            effectAlpha = 0.0f;
            effectRed = 0.0f;
            effectColorPercent = 0.0f;
            tileDimensions = new Vector2(lw / outlinedTileImage.pixelWidth, lw / outlinedTileImage.pixelHeight);
            
        }


        public Vector2 Center()
        {
            return center;
        }

        public void statusChanged()
        {

        }

        public static void setTileAlpha(float a)
        {
            tileAlpha = a;

            nonPathNoEffectColor = cycleColor * (baseAlpha * tileAlpha);
        }

        public static void setLevel(int levelNum)
        {
            // Clamps the level into the palette range; with eight palettes, 12 becomes 7 and -3
            // becomes 0. The cycle then restarts at the first two colours.
            levelColor = Math.Min(cycleColors.Length - 1, Math.Max(0, levelNum));

            cycleColorIndex = 0;
            nextColorIndex = 1;
            cycleColorTransitionAmount = 0f;
        }

        public static void updateTileColor()
        {
            // Each call moves the blend 0.001 toward the next colour, so one transition takes
            // about 1000 calls; Math.Min stops at exactly 1.0, so the equality test below fires.
            cycleColorTransitionAmount = Math.Min(cycleColorTransitionAmount + 0.001f, 1.0f);

            

            if (cycleColorTransitionAmount == 1.0f)
            {
                cycleColorTransitionAmount = 0.0f;
                cycleColorIndex = nextColorIndex;
                nextColorIndex = cycleColorIndex + 1;
                // Wraps to the first colour, so a three-colour palette runs 0, 1, 2, 0.
                if (nextColorIndex >= cycleColors[levelColor].Length)
                {
                    nextColorIndex = 0;
                }
            }

            cycleColor = Color.Lerp(cycleColors[levelColor][cycleColorIndex], cycleColors[levelColor][nextColorIndex], cycleColorTransitionAmount);

            nonPathColor = cycleColor;
        }

        public void resetEffectColor()
        {
            effectRed = 0.0f;
            effectColorPercent = 0.0f;
        }

        public void resetEffectAlpha()
        {
            effectAlpha = 0.0f;
        }

        public float getAlphaPercentage()
        {
            return alphaPercentage;
        }

        public void setAlphaPercentage(float a)
        {
            alphaPercentage = a;
        }

        public void addEffectAlpha(float a)
        {
            effectAlpha += a;
        }

        public float getEffectAlpha()
        {
            return effectAlpha;
        }

        public void setEffectColor(Color c)
        {
            // Keeps the strongest red set so far, so overlapping effects never weaken each other;
            // only the red channel is stored.
            effectRed = Math.Max(effectRed, (float)c.R / 255.0f);
        }

        public void setEffectColor(float r, float g, float b)
        {
            // Green and blue are accepted but not stored.
            effectRed = Math.Max(effectRed, r);
        }

        public void addEffectColorChangePercent(float p)
        {
            effectColorPercent += p;
        }

        public void setColorTheme(LevelTheme theme)
        {
            nonPathColor = theme.Equals(LevelTheme.NORMAL) ? Color.DodgerBlue : theme.Equals(LevelTheme.GREEN) ? Color.LimeGreen : theme.Equals(LevelTheme.DESERT) ? Color.Maroon : theme.Equals(LevelTheme.FIRE) ? Color.DarkViolet : Color.CornflowerBlue;
            nonPathColor = new Color(0, 108, 218) * 1.0f;
            nonPathColor = Color.DodgerBlue;

            nonPathNoEffectColor = nonPathColor * (baseAlpha * tileAlpha);

            freeTileColor = new Color((int)freeTileValues.R, (int)freeTileValues.G, (int)freeTileValues.B) * 0.6f;

            pathTileColor = new Color(.05f, .05f, .10f) * (0.0f / 1.0f);
        }

      

        public void draw()
        {
            // Path tiles are never drawn, and both branches below skip unusable tiles.
            if (state.status != TileState.TileStatus.PATH)
            {
                bool hasRedEffect = effectRed != 0f;
                bool hasAlpha = effectAlpha != 0f;
                if (!hasRedEffect && !hasAlpha)
                {
                     if (state.status != TileState.TileStatus.UNUSABLE) 
                        Image.drawCenteredPreSized(outlinedTileImage, center, tileDimensions, true, .0f, nonPathNoEffectColor);
                }
                else
                {
                    Color temp = nonPathColor;
                    if (effectRed != 0f)
                    {
                        // Blends from the current cycle colour toward pure red by
                        // effectColorPercent.
                        temp = Color.Lerp(nonPathColor, new Color(effectRed, 0, 0), effectColorPercent);
                    }
                    // Alpha is the base 0.5 plus the effect alpha, scaled by the shared tile
                    // alpha; effectAlpha 0.3 at tileAlpha 1 gives 0.8.
                    if (state.status != TileState.TileStatus.UNUSABLE)
                        Image.drawCenteredPreSized(outlinedTileImage, center, tileDimensions, true, 0f, temp * ((baseAlpha + effectAlpha) * tileAlpha));
                }


                
            }
        }

    }
  
}
