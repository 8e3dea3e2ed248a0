using System;
using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// A vertical list that shows a window of itemsShown rows, from topMenuIndex to
    /// bottomMenuIndex, with the top row at the reference location. The selection moves inside
    /// the window; the list slides by one row only when the selection leaves it.
    /// </summary>
    class WindowedScrollMenu : ScrollMenu
    {
        public int topMenuIndex;
        public int bottomMenuIndex;
        private int itemsShown;
        private Color selectedColor;
        private bool drawAll;

        public WindowedScrollMenu()
            : base()
        {
        }

        /// <summary>
        /// Rows outside the window fade by alphaDiff per row of distance from it.
        /// </summary>
        public void init(int numItemsShown, float alphaDiff, Vector2 loc, float spacing, bool vertical, Color selectedItemColor)
        {
            init(alphaDiff, loc, spacing, vertical);
            itemsShown = numItemsShown;
            selectedColor = selectedItemColor;
            topMenuIndex = 0;
            bottomMenuIndex = itemsShown - 1;
            drawAll = false;
        }

        /// <summary>
        /// With a clip viewport set, rows sliding in and out of the window can be drawn and are
        /// cut off at its edge. Without one only the rows in the window are drawn.
        /// </summary>
        public void shouldDrawAll(bool useViewport)
        {
            drawAll = useViewport;
        }

        public override bool moveToNextItem()
        {
            // ScrollMenu starts a one-row slide on every move. Inside the window the slide is
            // taken back, so only the selection moves.
            bool ret = base.moveToNextItem();
            if (ret)
            {
                if (menuSelectionIndex > bottomMenuIndex)
                {
                    topMenuIndex++;
                    bottomMenuIndex++;
                }
                else
                {
                    currentOffset -= distanceBetweenItems;
                }
            }
            return ret;
        }

        public override bool moveToPrevItem()
        {
            bool ret = base.moveToPrevItem();
            if (ret)
            {
                if (menuSelectionIndex < topMenuIndex)
                {
                    topMenuIndex--;
                    bottomMenuIndex--;
                }
                else
                {
                    currentOffset += distanceBetweenItems;
                }
            }
            return ret;
        }

        public override void handleMouseHovering()
        {
            Vector2 mouseLocation = Controller.getController1().getMouseLocation();
            for (int i = 0; i < menuItems.Count; i++)
            {
                // Rows outside the window are hidden, so they cannot be pointed at.
                menuItems[i].setMouseHoveringOver(i >= topMenuIndex && i <= bottomMenuIndex &&
                    menuItems[i].isMouseHoveringOver(itemPositions[i], mouseLocation));
            }
        }

        /// <summary>
        /// The selected row is drawn in selectedColor, the others in white.
        /// </summary>
        public override void draw(float alpha)
        {
            if (alpha <= 0f)
            {
                return;
            }
            float windowTop = referenceLocation.Y;
            float windowBottom = referenceLocation.Y - (itemsShown - 1) * distanceBetweenItems;
            for (int i = 0; i < menuItems.Count; i++)
            {
                if (!drawAll && (i < topMenuIndex || i > bottomMenuIndex))
                {
                    continue;
                }
                float rowsOutside = Math.Max(0, Math.Max(itemPositions[i].Y - windowTop, windowBottom - itemPositions[i].Y)) / distanceBetweenItems;
                float rowAlpha = Math.Max(0, 1f - rowsOutside * alphaDifferenceBetweenItems) * alpha;
                menuItems[i].draw(itemPositions[i], (i == menuSelectionIndex ? selectedColor : Color.White) * rowAlpha);
            }
        }
    }
}
