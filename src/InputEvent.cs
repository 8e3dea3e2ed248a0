/*
 * Two plain value types that hold input settings: a joystick axis with the fraction of travel that
 * triggers it, and a trigger side with a minimum and maximum value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Spoids
{
    struct JoystickValues
    {
        public Joystick stick;
        public JoystickAxis axis;
        public float percentToTrigger;

        public JoystickValues(Joystick s, JoystickAxis a, float ptt)
        {
            stick = s;
            axis = a;
            percentToTrigger = ptt;
        }
    }

    struct TriggerValues
    {
        /// <summary>
        /// True selects the left trigger and false the right.
        /// </summary>
        public bool leftTrigger;
        public float minValue;
        public float maxValue;

        public TriggerValues(bool left, float min, float max)
        {
            leftTrigger = left;
            minValue = min;
            maxValue = max;
        }
    }
}
