/*
 * Moves a two-by-two tile selection made of two DualSelectors one row apart, and turns the four
 * selected tiles into a PathNode. Sideways moves are passed to both. up is refused when the upper
 * selector is on the top row, and down when the lower one is on row 0.
 */
using Microsoft.Xna.Framework;

namespace Spoids
{
    class QuadSelector
    {
        DualSelector master;
        DualSelector slave;
        Board board;

        public QuadSelector(Board b)
        {
            board = b;
            master = new DualSelector(b);
            slave = new DualSelector(b);

            // Shifts the second selector one row up, so the pair covers two adjacent rows.
            slave.up();
        }

        public void left()
        {
            master.left();
            slave.left();
        }

        public void right()
        {
            master.right();
            slave.right();
        }

        public void up()
        {
            if (slave.master.currentRow == board.rows - 1)
            {
                return;
            }
            master.up();
            slave.up();
        }

        public void down()
        {
            if (master.master.currentRow == 0)
            {
                return;
            }
            master.down();
            slave.down();
        }

        public void draw()
        {
            master.draw();
            slave.draw();
        }

        public PathNode getPathNode()
        {
            return new PathNode(master.master.selectedTile(), master.slave.selectedTile(), slave.master.selectedTile(), slave.slave.selectedTile());
        }
    }
}
