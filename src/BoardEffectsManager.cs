/*
 * Keeps a static list of running BoardEffect objects and advances them on each update. Each update
 * first zeroes the effect red, color percent and alpha of every tile whose status is not PATH,
 * then updates each effect. Finished effects are handed back to ObjectPool and removed from the
 * list. Effects enter through DoEffect, and clearEffects returns all of them to the pool at once.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Spoids
{
    class BoardEffectsManager
    {
        private static List<BoardEffect> effectsList = new List<BoardEffect>(100);
        private static Board board;

        public static void initialize(Board b)
        {
            board = b;
        }

        public static void update(int milliseconds)
        {
            List<List<Tile>> board = Board.getInstance().theBoard();
            foreach (List<Tile> row in board)
            {
                foreach (Tile t in row)
                {
                    if (t.state.status != TileState.TileStatus.PATH)
                    {
                        t.effectRed = 0;
                        t.effectColorPercent = 0;
                        t.effectAlpha = 0;
                    }
                }
            }

            // Removing at index a shifts the later effects down, so a steps back to visit the
            // effect that took its place; a foreach would throw on removal.
            for (int a = 0; a < effectsList.Count; a++)
            {
                BoardEffect e = effectsList[a];
                e.update(milliseconds);

                if (e.isDone())
                {
                    ObjectPool.returnObject(e);
                    e.clean();

                    effectsList.RemoveAt(a);
                    a--;
                }
            }
        }

        public static void clearEffects()
        {
            for (int a = 0; a < effectsList.Count; a++)
            {
                effectsList[a].clean();
                ObjectPool.returnObject(effectsList[a]);
            }
            effectsList.Clear();
        }

        public static void DoEffect(BoardEffect e)
        {
            effectsList.Add(e);
        }
    }
}
