using System;
using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// Items sit on a circle around referenceLocation, angleBetweenItems apart, with the selected
    /// item at menuAngle. A selection change turns the wheel, and the turn eases out to rest. Each
    /// item fades by alphaDifferenceBetweenItems per slot of distance from the selection.
    /// </summary>
    class CircleMenu : Menu
    {
        protected float alphaDifferenceBetweenItems;
        protected float menuAngle;
        protected float angleBetweenItems;
        protected float radius;
        /// <summary>
        /// The turn still to animate, in slots. It is positive after a move to the next item and
        /// negative after a move to the previous one, and it returns to 0 when the wheel settles.
        /// </summary>
        protected float currentOffset;

        public CircleMenu()
            : base()
        {
        }

        public void init(float alphaDiffPerItem, Vector2 center, float menuAngle, float angleBetweenItems, float radius)
        {
            // The wheel always wraps and starts at index 0.
            this.init(true, 0, center, radius, true);
            alphaDifferenceBetweenItems = alphaDiffPerItem;
            this.menuAngle = menuAngle;
            this.angleBetweenItems = angleBetweenItems;
            this.radius = radius;
            currentOffset = 0;
        }

        public void setMenuAngle(float angle)
        {
            menuAngle = angle;
        }

        /// <summary>
        /// The item's distance from the selection in slots, animated offset included, wrapped
        /// into -count/2..count/2 so the wheel's far side counts as near from the other way.
        /// </summary>
        private float slotsFromSelection(int itemIndex)
        {
            float slots = itemIndex - menuSelectionIndex + currentOffset;
            float half = menuItems.Count * 0.5f;
            while (slots > half)
                slots -= menuItems.Count;
            while (slots < -half)
                slots += menuItems.Count;
            return slots;
        }

        private float itemAlpha(int itemIndex)
        {
            return Math.Max(0f, 1f - Math.Abs(slotsFromSelection(itemIndex)) * alphaDifferenceBetweenItems);
        }

        public override void update(int milliseconds)
        {
            // The turn eases out by a quarter per update, with a floor of 0.02 slots, so a turn of
            // 5 slots settles in about 20 updates, within updateUntilSettled's 50.
            float step = Math.Max(0.02f, Math.Abs(currentOffset) * 0.25f);
            if (currentOffset > 0)
                currentOffset = Math.Max(0, currentOffset - step);
            else if (currentOffset < 0)
                currentOffset = Math.Min(0, currentOffset + step);
            base.update(milliseconds);
        }

        public override void handleMouseHovering()
        {
            Vector2 mouseLocation = Controller.getController1().getMouseLocation();
            for (int i = 0; i < menuItems.Count; i++)
            {
                menuItems[i].setMouseHoveringOver(menuItems[i].isMouseHoveringOver(getSelectedItemLocation(i), mouseLocation));
            }
        }

        public override void handleMouseInput()
        {
            Vector2 mouseLocation = Controller.getController1().getMouseLocation();
            for (int i = 0; i < menuItems.Count; i++)
            {
                menuItems[i].handleMouseInput(getSelectedItemLocation(i), mouseLocation);
            }
        }

        public override void draw(float alpha)
        {
            if (alpha <= 0f)
                return;
            for (int i = 0; i < menuItems.Count; i++)
            {
                float a = itemAlpha(i);
                if (a > 0f)
                    menuItems[i].draw(getSelectedItemLocation(i), Color.White * (a * alpha));
            }
        }

        public override bool moveToNextItem()
        {
            // The wheel wraps, so every move succeeds and starts a turn of one slot.
            bool ret = base.moveToNextItem();
            if (ret)
                currentOffset += 1;
            return ret;
        }

        public override bool moveToPrevItem()
        {
            bool ret = base.moveToPrevItem();
            if (ret)
                currentOffset -= 1;
            return ret;
        }

        public override Vector2 getSelectedItemLocation(int itemIndex)
        {
            float angle = menuAngle + slotsFromSelection(itemIndex) * angleBetweenItems;
            return new Vector2(referenceLocation.X + radius * (float)Math.Cos(angle),
                               referenceLocation.Y + radius * (float)Math.Sin(angle));
        }
    }
}
