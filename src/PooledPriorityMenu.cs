/*
 * One reusable circular menu for picking a tower's targeting priority, plus the fade and
 * bookkeeping state that PriorityMenuPool reads and writes. init builds the menu with six items
 * and marks the entry free. The pool drives alpha, fadeIn, drawTimer and timeSinceNoActivity; this
 * class only forwards update and draws the menu while it is visible.
 */
using System;
using Spoids;

namespace Spoids
{
    class PooledPriorityMenu
    {
        public CircleMenu menu;
        public bool fadeIn;
        public float alpha;
        public int drawTimer;
        public int timeSinceNoActivity;
        public Tower turretBeingModified;
        public bool available;

        public PooledPriorityMenu()
        {
        }

        public void init()
        {
            this.menu = new CircleMenu();
            menu.init(0.45F, new Microsoft.Xna.Framework.Vector2(400, 400), (float)(Math.PI / 2),
                (float)Math.PI / 3, 35);

            // Item i is created with index i, so a selected index equals the priority's position
            // in this list and in MenuConstants.priotityTextures.
            TowerPriorityMenuItem cItem = new TowerPriorityMenuItem();
            cItem.init(menu, 0, TurretPriority.CLOSEST_TO_ENTRANCE);
            menu.addMenuItem(cItem);
            cItem = new TowerPriorityMenuItem();
            cItem.init(menu, 1, TurretPriority.CLOSEST_TO_EXIT);
            menu.addMenuItem(cItem);
            cItem = new TowerPriorityMenuItem();
            cItem.init(menu, 2, TurretPriority.CLOSEST_TO_TURRET);
            menu.addMenuItem(cItem);
            cItem = new TowerPriorityMenuItem();
            cItem.init(menu, 3, TurretPriority.FASTEST);
            menu.addMenuItem(cItem);
            cItem = new TowerPriorityMenuItem();
            cItem.init(menu, 4, TurretPriority.STRONGEST);
            menu.addMenuItem(cItem);
            cItem = new TowerPriorityMenuItem();
            cItem.init(menu, 5, TurretPriority.WEAKEST);
            menu.addMenuItem(cItem);

            this.fadeIn = false;
            this.alpha = 0.0F;
            this.drawTimer = 0;
            this.turretBeingModified = null;
            this.available = true;
            this.timeSinceNoActivity = 0;
        }

        public void update(int milliseconds)
        {
            menu.update(milliseconds);
        }

        /// <summary>
        /// Nothing is drawn unless both this entry's own fade alpha and the caller's alpha are
        /// positive. The two multiply, so 0.5 and 0.8 draw the menu at 0.4.
        /// </summary>
        public void draw(float a)
        {
            if (this.alpha > 0 && a > 0)
            {
                this.menu.draw(alpha * a);
            }
        }
    }
}
