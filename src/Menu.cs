/*
 * Keeps an ordered list of menu items laid out in a line from a reference point at a fixed
 * spacing, and tracks which one is selected. Each update eases a selector position toward the
 * selected slot, then passes mouse hover, mouse input and the update itself to every item in list
 * order. init must run before use; it empties the list and sets the layout and the starting
 * selection. Selection changes go through moveToNextItem and moveToPrevItem, which wrap or stop at
 * the ends according to the wraps flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Spoids
{
    class Menu
    {
        public List<MenuItem> menuItems;
        protected int menuSelectionIndex;
        protected bool wraps;
        public Vector2 referenceLocation;
        protected float distanceBetweenItems;
        public bool isVertical;

        /// <summary>
        /// Animated selector point. It starts at the reference location, and only its Y is eased
        /// toward the selected slot; X is reset to the reference X on every move.
        /// </summary>
        protected Vector2 selectorPos;

        public Menu()
        {
            menuItems = new List<MenuItem>(15);
        }

        public void init(bool wrps, int startIndex, Vector2 refLoc, float distBtwn, bool isVert)
        {
            menuItems.Clear();
            wraps = wrps;
            menuSelectionIndex = startIndex;
            referenceLocation = refLoc;
            distanceBetweenItems = distBtwn;
            isVertical = isVert;
            selectorPos = refLoc;
        }

        public virtual void update(int milliseconds)
        {
            // Target Y is the selected item's slot (items sit at reference Y minus index times
            // spacing), shifted by 2.
            float dy = referenceLocation.Y - getSelectedIndex() * distanceBetweenItems + 2f;
            float selectorDiff = (dy - selectorPos.Y);
            // Step size with spacing 40: a gap of 50 exceeds 40, so the step is 20; a gap of 15
            // exceeds 10, so it is 5; a gap of 6 gives 4*6/10 = 2.4; very small gaps floor at 0.5.
            float ySpd = Math.Max(0.5f, 4f * (Math.Abs(selectorDiff)) / (distanceBetweenItems/4.0f));
            if (Math.Abs(selectorDiff) > distanceBetweenItems)
                ySpd = 20f;
            else if (Math.Abs(selectorDiff) > distanceBetweenItems / 4.0f)
                ySpd = 5.0f;
            if (selectorPos.Y < dy)
            {
                selectorPos = new Vector2(referenceLocation.X, selectorPos.Y + ySpd);
                // Clamp to the target so a large step cannot overshoot and bounce around it.
                if (selectorPos.Y >= dy)
                    selectorPos = new Vector2(referenceLocation.X, dy);
            }
            else if (selectorPos.Y > dy)
            {
                selectorPos = new Vector2(referenceLocation.X, selectorPos.Y - ySpd);
                if (selectorPos.Y <= dy)
                    selectorPos = new Vector2(referenceLocation.X, dy);
            }
            handleMouseHovering();
            handleMouseInput();
            for (int i = 0; i < menuItems.Count; i++)
            {
                menuItems[i].update(milliseconds);
            }
        }

        public virtual void handleMouseHovering()
        {
            Vector2 mouseLocation = Controller.getController1().getMouseLocation();
            for (int i = 0; i < menuItems.Count; i++)
            {
                menuItems[i].setMouseHoveringOver(menuItems[i].isMouseHoveringOver(new Vector2(referenceLocation.X, referenceLocation.Y - i * distanceBetweenItems), mouseLocation));
            }
        }

        public virtual void handleMouseInput()
        {
            Vector2 mouseLocation = Controller.getController1().getMouseLocation();
            for (int i = 0; i < menuItems.Count; i++)
            {
                menuItems[i].handleMouseInput(new Vector2(referenceLocation.X, referenceLocation.Y - i * distanceBetweenItems), mouseLocation);
            }
        }

        public virtual void draw(float alpha)
        {
            if (alpha <= 0f)
                return;
            for (int i = 0; i < menuItems.Count; i++)
            {
                // Alpha is saved and restored on each pass so the 0.65 factor does not compound;
                // otherwise the third unselected item would draw at 0.65^3 of the input.
                float origAlpha = alpha;
                Color color = Color.White;
                if (i == menuSelectionIndex)
                    alpha *= 1.0f;
                else
                    alpha *= 0.65f;

                if(isVertical)
                    menuItems[i].draw(new Vector2(referenceLocation.X, referenceLocation.Y - i * distanceBetweenItems), color * alpha);
                else
                    menuItems[i].draw(new Vector2(referenceLocation.X + i * distanceBetweenItems, referenceLocation.Y), color * alpha);
                alpha = origAlpha;
            }
        }

        public virtual Vector2 getSelectedItemLocation()
        {
            return getSelectedItemLocation(menuSelectionIndex);
        }

        /// <summary>
        /// Gives the slot for any index, whether or not an item exists there; with spacing 40 from
        /// (100,300), index 2 is (100,220) vertically or (180,300) horizontally.
        /// </summary>
        public virtual Vector2 getSelectedItemLocation(int itemIndex)
        {
            if (isVertical)
                return new Vector2(referenceLocation.X, referenceLocation.Y - itemIndex * distanceBetweenItems);
            else
                return new Vector2(referenceLocation.X + itemIndex * distanceBetweenItems, referenceLocation.Y);
        }

        public virtual void addMenuItem(MenuItem mi)
        {
            menuItems.Add(mi);
        }

        public MenuItem getSelectedItem()
        {
            // Indexes without a check, so an empty list throws ArgumentOutOfRangeException.
            return menuItems[menuSelectionIndex];
        }

        public void setSelection(int selection)
        {
            // Out-of-range targets are ignored. Stepping through the virtual move methods, rather
            // than assigning the index directly, lets subclasses react to every step. A target
            // inside the list is reached without wrapping.
            if (selection < 0 || selection >= menuItems.Count)
                return;
            while (menuSelectionIndex < selection)
                moveToNextItem();
            while (menuSelectionIndex > selection)
                moveToPrevItem();
        }

        public virtual bool moveToNextItem()
        {
            // Without wraps, moving past the last item undoes the increment and returns false, so
            // callers know the selection did not change. With wraps it returns to 0 and still
            // reports true.
            menuSelectionIndex++;
            if (wraps)
            {
                if (menuSelectionIndex >= menuItems.Count)
                    menuSelectionIndex = 0;
            }
            else
            {
                if (menuSelectionIndex >= menuItems.Count)
                {
                    menuSelectionIndex--;
                    return false;
                }
            }
            return true;
        }
        public virtual bool moveToPrevItem()
        {
            menuSelectionIndex--;
            if (wraps)
            {
                if (menuSelectionIndex < 0)
                    menuSelectionIndex = menuItems.Count - 1;
            }
            else
            {
                if (menuSelectionIndex < 0)
                {
                    menuSelectionIndex++;
                    return false;
                }
            }
            return true;
        }

        public float getDistanceBetweenItems()
        {
            return distanceBetweenItems;
        }

        public MenuItem getItem(int index)
        {
            return menuItems[index];
        }

        public int getSelectedIndex()
        {
            return menuSelectionIndex;
        }

        public virtual void setReferenceLocation(Vector2 loc)
        {
            referenceLocation = loc;
        }

        public Vector2 getReferenceLocation()
        {
            return referenceLocation;
        }

        public void updateUntilSettled()
        {
            // Runs 50 fixed 16 ms updates at once, so the selector and any subclass animation
            // advance without waiting for real frames. Each pass also runs the mouse handling and
            // the item updates.
            const int MAX_UPDATES_REQUIRED_TO_SETTLE = 50;
            for (int i = 0; i < MAX_UPDATES_REQUIRED_TO_SETTLE; i++)
            {
                update(16);
            }
        }

        public int count()
        {
            return menuItems.Count;
        }
    }
}
