/*
 * Draws text from per-character images, each with an outer glow image and an inner image, plus a
 * separate set for the level-select screen. init loads the tables for codes '!' to 'z'. The draw
 * methods split the characters into lines at '\n' and pass each line to drawStringLine, which
 * draws all outer glows and then all inner images along one row. drawCentered centers each line on
 * its own by first measuring it with getPositionForCenteredDraw. Each new line sits lower by 45
 * units times the scale.
 */
using Microsoft.Xna.Framework;
using System;

namespace Spoids
{
    class StringToLargeTexture
    {
        private static ImageInfo[] outterGlowTextures;
        private static ImageInfo[] innerGlowTextures;

        private static ImageInfo[] levelSelectOutterGlowTextures;
        private static ImageInfo[] levelSelectInnerGlowTextures;

        private static Vector2[] textureSizes;

        /// <summary>
        /// The codes of '!' and 'z'; character c uses table index c - startCharacterAsciiValue,
        /// which gives 90 slots.
        /// </summary>
        private static int startCharacterAsciiValue;
        private static int endCharacterAsciiValue;

        /// <summary>
        /// Width of the line most recently measured by getPositionForCenteredDraw.
        /// </summary>
        private static float longestWidth;

        public static void init()
        {
            startCharacterAsciiValue = Convert.ToInt32('!');
            endCharacterAsciiValue = Convert.ToInt32('z');
            innerGlowTextures = new ImageInfo[(endCharacterAsciiValue - startCharacterAsciiValue) + 1];
            outterGlowTextures = new ImageInfo[(endCharacterAsciiValue - startCharacterAsciiValue) + 1];

            levelSelectInnerGlowTextures = new ImageInfo[(endCharacterAsciiValue - startCharacterAsciiValue) + 1];
            levelSelectOutterGlowTextures = new ImageInfo[(endCharacterAsciiValue - startCharacterAsciiValue) + 1];

            textureSizes = new Vector2[(endCharacterAsciiValue - startCharacterAsciiValue) + 1];
            int ascii = startCharacterAsciiValue;
            for (int i = 0; i < (endCharacterAsciiValue - startCharacterAsciiValue) + 1; ++i)
            {
                // The inner image's existence decides the whole slot; the other three images are
                // then loaded without a check.
                if (Image.imageInfoExists("largeAscii" + ascii + "_InnerGlow"))
                {
                    innerGlowTextures[ascii - startCharacterAsciiValue] = Image.getImageInfo("largeAscii" + ascii + "_InnerGlow");
                    outterGlowTextures[ascii - startCharacterAsciiValue] = Image.getImageInfo("largeAscii" + ascii + "_OutterGlow");
                    levelSelectInnerGlowTextures[ascii - startCharacterAsciiValue] = Image.getImageInfo("LevelSelect_largeAscii" + ascii + "_InnerGlow");
                    levelSelectOutterGlowTextures[ascii - startCharacterAsciiValue] = Image.getImageInfo("LevelSelect_largeAscii" + ascii + "_OutterGlow");
                    Vector2 outterSize = Image.getImageInfo("largeAscii" + ascii + "_OutterGlow").textureSize;
                    // Drawn size is the outer texture size divided by 1.65; a 66 x 33 texture
                    // gives 40 x 20.
                    textureSizes[ascii - startCharacterAsciiValue] = new Vector2(outterSize.X / 1.1f / 1.5f, outterSize.Y / 1.1f / 1.5f);
                }
                else
                {
                    // Missing characters get placeholder inner entries with a null texture, while
                    // their outer entries stay null and their size stays zero.
                    innerGlowTextures[ascii - startCharacterAsciiValue] =
                        new ImageInfo(null, Vector2.Zero, Vector2.Zero, Vector2.Zero);
                    levelSelectInnerGlowTextures[ascii - startCharacterAsciiValue] =
                        new ImageInfo(null, Vector2.Zero, Vector2.Zero, Vector2.Zero);
                }
                ascii++;
            }
        }

        /// <summary>
        /// Lays every loaded character out in one row from x 100 at y 400, glows first and then
        /// inner images, spacing by width minus 8. Both checks are needed because missing slots are
        /// null in the outer tables and placeholders in the inner ones.
        /// </summary>
        public static void drawAll()
        {
            float posX = 100f;
            for (int i = 0; i < (endCharacterAsciiValue - startCharacterAsciiValue) + 1; ++i)
            {
                if (outterGlowTextures[i] != null && outterGlowTextures[i].parentTexture != null)
                {
                    Image.draw(outterGlowTextures[i], new Vector2(posX, 400f), textureSizes[i], 0f, Color.White);
                    posX += textureSizes[i].X - 8f;
                }
            }

            posX = 100f;

            for (int i = 0; i < (endCharacterAsciiValue - startCharacterAsciiValue) + 1; ++i)
            {
                if (innerGlowTextures[i] != null && innerGlowTextures[i].parentTexture != null)
                {
                    Image.draw(innerGlowTextures[i], new Vector2(posX, 400f), textureSizes[i], 0f, Color.White);
                    posX += textureSizes[i].X - 8f;
                }
            }
        }

        /// <summary>
        /// to is a count, not an end index: the method reads s[from] through s[from + to - 1]. A
        /// NUL ends the line early and makes the result false. Spaces and newlines advance 20 times
        /// the scale without drawing; other characters draw their image and advance by its width
        /// minus 7.5, scaled. Those other characters must lie in '!' to 'z' for the table index to
        /// be valid.
        /// </summary>
        private static bool drawStringLine(char[] s, int from, int to, float scale, bool levelSelect, Vector2 pos, Color color)
        {
            float posx = 0f;
            for (int i = 0; i < to; ++i)
            {
                char c = s[i + from];
                if (c == '\0')
                {
                    break;
                }
                else if (c == ' ')
                {
                }
                else if (c == '\n')
                {
                }
                else
                {
                    if (levelSelect)
                    {
                        Image.draw(levelSelectOutterGlowTextures[c - startCharacterAsciiValue],
                        new Vector2(pos.X + posx, pos.Y), textureSizes[c - startCharacterAsciiValue] * scale, 0.0f, color);
                    }
                    else
                    {
                        Image.draw(outterGlowTextures[c - startCharacterAsciiValue],
                            new Vector2(pos.X + posx, pos.Y), textureSizes[c - startCharacterAsciiValue] * scale, 0.0f, color);
                    }
                    posx += (textureSizes[c - startCharacterAsciiValue].X - 7.5f) * scale;
                    continue;
                }
                posx += 20f * scale;
            }

            // The inner pass restarts at the same x, so each inner image lands on its glow after
            // all glows are drawn.
            posx = 0f;
            for (int i = 0; i < to; ++i)
            {
                char c = s[i + from];
                if (c == '\0')
                {
                    return false;
                }
                else if (c == ' ')
                {
                }
                else if (c == '\n')
                {
                }
                else
                {
                    if (levelSelect)
                    {
                        Image.draw(levelSelectInnerGlowTextures[c - startCharacterAsciiValue],
                        new Vector2(pos.X + posx, pos.Y), textureSizes[c - startCharacterAsciiValue] * scale, 0.0f, color);
                    }
                    else
                    {
                        Image.draw(innerGlowTextures[c - startCharacterAsciiValue],
                            new Vector2(pos.X + posx, pos.Y), textureSizes[c - startCharacterAsciiValue] * scale, 0.0f, color);
                    }
                    posx += (textureSizes[c - startCharacterAsciiValue].X - 7.5f) * scale;
                    continue;
                }
                posx += 20f * scale;
            }
            return true;
        }

        private static void parseAndDraw(char[] s, int last, float scale, bool levelSelect, Vector2 pos, Color color)
        {
            // Only an empty array, or a lone newline judged on the whole array rather than on
            // last, returns before drawing.
            if (s.Length == 0 || (s[0] == '\n' && s.Length == 1))
            {
                return;
            }
            float posy = 0f;
            int from = 0;
            // Each segment runs from from through the newline that ends it, or through last - 1
            // for the final segment. The newline is passed in and counts as 20 units of advance.
            for (int i = 0; i < last; ++i)
            {
                if (i == last - 1)
                {
                    drawStringLine(s, from, i - from + 1, scale, levelSelect, new Vector2(pos.X, pos.Y + posy), color);
                }
                else if (s[i] == '\n')
                {
                    drawStringLine(s, from, i - from + 1, scale, levelSelect, new Vector2(pos.X, pos.Y + posy), color);
                    // Each newline in a run lowers the next line by 45 times the scale, so blank
                    // lines keep their height: for AB, two newlines, then C, the C is drawn 90
                    // units below AB. If the newlines reach last, the method returns.
                    while (s[i] == '\n')
                    {
                        ++i;
                        if (i >= last)
                        {
                            return;
                        }
                        posy -= 45f * scale;
                        from = i;
                    }
                    // Steps back one so the loop's ++i lands on the first character of the next
                    // line.
                    --i;
                }
            }
        }

        public static void draw(char[] s, float scale, Vector2 pos, bool levelSelect, Color color)
        {
            parseAndDraw(s, s.Length, scale, levelSelect, pos, color);
        }
        public static void draw(char[] s, Vector2 pos, bool levelSelect, Color color)
        {
            parseAndDraw(s, s.Length, 1f, levelSelect, pos, color);
        }

        /// <summary>
        /// Draws only the first last characters, at scale 1.
        /// </summary>
        public static void draw(char[] s, int last, Vector2 pos, bool levelSelect, Color color)
        {
            parseAndDraw(s, last, 1, levelSelect, pos, color);
        }

        public static void drawCentered(char[] s, float scale, Vector2 pos, bool levelSelect, Color color)
        {
            longestWidth = 0f;
            centerParse(s, s.Length, pos, scale, levelSelect, color);
        }

        private static Vector2 getPositionForCenteredDraw(char[] s, int from, int to, float scale, Vector2 pos)
        {
            // Uses the same advance rules as drawStringLine without drawing; a line passed with
            // its ending newline includes that newline's 20-unit advance in the width.
            float posx = longestWidth = 0f;
            for (int i = 0; i < to; ++i)
            {
                char c = s[i + from];
                if (c == '\0')
                {
                    break;
                }
                else if (c == ' ')
                {
                }
                else if (c == '\n')
                {
                }
                else
                {
                    posx += (textureSizes[c - startCharacterAsciiValue].X - 7.5f) * scale;
                    continue;
                }
                posx += 20f * scale;
            }
            longestWidth = posx;

            // The left x is the center minus half the width minus 4.5 times the scale; for a
            // scale-1 width of 45, it is pos.X - 27.
            return new Vector2(pos.X - longestWidth / 2f - scale * 4.5f, pos.Y);
        }

        /// <summary>
        /// Splits lines the same way as parseAndDraw, except that each line's start x comes from
        /// getPositionForCenteredDraw, so every line is centered on its own width.
        /// </summary>
        private static void centerParse(char[] s, int last, Vector2 pos, float scale, bool levelSelect, Color color)
        {
            if (s.Length == 0 || (s[0] == '\n' && s.Length == 1))
            {
                return;
            }
            float posy = 0f;
            int from = 0;
            for (int i = 0; i < last; ++i)
            {
                if (i == last - 1)
                {
                    drawStringLine(s, from, i - from + 1, scale, levelSelect, getPositionForCenteredDraw(s, from, i - from + 1, scale, new Vector2(pos.X, pos.Y + posy)), color);
                }
                else if (s[i] == '\n')
                {

                    drawStringLine(s, from, i - from + 1, scale, levelSelect, getPositionForCenteredDraw(s, from, i - from + 1, scale, new Vector2(pos.X, pos.Y + posy)), color);
                    while (s[i] == '\n')
                    {
                        ++i;
                        if (i >= last)
                        {
                            return;
                        }
                        posy -= 45f * scale;
                        from = i;
                    }
                    --i;
                }
            }
        }
    }
}
