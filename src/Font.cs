/*
 * Draws text through XnaUtility with SpriteFonts looked up by asset name: each of the three draw
 * overloads gets its font through get, then passes the position, colour and, where given,
 * centring, angle and scale on to the matching XnaUtility.drawFont call.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    /// <summary>
    /// Draws text with a SpriteFont named by its asset, loading each font once.
    /// </summary>
    static class Font
    {
        static Dictionary<string, SpriteFont> fonts = new Dictionary<string, SpriteFont>();

        static SpriteFont get(string asset)
        {
            SpriteFont f;
            // On a miss the font is loaded through XnaUtility.content and stored under its asset
            // name, so later calls with the same name reuse that instance.
            if (!fonts.TryGetValue(asset, out f))
            {
                f = XnaUtility.content.Load<SpriteFont>(asset);
                fonts.Add(asset, f);
            }
            return f;
        }

        public static void draw(string asset, string text, Vector2 pos, Color c)
        {
            XnaUtility.drawFont(get(asset), text, ref pos, ref c);
        }

        public static void draw(string asset, string text, Vector2 pos, bool centered, float angle, Color c)
        {
            XnaUtility.drawFont(get(asset), text, ref pos, centered, angle, ref c);
        }

        public static void draw(string asset, string text, Vector2 pos, bool centered, float angle, float scale, Color c)
        {
            XnaUtility.drawFont(get(asset), text, ref pos, centered, angle, scale, ref c);
        }
    }
}
