/*
 * Stores the menu and position given to init as shared static state; update and draw take a frame
 * time and an alpha but do nothing with them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Spoids
{
    static class MessageCenterScrollBar
    {
        private static Vector2 barPosition;
        private static Vector2 position;
        private static Menu referenceMenu;

        public static void init(Menu menu, Vector2 pos)
        {
            position = pos;
            referenceMenu = menu;
        }

        public static void update(int milliseconds)
        {
        }

        public static void draw(float alpha)
        {
        }
    }
}
