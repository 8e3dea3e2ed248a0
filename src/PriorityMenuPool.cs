/*
 * Keeps a growable pool of priority menus, so each tower whose priority is being changed can hold
 * its own menu while other menus fade out. getAvailableMenu gives a tower the menu it already
 * holds or the first free one, and grows the pool when every menu is held. handleInput steps the
 * active menu's selection and writes it straight to the tower. update fades the menus, counts idle
 * time, and frees a menu after 2000 ms without input once its tower is no longer selected. init
 * must be called first, since it supplies the selector and builds the first ten menus.
 */
using System.Collections.Generic;
using Spoids;

namespace Spoids
{
    class PriorityMenuPool
    {
        TileSelector selector;
        List<PooledPriorityMenu> menus;

        /// <summary>
        /// Index in menus of the menu most recently handed out, or -1 when none is held;
        /// checkMenuActivity resets it to -1 only once every menu is free.
        /// </summary>
        int activeMenu;
        /// <summary>
        /// Mirrors menus.Count; the loops use it as their bound, so it must be raised with each
        /// Add.
        /// </summary>
        int numberOfMenus = 10;

        public PriorityMenuPool()
        {
            this.menus = new List<PooledPriorityMenu>(numberOfMenus);
        }

        public Tower getActiveMenuTurret()
        {
            if (activeMenu > -1)
            {
                return menus[activeMenu].turretBeingModified;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The menu already held by this tower wins; without one, the first free menu does.
        /// </summary>
        public CircleMenu getAvailableMenu(Tower turret)
        {
            // Searched first so that a free slot earlier in the list is skipped when the tower
            // already holds a later one. Example: if slot 2 is free and the tower holds slot 5,
            // heldMenu is 5, slot 2 is passed over, and slot 5 is returned.
            int heldMenu = menus.FindIndex(m => m.turretBeingModified == turret && !m.available);
            for (int i = 0; i < numberOfMenus; ++i)
            {
                PooledPriorityMenu pmenu = menus[i];

                if (menus[i].turretBeingModified == turret && !pmenu.available)
                {
                    pmenu.available = false;
                    pmenu.turretBeingModified = turret;
                    activeMenu = i;
                    pmenu.timeSinceNoActivity = 0;
                    return pmenu.menu;
                }

                else if (pmenu.available && heldMenu < 0)
                {
                    pmenu.available = false;
                    pmenu.turretBeingModified = turret;
                    activeMenu = i;
                    pmenu.timeSinceNoActivity = 0;
                    return pmenu.menu;
                }
            }

            // Every slot is held by another tower, so a new entry is appended and initialized, and
            // the count is raised to match.
            this.numberOfMenus++;
            menus.Add(new PooledPriorityMenu());
            menus[numberOfMenus - 1].init();
            PooledPriorityMenu newMenu = menus[numberOfMenus - 1];
            newMenu.available = false;
            newMenu.turretBeingModified = turret;
            activeMenu = numberOfMenus - 1;
            newMenu.timeSinceNoActivity = 0;
            return menus[numberOfMenus - 1].menu;
        }

        public void update(int milliseconds)
        {
            foreach (PooledPriorityMenu p in menus)
            {
                // Visible, fading-in and held menus advance, so a held menu that has faded out
                // still builds up idle time and is released here.
                if (p.alpha > 0 || p.fadeIn || !p.available)
                {
                    // Only held menus accrue idle time; a next-item press in handleInput resets it
                    // to 0.
                    if (!p.available)
                    {
                        p.timeSinceNoActivity += milliseconds;
                    }

                    if (p.fadeIn)
                    {
                        if (p.alpha < 1.0F)
                        {
                            p.alpha += 0.1F;
                        }
                        p.drawTimer += milliseconds;
                    }

                    else
                    {
                        if (p.alpha > 0.0F)
                        {
                            p.alpha -= 0.1F;
                        }
                    }

                    // After 750 ms of fading in, the menu switches to fading out, so each press
                    // keeps it visible for about three quarters of a second.
                    if (p.drawTimer >= 750)
                    {
                        p.fadeIn = false;
                        p.drawTimer = 0;
                    }
                    p.update(milliseconds);

                    // A menu is freed only when all three hold: it is held, its tower's tile is
                    // not the selected one, and it has been idle for more than 2000 ms. While the
                    // tile stays selected, the menu stays held however long it sits idle.
                    if (!p.available && selector.selectedTile() !=
                        p.turretBeingModified.getTile() && p.timeSinceNoActivity > 2000)
                    {
                        p.available = true;
                    }
                }
            }
            checkMenuActivity();
        }

        public void draw(float a)
        {
            if (a <= 0)
            {
                return;
            }

            foreach (PooledPriorityMenu p in menus)
            {
                p.draw(a);
            }
        }

        //Handle the input processing for the priority switch menu
        public void handleInput()
        {
            // Only the active menu reacts, and only while its tower's tile is the selected one.
            if (activeMenu > -1)
            {
                PooledPriorityMenu p = menus[activeMenu];

                if (selector.selectedTile() == p.turretBeingModified.getTile())
                {
                    if (Controller.getController1().buttonPressed(ControllerButton.PRIORITY_SWITCH_NEXT))
                    {
                        // When the menu is fully faded out, updateUntilSettled runs before the
                        // move, so the move starts from a settled menu.
                        if (p.alpha <= 0)
                        {
                            p.menu.updateUntilSettled();
                        }

                        p.menu.setReferenceLocation(selector.selectedTile().Center());
                        // The sound plays only when moveToNextItem reports a move, but the tower's
                        // priority is set from the selected item either way.
                        if (p.menu.moveToNextItem())
                        {
                            XACTAudio.playCue("miniMenuMove");
                        }
                        TowerPriorityMenuItem i = (TowerPriorityMenuItem)p.menu.getSelectedItem();
                        p.turretBeingModified.setPriority(i.getCorrespondingPriority());
                        p.fadeIn = true;
                        p.drawTimer = 0;
                        p.timeSinceNoActivity = 0;
                    }

                    if (Controller.getController1().buttonPressed(ControllerButton.PRIORITY_SWITCH_PREV))
                    {
                        if (p.alpha <= 0)
                        {
                            p.menu.updateUntilSettled();
                        }

                        p.menu.setReferenceLocation(selector.selectedTile().Center());
                        if (p.menu.moveToPrevItem())
                        {
                            XACTAudio.playCue("miniMenuMove");
                        }
                        TowerPriorityMenuItem i = (TowerPriorityMenuItem)p.menu.getSelectedItem();
                        p.turretBeingModified.setPriority(i.getCorrespondingPriority());
                        p.fadeIn = true;
                        p.drawTimer = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the pool from scratch: held menus and their towers are dropped, and ten fresh
        /// menus are created.
        /// </summary>
        public void init(TileSelector t)
        {
            this.selector = t;
            this.activeMenu = -1;
            this.numberOfMenus = 10;
            this.menus.Clear();

            for (int i = 0; i < numberOfMenus; ++i)
            {
                this.menus.Add(new PooledPriorityMenu());
                menus[i].init();
            }
        }

        /// <summary>
        /// Returns at the first held menu, so activeMenu keeps its value while any menu is held.
        /// </summary>
        void checkMenuActivity()
        {
            for (int i = 0; i < numberOfMenus; ++i)
            {
                if (!menus[i].available)
                {
                    return;
                }
            }

            this.activeMenu = -1;
        }
    }
}
