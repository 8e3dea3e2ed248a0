namespace Spoids
{
    /// <summary>
    /// a lot of these seem self explanatory, but it is important later that we don't differentiate between keyboard controls and controller controls
    /// </summary>
    enum ControllerButton : int
    {
        /// <summary>
        /// One shared list for keyboard and gamepad input, so the game logic never needs to know
        /// which device sent a button.
        /// </summary>
        UP = 0,
        DOWN = 1,
        SELECT = 2,
        CANCEL = 3,
        BACK = 4,
        LEFT = 5,
        RIGHT = 6,
        BUY = 7,
        SELL = 8,
        UPGRADE = 9,
        SUICIDE = 10,
        START = 11,
        PAUSE = 12,
        PAUSE2 = 13,
        MENU_SELECT = 14,
        NEXT_WAVE = 15,
        SPEED_UP_X2 = 16,
        SPEED_UP_X3 = 17,
        SHOW_PATHS = 18,
        REPLAY_MESSAGE = 19,
        STOP_MESSAGE = 20,
        VERTICAL_MENU_NEXT = 21,
        VERTICAL_MENU_PREV = 22,
        HORIZONTAL_MENU_NEXT = 23,
        HORIZONTAL_MENU_PREV = 24,
        PRIORITY_SWITCH_NEXT = 25,
        PRIORITY_SWITCH_PREV = 26,
        NEXT_TAB = 27,
        PREVIOUS_TAB = 28,
        LEFT_TRIGGER = 29, //For use in the drag and drop on the touch device
        RIGHT_TRIGGER = 30, //For use in the drag and drop on the touch device
        SELECTOR_LEFT = 31, //for selecting bullets during the message in levels 2 or 3
        SELECTOR_RIGHT = 32, //for selecting bullets during the message in levels 2 or 3
        SELECTOR_UP = 33, //same as above
        SELECTOR_DOWN = 34, //same as above
        /// <summary>
        /// The single letter keys are named after their keys, not after what they do.
        /// </summary>
        F = 35,
        P = 36,
        T = 37,
        U = 38,
        D = 39,
        L = 40,
        C = 41,
        A = 42,
        R = 43,
        B = 44,
        X = 45,
        SEND = 46,
        ENEMY_LEFT = 47,
        ENEMY_RIGHT = 48,
        /// <summary>
        /// There is no NUM3, so NUM4 follows NUM2 directly with the value 51.
        /// </summary>
        NUM1 = 49,
        NUM2 = 50,
        NUM4 = 51,
        PLUS_SIGN = 52,
        MINUS_SIGN = 53,
        STRESS_TEST = 54,
        SAFE_ZONE_TOGGLE = 55
    }
}
