/*
 * Draws unsigned integers from per-digit images, with a glow image behind each digit and a
 * separate image set for the level-select screen. init must run first to fill the four ten-entry
 * image tables and the per-digit sizes. Each public drawing or measuring call splits the value
 * into digits with parseNumber, which writes the static number and theNumber fields, then uses
 * those digits and clears the list. Because that state is shared, calls must not overlap. Digits
 * are spaced by their width minus 9.3, so neighbours overlap.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace Spoids
{
    class IntToTexture
    {
        /// <summary>
        /// Face images for digits 0 to 9, indexed by digit; the Glow tables hold the images drawn
        /// behind them.
        /// </summary>
        private static ImageInfo[] numberTextures;
        private static ImageInfo[] numberGlowTextures;
        
        private static ImageInfo[] levelSelectNumberTextures;
        private static ImageInfo[] levelSelectNumberGlowTextures;

        /// <summary>
        /// Drawn size of each digit at scale 1, indexed by digit; the X values also set spacing and
        /// centering.
        /// </summary>
        private static Vector2[] numberTextureSizes;
        /// <summary>
        /// Digits of the value being handled, most significant first; parseNumber appends to this
        /// list, so every caller clears it afterwards.
        /// </summary>
        private static List<uint> theNumber;
        private static uint number;
        /// <summary>
        /// Running total width used only by drawCentered and reset to 0 after each draw.
        /// </summary>
        private static float fullNumberTectureSize;

        public static void init()
        {
            numberTextures = new ImageInfo[10];
            numberTextures[0] = Image.getImageInfo("zeroNumber");
            numberTextures[1] = Image.getImageInfo("oneNumber");
            numberTextures[2] = Image.getImageInfo("twoNumber");
            numberTextures[3] = Image.getImageInfo("threeNumber");
            numberTextures[4] = Image.getImageInfo("fourNumber");
            numberTextures[5] = Image.getImageInfo("fiveNumber");
            numberTextures[6] = Image.getImageInfo("sixNumber");
            numberTextures[7] = Image.getImageInfo("sevenNumber");
            numberTextures[8] = Image.getImageInfo("eightNumber");
            numberTextures[9] = Image.getImageInfo("nineNumber");

            levelSelectNumberTextures = new ImageInfo[10];
            levelSelectNumberTextures[0] = Image.getImageInfo("LevelSelect_zeroNumber");
            levelSelectNumberTextures[1] = Image.getImageInfo("LevelSelect_oneNumber");
            levelSelectNumberTextures[2] = Image.getImageInfo("LevelSelect_twoNumber");
            levelSelectNumberTextures[3] = Image.getImageInfo("LevelSelect_threeNumber");
            levelSelectNumberTextures[4] = Image.getImageInfo("LevelSelect_fourNumber");
            levelSelectNumberTextures[5] = Image.getImageInfo("LevelSelect_fiveNumber");
            levelSelectNumberTextures[6] = Image.getImageInfo("LevelSelect_sixNumber");
            levelSelectNumberTextures[7] = Image.getImageInfo("LevelSelect_sevenNumber");
            levelSelectNumberTextures[8] = Image.getImageInfo("LevelSelect_eightNumber");
            levelSelectNumberTextures[9] = Image.getImageInfo("LevelSelect_nineNumber");

            numberGlowTextures = new ImageInfo[10];
            numberGlowTextures[0] = Image.getImageInfo("zeroNumberGlow");
            numberGlowTextures[1] = Image.getImageInfo("oneNumberGlow");
            numberGlowTextures[2] = Image.getImageInfo("twoNumberGlow");
            numberGlowTextures[3] = Image.getImageInfo("threeNumberGlow");
            numberGlowTextures[4] = Image.getImageInfo("fourNumberGlow");
            numberGlowTextures[5] = Image.getImageInfo("fiveNumberGlow");
            numberGlowTextures[6] = Image.getImageInfo("sixNumberGlow");
            numberGlowTextures[7] = Image.getImageInfo("sevenNumberGlow");
            numberGlowTextures[8] = Image.getImageInfo("eightNumberGlow");
            numberGlowTextures[9] = Image.getImageInfo("nineNumberGlow");

            levelSelectNumberGlowTextures = new ImageInfo[10];
            levelSelectNumberGlowTextures[0] = Image.getImageInfo("LevelSelect_zeroNumberGlow");
            levelSelectNumberGlowTextures[1] = Image.getImageInfo("LevelSelect_oneNumberGlow");
            levelSelectNumberGlowTextures[2] = Image.getImageInfo("LevelSelect_twoNumberGlow");
            levelSelectNumberGlowTextures[3] = Image.getImageInfo("LevelSelect_threeNumberGlow");
            levelSelectNumberGlowTextures[4] = Image.getImageInfo("LevelSelect_fourNumberGlow");
            levelSelectNumberGlowTextures[5] = Image.getImageInfo("LevelSelect_fiveNumberGlow");
            levelSelectNumberGlowTextures[6] = Image.getImageInfo("LevelSelect_sixNumberGlow");
            levelSelectNumberGlowTextures[7] = Image.getImageInfo("LevelSelect_sevenNumberGlow");
            levelSelectNumberGlowTextures[8] = Image.getImageInfo("LevelSelect_eightNumberGlow");
            levelSelectNumberGlowTextures[9] = Image.getImageInfo("LevelSelect_nineNumberGlow");

            numberTextureSizes = new Vector2[10];
            numberTextureSizes[0] = new Vector2(22.0f, 26.0f);
            numberTextureSizes[1] = new Vector2(16.6f, 25.3f);
            numberTextureSizes[2] = new Vector2(22.6f, 26.0f);
            numberTextureSizes[3] = new Vector2(22.6f, 26.0f);
            numberTextureSizes[4] = new Vector2(22.0f, 25.3f);
            numberTextureSizes[5] = new Vector2(22.0f, 26.0f);
            numberTextureSizes[6] = new Vector2(22.0f, 26.0f);
            numberTextureSizes[7] = new Vector2(22.0f, 25.3f);
            numberTextureSizes[8] = new Vector2(22.0f, 26.0f);
            numberTextureSizes[9] = new Vector2(22.0f, 26.0f);

            theNumber = new List<uint>(10);
            number = 0;

            fullNumberTectureSize = 0;
        }

        public static void draw(uint num, Vector2 pos, float scale, bool levelSelect, Color c)
        {
            // parseNumber consumes this copy and leaves it at 0.
            number = num;
            parseNumber();
            noParseDraw(pos, scale, levelSelect, c);

            // Both shared fields are reset so the next call starts from zero.
            fullNumberTectureSize = 0;
            theNumber.Clear();
        }

        /// <summary>
        /// Width at scale 1, 9.3 less per digit than its drawn size.
        /// </summary>
        public static float getWidth(uint num)
        {
            // getWidth measures at scale 1 and adds no centering offset, unlike drawCentered.
            number = num;
            parseNumber();
            float w = 0f;
            for (int i = 0; i < theNumber.Count; ++i)
            {
                // For 10 this adds (16.6 - 9.3) + (22.0 - 9.3), giving 20.0.
                w += numberTextureSizes[theNumber[i]].X - 9.3f;
            }

            theNumber.Clear();
            return w;
        }

        public static void drawCentered(uint num, Vector2 pos, float scale, bool levelSelect, Color c)
        {
            number = num;
            parseNumber();
            int i;
            for (i = 0; i < theNumber.Count; ++i)
            {
                // Summed at scale 1; the offset below is scaled like the drawn digits.
                fullNumberTectureSize += numberTextureSizes[theNumber[i]].X - 9.3f;
            }

            float offsetBasedOnDigits = 0f;
            // With the sizes set in init, both branches give 5, since (22.0 - 12.0) * 0.5 is 5.
            if ((theNumber.Count & 1) != 0)
            {
                offsetBasedOnDigits = 5f;
            }
            else
            {
                offsetBasedOnDigits = (numberTextureSizes[0].X - 12.0f) * 0.5f;
            }
            // The left edge moves back by half the total width plus that offset, both scaled; for
            // 10 at scale 2 that is (10 + 5) * 2 = 30 units. The 13-unit vertical shift is the
            // same at every scale.
            Vector2 cPos = new Vector2(pos.X - (fullNumberTectureSize * 0.5f + offsetBasedOnDigits) * scale, pos.Y + 13.0f);
            noParseDraw(cPos, scale, levelSelect, c);

            fullNumberTectureSize = 0;
            theNumber.Clear();
        }

        /// <summary>
        /// Draws one digit's face on its own and returns the scaled advance to the next digit, so a
        /// caller can lay out digits itself. digit must be 0 to 9 or the table lookup throws.
        /// </summary>
        public static float drawDigitInnerTexture(uint digit, Vector2 pos, float scale, bool levelSelect, Color c)
        {
            if (levelSelect)
            {
                Image.draw(levelSelectNumberTextures[digit],
                            new Vector2(pos.X, pos.Y),
                            numberTextureSizes[digit] * scale,
                            0.0f, c);
            }
            else
            {
                Image.draw(numberTextures[digit],
                            new Vector2(pos.X, pos.Y),
                            numberTextureSizes[digit] * scale,
                            0.0f, c);
            }
            return (numberTextureSizes[digit].X - 9.3f) * scale;
        }

        /// <summary>
        /// Glow counterpart of drawDigitInnerTexture with the same advance; drawing every glow
        /// before any face matches the order used by noParseDraw.
        /// </summary>
        public static float drawDigitOutterTexture(uint digit, Vector2 pos, float scale, bool levelSelect, Color c)
        {
            if (levelSelect)
            {
                Image.draw(levelSelectNumberGlowTextures[digit],
                            new Vector2(pos.X, pos.Y),
                            numberTextureSizes[digit] * scale,
                            0.0f, c);
            }
            else
            {
                Image.draw(numberGlowTextures[digit],
                            new Vector2(pos.X, pos.Y),
                            numberTextureSizes[digit] * scale,
                            0.0f, c);
            }
            return (numberTextureSizes[digit].X - 9.3f) * scale;
        }

        /// <summary>
        /// Makes two passes over the same positions: every glow image first, then every digit face,
        /// so no face is covered by a neighbour's glow where their images overlap.
        /// </summary>
        private static void noParseDraw(Vector2 pos, float scale, bool levelSelect, Color c)
        {
            float offsetX = 0f;
            for (int i = 0; i < theNumber.Count; ++i)
			{
                uint n = theNumber[i];
                if (levelSelect)
                {
                    Image.draw(levelSelectNumberGlowTextures[n],
                               new Vector2(pos.X + offsetX, pos.Y),
                               numberTextureSizes[n] * scale,
                               0.0f, c);
                }
                else
                {
                    Image.draw(numberGlowTextures[n],
                               new Vector2(pos.X + offsetX, pos.Y),
                               numberTextureSizes[n] * scale,
                               0.0f, c);
                }
                // The advance is the scaled width minus 9.3 scaled units, which makes consecutive
                // digits overlap.
                offsetX += (numberTextureSizes[n].X - 9.3f) * scale;
            }

            offsetX = 0f;
            for (int i = 0; i < theNumber.Count; ++i)
			{
                uint n = theNumber[i];
                if (levelSelect)
                {
                    Image.draw(levelSelectNumberTextures[n],
                               new Vector2(pos.X + offsetX, pos.Y),
                               numberTextureSizes[n] * scale,
                               0.0f, c);
                }
                else
                {
                    Image.draw(numberTextures[n],
                               new Vector2(pos.X + offsetX, pos.Y),
                               numberTextureSizes[n] * scale,
                               0.0f, c);
                }
				offsetX += (numberTextureSizes[n].X - 9.3f) * scale;
			}
        }

        /// <summary>
        /// Splits number into decimal digits from the 1000000000 place down, which covers every
        /// uint. Leading zeros are skipped until the first nonzero digit; after that, each smaller
        /// place adds a digit, 0 included. For 305, the places 100, 10 and 1 add 3, 0 and 5. A
        /// value of 0 never passes the test, so the final check adds a single 0.
        /// </summary>
        private static void parseNumber()
        {
            bool divisiable = false;
            for (uint divisor = 1000000000; divisor > 0; divisor /= 10)
            {
                if (number >= divisor)
                {
                    // The quotient is a single digit, because every higher place has already been
                    // removed from number.
                    theNumber.Add(number / divisor);
                    number = number % divisor;
                    divisiable = true;
                }
                else
                {
                    if (divisiable)
                    {
                        theNumber.Add(0);
                    }
                }
            }
            if (!divisiable)
            {
                theNumber.Add(0);
            }
        }
    }
}
