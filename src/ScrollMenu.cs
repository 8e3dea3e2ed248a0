/*
 * A menu whose items slide instead of a selector moving. Each item keeps its own live position and
 * alpha. Each move adds or subtracts one spacing to a pending offset, and each update drains that
 * offset at a speed stepped by how much remains. All positions shift by the drained amount, and
 * each alpha is recomputed from the item's distance to the reference location. Hit tests, drawing
 * and the selected location all use these live positions. init always sets up a non-wrapping menu
 * starting at index 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Spoids
{
    class ScrollMenu : Menu
    {
        protected float alphaDifferenceBetweenItems;
        /// <summary>
        /// Distance the items still have to slide. Moving to the next item adds one spacing, moving
        /// to the previous item subtracts one, and update drains it toward zero.
        /// </summary>
        protected float currentOffset;

        /// <summary>
        /// Live position and alpha for each item. addMenuItem keeps them at the same indices as
        /// menuItems.
        /// </summary>
        public List<Vector2> itemPositions;
        public List<float> itemAlphas;

        public ScrollMenu()
            : base()
        {
            itemPositions = new List<Vector2>(20);
            itemAlphas = new List<float>(20);
        }

        public void init(float alphDBI, Vector2 loc, float distanceBtwnItms, bool vertical)
        {
            // Clears the parallel lists so they stay aligned with the emptied item list.
            this.init(false, 0, loc, distanceBtwnItms, vertical);
            itemPositions.Clear();
            itemAlphas.Clear();
            alphaDifferenceBetweenItems = alphDBI;
            currentOffset = 0;
        }

        public override void update(int milliseconds)
        {
            // For example, with spacing 70, the vertical base is 2, and it becomes 28 once the
            // offset exceeds 105.
            float distancePerUpdate = distanceBetweenItems / 35f;
            if (isVertical)
            {
                if (Math.Abs(currentOffset) > distanceBetweenItems * 1.5f)
                    distancePerUpdate = distanceBetweenItems / 35f * 14f;
                else if (Math.Abs(currentOffset) > distanceBetweenItems)
                    distancePerUpdate = distanceBetweenItems / 35f * 8f;
                else if (Math.Abs(currentOffset) > distanceBetweenItems / 4.0f)
                    distancePerUpdate = distanceBetweenItems / 35f * 4f;
                distancePerUpdate = Math.Max(0.25f, distancePerUpdate);
            }
            else
            {
                // Horizontal speed with spacing 60: an offset of 8 gives 1 * 2 * (8 / 10) = 1.6,
                // because 8 is under 10; an offset of 20 exceeds 15, so the speed is 4.
                distancePerUpdate = distanceBetweenItems / 60f * 2.0f * (Math.Abs(currentOffset) / (distanceBetweenItems / 6.0f));
                if (Math.Abs(currentOffset) > distanceBetweenItems * 1.5f)
                    distancePerUpdate = distanceBetweenItems / 60f * 14f;
                else if (Math.Abs(currentOffset) > distanceBetweenItems)
                    distancePerUpdate = distanceBetweenItems / 60f * 8f;
                else if (Math.Abs(currentOffset) > distanceBetweenItems / 2.0f)
                    distancePerUpdate = distanceBetweenItems / 60f * 6f;
                else if (Math.Abs(currentOffset) > distanceBetweenItems / 4.0f)
                    distancePerUpdate = distanceBetweenItems / 60f * 4f;
                else if (Math.Abs(currentOffset) > distanceBetweenItems / 6.0f)
                    distancePerUpdate = distanceBetweenItems / 60f * 2f;
                distancePerUpdate = Math.Max(0.25f, distancePerUpdate);
            }
            // Items slide by the amount actually drained, so the total movement equals the offset
            // exactly. Alpha then falls with distance from the reference: with spacing 60 and
            // alphaDiff 0.3, an item 60 away gets 0.7.
            if (currentOffset > 0)
            {
                float orig = currentOffset;
                currentOffset = Math.Max(0, currentOffset - (distancePerUpdate));
                float diff = orig - currentOffset;
                for (int i = 0; i < itemPositions.Count; i++)
                {
                    Vector2 pos = itemPositions[i];
                    if (isVertical)
                        pos.Y += diff;
                    else
                        pos.X -= diff;
                    itemPositions[i] = pos;
                    if(isVertical)
                        itemAlphas[i] = 1.0f - Math.Abs(referenceLocation.Y - pos.Y) / distanceBetweenItems * alphaDifferenceBetweenItems;
                    else
                        itemAlphas[i] = 1.0f - Math.Abs(referenceLocation.X - pos.X) / distanceBetweenItems * alphaDifferenceBetweenItems;
                }
            }
            else if (currentOffset < 0)
            {
                float orig = currentOffset;
                currentOffset = Math.Min(0, currentOffset + (distancePerUpdate));
                float diff = orig - currentOffset;
                for (int i = 0; i < itemPositions.Count; i++)
                {
                    Vector2 pos = itemPositions[i];
                    if (isVertical)
                        pos.Y += diff;
                    else
                        pos.X -= diff;
                    itemPositions[i] = pos;
                    if (isVertical)
                        itemAlphas[i] = 1.0f - Math.Abs(referenceLocation.Y - pos.Y) / distanceBetweenItems * alphaDifferenceBetweenItems;
                    else
                        itemAlphas[i] = 1.0f - Math.Abs(referenceLocation.X - pos.X) / distanceBetweenItems * alphaDifferenceBetweenItems;
                }
                // After the recompute, each alpha is raised by the step's share of a spacing times
                // alphaDiff. A step of 6 with spacing 60 and alphaDiff 0.3 adds 0.03.
                for (int i = 0; i < itemAlphas.Count; i++)
                {
                    float myAlpha = itemAlphas[i];
                    myAlpha += (distancePerUpdate) / distanceBetweenItems * alphaDifferenceBetweenItems;
                    itemAlphas[i] = myAlpha;
                }
            }
            // The base update runs after the slide, so the selector easing and the mouse handling
            // see this frame's positions.
            base.update(milliseconds);
        }

        public override void handleMouseHovering()
        {
            Vector2 mouseLocation = Controller.getController1().getMouseLocation();
            for (int i = 0; i < menuItems.Count; i++)
            {
                menuItems[i].setMouseHoveringOver(menuItems[i].isMouseHoveringOver(itemPositions[i], mouseLocation));
            }
        }

        public override void handleMouseInput()
        {
            Vector2 mouseLocation = Controller.getController1().getMouseLocation();
            for (int i = 0; i < menuItems.Count; i++)
            {
                menuItems[i].handleMouseInput(itemPositions[i], mouseLocation);
            }
        }

        public override void draw(float alpha)
        {
            for (int i = 0; i < menuItems.Count; i++)
            {
                menuItems[i].draw(itemPositions[i], Color.White * (itemAlphas[i] * alpha));
            }
        }

        public override bool moveToNextItem()
        {
            bool ret = base.moveToNextItem();
            if (ret)
                currentOffset += distanceBetweenItems;
            return ret;
        }

        public override bool moveToPrevItem()
        {
            bool ret = base.moveToPrevItem();
            if (ret)
                currentOffset -= distanceBetweenItems;
            return ret;
        }

        public override void setReferenceLocation(Vector2 loc)
        {
            // The delta is taken before the base stores the new location. A rigid shift keeps any
            // slide that is in progress intact.
            Vector2 diff = loc - referenceLocation;
            for (int i = 0; i < itemPositions.Count; i++)
            {
                itemPositions[i] += diff;
            }
            base.setReferenceLocation(loc);
        }

        public override void addMenuItem(MenuItem mi)
        {
            base.addMenuItem(mi);
            // A new item starts at its slot for index Count-1. Its alpha comes from its index
            // distance to the selection: selection 0, menuIndex 2 and alphaDiff 0.3 give 0.4.
            if (isVertical)
                itemPositions.Add(new Vector2(referenceLocation.X, referenceLocation.Y - (menuItems.Count - 1) * distanceBetweenItems));
            else
                itemPositions.Add(new Vector2(referenceLocation.X + (menuItems.Count - 1) * distanceBetweenItems, referenceLocation.Y));
            itemAlphas.Add(1.0f - Math.Abs(menuSelectionIndex - menuItems[menuItems.Count - 1].menuIndex) * alphaDifferenceBetweenItems);
        }

        public bool notSliding()
        {
            // An exact comparison is enough because update clamps the offset to exactly 0 through
            // Math.Max and Math.Min.
            return currentOffset == 0;
        }

        public override Vector2 getSelectedItemLocation()
        {
            // Returns the moving position, which differs from the slot while a slide is in
            // progress.
            return itemPositions[menuSelectionIndex];
        }

        public override Vector2 getSelectedItemLocation(int itemIndex)
        {
            return itemPositions[itemIndex];
        }
    }
}
