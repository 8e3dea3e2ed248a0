/*
 * Connects the tile selector to a PriorityMenuPool: update, input and drawing pass straight
 * through to the pool, and activating the interface gives the selected tile's tower a menu. init
 * must run first, since it creates the pool. On activation, the menu opens at the tower's current
 * priority, centred on its tile, with an angle set by how close the tower's column is to either
 * board edge.
 */
using System;
using Microsoft.Xna.Framework;
using Spoids;

namespace Spoids
{
    class TowerPrioritySwitchInterface : MenuInterface
    {
        TileSelector selector;
        PriorityMenuPool priorityMenuPool;

        public TowerPrioritySwitchInterface()
        {
        }

        public void init(TileSelector selec)
        {
            base.init();
            this.selector = selec;
            this.priorityMenuPool = new PriorityMenuPool();
            priorityMenuPool.init(this.selector);
        }

        public override void update(int milliseconds)
        {
            priorityMenuPool.update(milliseconds);
        }

        public override void handleInput()
        {
            priorityMenuPool.handleInput();
        }

        public override void draw(float a)
        {
            priorityMenuPool.draw(a);
        }

        public override void setActive(bool active)
        {
            Tower t = priorityMenuPool.getActiveMenuTurret();

            // A menu is requested only when the selected tower differs from the one the active
            // menu serves, so activating again on the same tower leaves its menu as it is.
            if (active && t != selector.selectedTile().turretOnTile)
            {
                CircleMenu m = priorityMenuPool.getAvailableMenu(selector.selectedTile().turretOnTile);
                t = priorityMenuPool.getActiveMenuTurret();
                m.setSelection((int)(selector.selectedTile().turretOnTile.getPriority()));
                m.setReferenceLocation(t.getTile().center);
                // Columns above columns - 5 get angle pi, columns below 5 get 0, and all others
                // get pi/2. On a 20-column board, column 16 gives pi, column 15 gives pi/2, and
                // column 4 gives 0.
                if (t.getTile().state.columnPosition > Board.getInstance().columns - 5)
                {
                    m.setMenuAngle((float)Math.PI);
                }
                else if (t.getTile().state.columnPosition < 5)
                {
                    m.setMenuAngle(0);
                }
                else
                {
                    m.setMenuAngle((float)(Math.PI / 2));
                }
            }
            base.setActive(active);
        }
    }
}
