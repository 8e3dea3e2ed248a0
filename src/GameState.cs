using System;
using System.Collections.Generic;
using System.Linq;



namespace Spoids
{
    /// <summary>
    /// Base class for a screen. It can slide its drawing offset towards a target and can report
    /// whether the screens behind it show through or keep updating.
    /// </summary>
    class GameState
    {
        protected bool seeThrough;
        protected bool updatePriorState;
        protected float targetXCoordOffset;
        protected float targetYCoordOffset;
        protected float xCoordOffset;
        protected float yCoordOffset;
        /// <summary>
        /// Shared by every screen, so one screen can reach another to switch to it.
        /// </summary>
        protected static List<GameState> gameStates;


        protected GameState()
        {
            this.seeThrough = false;
            this.updatePriorState = false;
            this.xCoordOffset = 0;
            this.yCoordOffset = 0;
            this.targetXCoordOffset = 0;
            this.targetYCoordOffset = 0;
        }

        public void updateStateSliding(int milliseconds)
        {
            float coordDistRemaining = this.targetXCoordOffset - this.xCoordOffset;
            // Within 100 units of the target the step is 18% of the remaining distance, so the
            // slide eases out. It is never less than 1 unit. For example, 50 units away gives a
            // step of 9, and 3 units away gives a step of 1.
            float offsetSlide = Math.Max(1f, 18f * Math.Abs(coordDistRemaining) / 100f);

            // Beyond 100 units the step is a fixed size picked by distance band. For example, 150
            // units away gives a step of 18 and 450 gives 70.
            if (Math.Abs(coordDistRemaining) > 400.0)
            {
                offsetSlide = 70f;
            }
            else if (Math.Abs(coordDistRemaining) > 300.0)
            {
                offsetSlide = 40f;
            }
            else if (Math.Abs(coordDistRemaining) > 200.0)
            {
                offsetSlide = 35f;
            }
            else if (Math.Abs(coordDistRemaining) > 100.0)
            {
                offsetSlide = 18f;
            }

            // Each call moves the offset by one step. The speed depends on how often this is
            // called, not on the elapsed time.
            this.xCoordOffset += offsetSlide * Math.Sign(coordDistRemaining);

            // A step that passes the target flips the sign of the remaining distance, so the
            // offset snaps onto the target instead of swinging back and forth around it. When the
            // distance is already zero, the step is zero and nothing moves.
            if (Math.Sign(coordDistRemaining) != Math.Sign(this.targetXCoordOffset - this.xCoordOffset))
            {
                this.xCoordOffset = this.targetXCoordOffset;
            }

            coordDistRemaining = this.targetYCoordOffset - this.yCoordOffset;
            offsetSlide = Math.Max(1f, 18f * Math.Abs(coordDistRemaining) / 100f);

            // The vertical bands use smaller fixed steps than the horizontal ones above 200 units,
            // so vertical slides run slower at long range.
            if (Math.Abs(coordDistRemaining) > 400.0)
            {
                offsetSlide = 62f;
            }
            else if (Math.Abs(coordDistRemaining) > 300.0)
            {
                offsetSlide = 37f;
            }
            else if (Math.Abs(coordDistRemaining) > 200.0)
            {
                offsetSlide = 31f;
            }
            else if (Math.Abs(coordDistRemaining) > 100.0)
            {
                offsetSlide = 18f;
            }

            this.yCoordOffset += offsetSlide * Math.Sign(coordDistRemaining);

            if (Math.Sign(coordDistRemaining) != Math.Sign(this.targetYCoordOffset - this.yCoordOffset))
            {
                this.yCoordOffset = this.targetYCoordOffset;
            }
        }

        /// <summary>
        /// Updates this GameState.
        /// </summary>
        /// <param name="miliseconds">Number of milliseconds since the last update.</param>
        public virtual void update(int miliseconds) { }

        /// <summary>
        /// Draws all images of this GameState based on the state of the GameState.
        /// </summary>
        /// <param name="milliseconds">Number of milliseconds since the last frame was drawn.</param>
        public virtual void draw(int milliseconds) { }

        /// <summary>
        /// Resets all elements of this GameState.
        /// </summary>
        public virtual void reset() { }

        /// <summary>
        /// Unloads this State.
        /// </summary>
        public virtual void unload() { }

        /// <summary>
        /// Sets the list of GameStates, allowing GameStates to transition between each other.
        /// </summary>
        /// <param name="states">List of GameStates associated with this game.</param>
        public static void setStates(List<GameState> states)
        {
            gameStates = states;
        }

        /// <summary>
        /// Checks if this GameState is transparent so that prior GameStates can also be displayed along with this one.
        /// </summary>
        /// <returns>True if the GameState is transparent; false otherwise.</returns>
        public bool canSeeThrough()
        {
            return this.seeThrough;
        }

        /// <summary>
        /// Checks if this GameState wants to update its prior state. Should be used sparingly; only for "Pause" GameStates.
        /// </summary>
        /// <returns>True if this GameState needs its prior state updated; otherwise false.</returns>
        public bool canUpdatePriorState()
        {
            return this.updatePriorState;
        }

    }
}
