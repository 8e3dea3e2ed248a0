/*
 * A level-selection entry. It prints the level name when the level's stored levelState is true,
 * and otherwise draws a lock icon sliding back and forth across its row.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class LevelSelectionMenuItem : MenuItem
    {
        public char[] name;
        public bool locked;
        private float lockMove;
        private bool switchLock;

        public override void init(Menu m, int index)
        {
            base.init(m, index);

            width = 275f;
            height = 35f;

            lockMove = 0f;
        }

        public override bool isMouseHoveringOver(Vector2 drawLocation, Vector2 mouseLocation)
        {
            return mouseLocation.X >= drawLocation.X && mouseLocation.X <= drawLocation.X + width &&
                mouseLocation.Y >= drawLocation.Y - height && mouseLocation.Y <= drawLocation.Y;
        }

        public override void draw(Vector2 pos, Color c)
        {
            // Blends toward MidnightBlue as alpha falls, then scales by alpha. At alpha 128, the
            // colour is about halfway to MidnightBlue and drawn at about half opacity.
            c = Color.Lerp(Color.MidnightBlue, c, c.A / 255f) * (c.A / 255f);

            if (!PlayerData.getLevelScoreData(menuIndex).levelState)
            {
                // The pos.X terms cancel, so lockMove bounces between 0 and 290 in steps of 2 per
                // draw, with switchLock holding the direction.
                if (switchLock && pos.X + lockMove > pos.X)
                    lockMove -= 2f;
                else
                    switchLock = false;

                if (pos.X + lockMove < pos.X + 290f && !switchLock)
                    lockMove += 2f;
                else
                    switchLock = true;

                Image.draw("lock", new Vector2(pos.X + lockMove, pos.Y), new Vector2(60f, 60f), c);
            }
            else
                StringToSmallTexture.draw(name, true, new Vector2(pos.X + 3f, pos.Y), c);
        }
    }
}
