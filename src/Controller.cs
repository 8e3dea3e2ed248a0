/*
 * Turns keyboard, mouse and per-player gamepad polling into named ControllerButton actions, with
 * edge detection, timed auto-repeat and a mapping of the mouse pointer into game coordinates. Up
 * to four instances, one per PlayerIndex, are created on demand by the static getters. Each
 * instance holds a current and an old snapshot of every device, plus lookup tables that
 * initDefaultKeys fills. Keyboard and mouse are shared by all instances; only the gamepad is
 * polled per player. Each update the code expects getAllControllerStates to poll, then
 * handleAllBufferedInputs to advance the hold timers and set the repeat flag, then buttonPressed
 * and buttonPressing queries, and last saveOldControllerStates to turn current into old. Skipping
 * the save makes held inputs look newly pressed, and querying before the buffered step reads the
 * repeat flag left from the previous update.
 */
namespace Spoids
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Input.Touch;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Instances are only built by the static getters, which also install the default bindings; the
    /// constructor is private.
    /// </summary>
    internal class Controller
    {
        /// <summary>
        /// Marks a gamepad button as the input being timed for repeat. It is set when a new button
        /// press is seen and cleared when a new stick direction starts or everything is released.
        /// buttonPressed only repeats a gamepad button while this is true.
        /// </summary>
        private bool lastButtonWasGamepad;
        /// <summary>
        /// Marks a left-stick direction as the input being timed for repeat, in the same way
        /// lastButtonWasGamepad marks a button; the two are never both set by
        /// handleBufferedGamePadInput.
        /// </summary>
        private bool lastButtonWasJoystick;
        /// <summary>
        /// True only for the update in which an auto-repeat step fires. handleBufferedInput clears
        /// it first, and buttonPressed treats it as an extra press of the tracked key, button or
        /// stick direction.
        /// </summary>
        private bool repeat;
        /// <summary>
        /// False during the first, longer hold delay and true once that delay has passed, after
        /// which the shorter repeat interval applies.
        /// </summary>
        private bool isRepeating;
        private bool unMovedMouse;
        private GamePadState oldGamePadState;
        private GamePadState currentGamePadState;
        private MouseState oldMouseState;
        private MouseState currentMouseState;
        private TouchCollection oldTouchState;
        private TouchCollection currentTouchState;
        private KeyboardState oldKeyboardState;
        private KeyboardState currentKeyboardState;
        private Vector2 oldMouseLoc;
        private Vector2 currentMouseLoc;
        /// <summary>
        /// Milliseconds the tracked input has been held since it was pressed or since the last
        /// repeat step. Keyboard and gamepad share this field; see handleBufferedInput for how the
        /// two are kept apart.
        /// </summary>
        private int miliSecondsPressed;
        /// <summary>
        /// Stick axes copied from the previous update by saveOldState; the stick edge tests compare
        /// the current axis against these.
        /// </summary>
        private float oldLeftThumbStickX;
        private float oldLeftThumbStickY;
        private float oldRightThumbStickX;
        private float oldRightThumbStickY;
        private int controllerNumber;
        /// <summary>
        /// Selects which gamepad GamePad.GetState polls. checkAndSetControllerThatPressedStart can
        /// point controller 1 at another player's pad.
        /// </summary>
        private PlayerIndex playerNumber;
        /// <summary>
        /// Per-player instances created on demand; the static update helpers skip any that are
        /// still null.
        /// </summary>
        private static Controller controller1;
        private static Controller controller2;
        private static Controller controller3;
        private static Controller controller4;
        private List<Keys> xnaKeys;
        /// <summary>
        /// Every Buttons value except the eight thumbstick directions, filled in the constructor;
        /// the pressed-button scans walk this list.
        /// </summary>
        private List<Buttons> xnaButtons;
        /// <summary>
        /// Key whose hold is timed for keyboard repeat; the latest new key press replaces it.
        /// </summary>
        private Keys lastKeyboardKey;
        /// <summary>
        /// Gamepad button whose hold is timed for repeat, valid only while lastButtonWasGamepad is
        /// true.
        /// </summary>
        private Buttons lastButtonPressed;
        private JoystickIdentifier lastJoystickPressed;
        /// <summary>
        /// Fixed buffers filled by List.CopyTo and paired with count fields. Only the first count
        /// entries are valid; the rest can hold data from earlier updates.
        /// </summary>
        private Buttons[] oldPressedButtons;
        private Buttons[] currentPressedButtons;
        private int numOldPressedButtons;
        private int numCurrentPressedButtons;
        private Buttons[] differenceInButtons;
        private JoystickIdentifier[] differenceInJoysticks;
        private int numDifferentInButtons;
        private int numCurrentJoysticksPressed;
        private int numDifferentJoysticksPressed;
        /// <summary>
        /// Gates every gamepad poll and query in this class; because it is true, those paths always
        /// run.
        /// </summary>
        private static readonly bool testController = true;
        public static bool controllerChosen = false;
        /// <summary>
        /// Action tables keyed by the ControllerButton value cast to int. Only the keyboard table
        /// holds a list, so an action may have several keys but at most one entry in each of the
        /// other tables.
        /// </summary>
        private Dictionary<int, List<Keys>> keyboardButtons;
        private Dictionary<int, MouseButton> mouseButtons;
        private Dictionary<int, Buttons> gamepadButtons;
        private Dictionary<int, GamePadDPad> dpadButtons;
        /// <summary>
        /// Stick bindings: the stick, the axis and a signed threshold for each action.
        /// </summary>
        private Dictionary<int, JoystickValues> thumbStickValues;
        private Dictionary<int, TriggerValues> triggerValues;
        private Dictionary<int, TouchLocation> touchValues;
        private Dictionary<int, int> scrollValues;
        /// <summary>
        /// Scratch lists that the difference helpers reuse and clear. pressedButtons is shared by
        /// three helpers, so its contents only last until the next of them runs.
        /// </summary>
        private List<Keys> newKeyPresses;
        private List<Buttons> pressedButtons;
        private List<JoystickIdentifier> pressedJoysticks;
        private const float joystickMovementPercentage = 0.5f;

        /// <summary>
        /// Seeds the old and current snapshots from the same poll, so the first update sees no
        /// false edges on keys or buttons that are already held.
        /// </summary>
        private Controller(int cNum, PlayerIndex pNum)
        {
            this.controllerNumber = cNum;
            this.playerNumber = pNum;
            this.keyboardButtons = new Dictionary<int, List<Keys>>();
            this.mouseButtons = new Dictionary<int, MouseButton>();
            this.gamepadButtons = new Dictionary<int, Buttons>();
            this.thumbStickValues = new Dictionary<int, JoystickValues>();
            this.triggerValues = new Dictionary<int, TriggerValues>();
            this.scrollValues = new Dictionary<int, int>();
            this.newKeyPresses = new List<Keys>(50);
            this.pressedButtons = new List<Buttons>(50);
            this.pressedJoysticks = new List<JoystickIdentifier>(8);
            this.oldKeyboardState = Keyboard.GetState();
            this.currentKeyboardState = Keyboard.GetState();
            this.oldMouseState = Mouse.GetState();
            this.currentMouseState = Mouse.GetState();
            this.oldGamePadState = GamePad.GetState(pNum);
            this.currentGamePadState = GamePad.GetState(pNum);
            this.oldLeftThumbStickX = 0f;
            this.oldLeftThumbStickY = 0f;
            this.oldRightThumbStickX = 0f;
            this.oldRightThumbStickY = 0f;
            this.oldMouseLoc = new Vector2();
            this.currentMouseLoc = new Vector2();
            // Thumbstick directions are dropped so stick deflection is not counted as a button
            // press; the sticks are tracked separately by getDifferenceInJoysticks. The i-- keeps
            // the index on the element that slides into the removed slot.
            this.xnaButtons = XnaUtility.GetEnumValues<Buttons>();
            for (int i = 0; i < this.xnaButtons.Count; i++)
            {
                Buttons button = this.xnaButtons[i];
                if ((((button == Buttons.LeftThumbstickDown) || (button == Buttons.LeftThumbstickLeft)) || ((button == Buttons.LeftThumbstickRight) || (button == Buttons.LeftThumbstickUp))) || (((button == Buttons.RightThumbstickDown) || (button == Buttons.RightThumbstickLeft)) || ((button == Buttons.RightThumbstickRight) || (button == Buttons.RightThumbstickUp))))
                {
                    this.xnaButtons.RemoveAt(i);
                    i--;
                }
            }
            // Starting tracked inputs. With both last-was flags false, the gamepad one cannot
            // drive a repeat until a real press replaces it.
            this.lastKeyboardKey = Keys.Z;
            this.lastButtonPressed = Buttons.LeftShoulder;
            this.lastButtonWasGamepad = false;
            this.lastButtonWasJoystick = false;
            this.isRepeating = false;
            this.repeat = false;
            this.miliSecondsPressed = 0;
            // Buffers of 100 entries; CopyTo into them needs the pressed lists to stay at or below
            // that length.
            this.oldPressedButtons = new Buttons[100];
            this.currentPressedButtons = new Buttons[100];
            this.differenceInButtons = new Buttons[100];
            this.differenceInJoysticks = new JoystickIdentifier[8];
        }

        /// <summary>
        /// Builds the default bindings. Many keys serve several actions, so one press fires all of
        /// them: Escape reports both BACK and PAUSE, and R reports both REPLAY_MESSAGE and
        /// STOP_MESSAGE. Callers decide which action applies.
        /// </summary>
        private void initDefaultKeys()
        {
            this.registerKeyboardButton(ControllerButton.UP, Keys.Up);
            this.registerKeyboardButton(ControllerButton.DOWN, Keys.Down);
            this.registerKeyboardButton(ControllerButton.VERTICAL_MENU_NEXT, Keys.Down);
            this.registerKeyboardButton(ControllerButton.VERTICAL_MENU_PREV, Keys.Up);
            this.registerKeyboardButton(ControllerButton.HORIZONTAL_MENU_PREV, Keys.Left);
            this.registerKeyboardButton(ControllerButton.HORIZONTAL_MENU_NEXT, Keys.Right);
            this.registerKeyboardButton(ControllerButton.SELECT, Keys.Space);
            this.registerKeyboardButton(ControllerButton.SELECT, Keys.Enter);
            this.registerKeyboardButton(ControllerButton.BACK, Keys.Escape);
            this.registerKeyboardButton(ControllerButton.BACK, Keys.Back);
            this.registerKeyboardButton(ControllerButton.LEFT, Keys.Left);
            this.registerKeyboardButton(ControllerButton.RIGHT, Keys.Right);
            this.registerKeyboardButton(ControllerButton.PAUSE, Keys.Escape);
            this.registerKeyboardButton(ControllerButton.CANCEL, Keys.Back);
            this.registerKeyboardButton(ControllerButton.RIGHT_TRIGGER, Keys.Right);
            this.registerKeyboardButton(ControllerButton.LEFT_TRIGGER, Keys.Left);
            this.registerKeyboardButton(ControllerButton.SELECTOR_UP, Keys.Up);
            this.registerKeyboardButton(ControllerButton.SELECTOR_DOWN, Keys.Down);
            this.registerKeyboardButton(ControllerButton.SELECTOR_LEFT, Keys.Left);
            this.registerKeyboardButton(ControllerButton.SELECTOR_RIGHT, Keys.Right);
            this.registerKeyboardButton(ControllerButton.BUY, Keys.Space);
            this.registerKeyboardButton(ControllerButton.BUY, Keys.Enter);
            this.registerKeyboardButton(ControllerButton.SELL, Keys.Back);
            this.registerKeyboardButton(ControllerButton.UPGRADE, Keys.Space);
            this.registerKeyboardButton(ControllerButton.SPEED_UP_X3, Keys.LeftControl);
            this.registerKeyboardButton(ControllerButton.SHOW_PATHS, Keys.LeftShift);
            this.registerKeyboardButton(ControllerButton.PRIORITY_SWITCH_NEXT, Keys.OemPlus);
            this.registerKeyboardButton(ControllerButton.PRIORITY_SWITCH_PREV, Keys.OemMinus);
            this.registerKeyboardButton(ControllerButton.REPLAY_MESSAGE, Keys.R);
            this.registerKeyboardButton(ControllerButton.STOP_MESSAGE, Keys.R);
            // Mouse bindings only report the click edge in buttonPressed, with no auto-repeat.
            this.registerMouseButton(ControllerButton.MENU_SELECT, MouseButton.LEFT);
            this.registerMouseButton(ControllerButton.BUY, MouseButton.LEFT);
            this.registerMouseButton(ControllerButton.SELL, MouseButton.RIGHT);
            this.registerMouseButton(ControllerButton.CANCEL, MouseButton.RIGHT);
            this.registerMouseButton(ControllerButton.SPEED_UP_X3, MouseButton.MIDDLE);
            // A positive offset fires when the wheel value rises by at least that much in one
            // update, and a negative offset when it falls by at least that much; buttonPressed has
            // a worked trace.
            this.registerScrollValue(ControllerButton.VERTICAL_MENU_PREV, 120);
            this.registerScrollValue(ControllerButton.VERTICAL_MENU_NEXT, -120);
            this.registerScrollValue(ControllerButton.PRIORITY_SWITCH_NEXT, 120);
            this.registerScrollValue(ControllerButton.PRIORITY_SWITCH_PREV, -120);
            this.registerScrollValue(ControllerButton.HORIZONTAL_MENU_NEXT, -120);
            this.registerScrollValue(ControllerButton.HORIZONTAL_MENU_PREV, 120);
            this.registerGamepadButton(ControllerButton.UP, Buttons.DPadUp);
            this.registerGamepadButton(ControllerButton.DOWN, Buttons.DPadDown);
            this.registerGamepadButton(ControllerButton.VERTICAL_MENU_NEXT, Buttons.DPadDown);
            this.registerGamepadButton(ControllerButton.VERTICAL_MENU_PREV, Buttons.DPadUp);
            this.registerGamepadButton(ControllerButton.HORIZONTAL_MENU_NEXT, Buttons.DPadRight);
            this.registerGamepadButton(ControllerButton.HORIZONTAL_MENU_PREV, Buttons.DPadLeft);
            this.registerGamepadButton(ControllerButton.SELECT, Buttons.A);
            this.registerGamepadButton(ControllerButton.CANCEL, Buttons.B);
            this.registerGamepadButton(ControllerButton.STOP_MESSAGE, Buttons.X);
            this.registerGamepadButton(ControllerButton.REPLAY_MESSAGE, Buttons.X);
            this.registerGamepadButton(ControllerButton.BACK, Buttons.Back);
            this.registerGamepadButton(ControllerButton.LEFT, Buttons.DPadLeft);
            this.registerGamepadButton(ControllerButton.RIGHT, Buttons.DPadRight);
            this.registerGamepadButton(ControllerButton.PAUSE2, Buttons.Back);
            this.registerGamepadButton(ControllerButton.PAUSE, Buttons.Start);
            this.registerGamepadButton(ControllerButton.START, Buttons.Start);
            this.registerGamepadButton(ControllerButton.F, Buttons.X);
            this.registerGamepadButton(ControllerButton.U, Buttons.B);
            this.registerGamepadButton(ControllerButton.T, Buttons.A);
            this.registerGamepadButton(ControllerButton.LEFT_TRIGGER, Buttons.LeftTrigger);
            this.registerGamepadButton(ControllerButton.RIGHT_TRIGGER, Buttons.RightTrigger);
            this.registerGamepadButton(ControllerButton.SELECTOR_UP, Buttons.DPadUp);
            this.registerGamepadButton(ControllerButton.SELECTOR_DOWN, Buttons.DPadDown);
            this.registerGamepadButton(ControllerButton.SELECTOR_LEFT, Buttons.DPadLeft);
            this.registerGamepadButton(ControllerButton.SELECTOR_RIGHT, Buttons.DPadRight);
            this.registerGamepadButton(ControllerButton.BUY, Buttons.A);
            this.registerGamepadButton(ControllerButton.SELL, Buttons.B);
            this.registerGamepadButton(ControllerButton.UPGRADE, Buttons.X);
            this.registerGamepadButton(ControllerButton.SHOW_PATHS, Buttons.LeftTrigger);
            this.registerGamepadButton(ControllerButton.PRIORITY_SWITCH_NEXT, Buttons.RightShoulder);
            this.registerGamepadButton(ControllerButton.PRIORITY_SWITCH_PREV, Buttons.LeftShoulder);
            this.registerGamepadButton(ControllerButton.NEXT_TAB, Buttons.RightShoulder);
            this.registerGamepadButton(ControllerButton.PREVIOUS_TAB, Buttons.LeftShoulder);
            // The sign of the threshold picks the direction. 0.5 fires when the axis rises to 0.5
            // or more, and -0.5 fires when it falls to -0.5 or less.
            this.registerGamepadJoystick(ControllerButton.UP, Joystick.LEFT, JoystickAxis.Y, 0.5f);
            this.registerGamepadJoystick(ControllerButton.DOWN, Joystick.LEFT, JoystickAxis.Y, -0.5f);
            this.registerGamepadJoystick(ControllerButton.LEFT, Joystick.LEFT, JoystickAxis.X, -0.5f);
            this.registerGamepadJoystick(ControllerButton.RIGHT, Joystick.LEFT, JoystickAxis.X, 0.5f);
            this.registerGamepadJoystick(ControllerButton.VERTICAL_MENU_NEXT, Joystick.LEFT, JoystickAxis.Y, -0.5f);
            this.registerGamepadJoystick(ControllerButton.VERTICAL_MENU_PREV, Joystick.LEFT, JoystickAxis.Y, 0.5f);
            this.registerGamepadJoystick(ControllerButton.HORIZONTAL_MENU_PREV, Joystick.LEFT, JoystickAxis.X, -0.5f);
            this.registerGamepadJoystick(ControllerButton.HORIZONTAL_MENU_NEXT, Joystick.LEFT, JoystickAxis.X, 0.5f);
            // Right-trigger ranges (leftTrigger is false), with the lower bound exclusive and the
            // upper bound inclusive. A value of 0.5 gives SPEED_UP_X2, 0.9 gives SPEED_UP_X3, and
            // exactly 0.725 gives X2 only. Only buttonPressing reads these.
            this.registerTriggerValue(ControllerButton.SPEED_UP_X2, false, 0.05f, 0.725f);
            this.registerTriggerValue(ControllerButton.SPEED_UP_X3, false, 0.725f, 1f);
        }

        /// <summary>
        /// Polls the keyboard, the mouse and this player's gamepad into the current snapshot, then
        /// recomputes the game-space mouse location. It must run before the buffered step and the
        /// queries of the same update.
        /// </summary>
        public void getControllerState()
        {
            this.currentKeyboardState = Keyboard.GetState();
            this.currentMouseState = Mouse.GetState();
            // While the game window is inactive, the pointer position is held at the previous one
            // but the buttons and wheel are kept. Moving the pointer over other windows therefore
            // does not move the in-game cursor.
            if (!XnaUtility.isGameActive())
            {
                this.currentMouseLoc = this.oldMouseLoc;
                this.currentMouseState = new MouseState(this.oldMouseState.X, this.oldMouseState.Y, this.currentMouseState.ScrollWheelValue, this.currentMouseState.LeftButton, this.currentMouseState.MiddleButton, this.currentMouseState.RightButton, this.currentMouseState.XButton1, this.currentMouseState.XButton2);
            }
            this.calculateInGameMouseLocation();
            if (testController)
            {
                this.currentGamePadState = GamePad.GetState(this.playerNumber);
            }
        }

        /// <summary>
        /// Returns the keys that are down now but were up in the old snapshot: old {Left} with
        /// current {Left, Space} gives {Space}. The returned array is a copy; the backing list is
        /// reused.
        /// </summary>
        private Keys[] getDifferenceInKeys()
        {
            this.newKeyPresses.Clear();
            Keys[] pressedKeys = this.oldKeyboardState.GetPressedKeys();
            foreach (Keys key in this.currentKeyboardState.GetPressedKeys())
            {
                if (!pressedKeys.Contains<Keys>(key))
                {
                    this.newKeyPresses.Add(key);
                }
            }
            return this.newKeyPresses.ToArray();
        }

        /// <summary>
        /// Scans the filtered button list against a snapshot and stores the hits and their count in
        /// the old buffers. getCurrentPressedButtons does the same for the current buffers.
        /// </summary>
        private void getOldPressedButtons(GamePadState state)
        {
            this.pressedButtons.Clear();
            for (int i = 0; i < this.xnaButtons.Count; i++)
            {
                Buttons button = this.xnaButtons[i];
                if (state.IsButtonDown(button))
                {
                    this.pressedButtons.Add(button);
                }
            }
            this.pressedButtons.CopyTo(this.oldPressedButtons);
            this.numOldPressedButtons = this.pressedButtons.Count;
        }

        private void getCurrentPressedButtons(GamePadState state)
        {
            this.pressedButtons.Clear();
            foreach (Buttons button in this.xnaButtons)
            {
                if (state.IsButtonDown(button))
                {
                    this.pressedButtons.Add(button);
                }
            }
            this.pressedButtons.CopyTo(this.currentPressedButtons);
            this.numCurrentPressedButtons = this.pressedButtons.Count;
        }

        /// <summary>
        /// Finds the buttons that are down now but were not before, kept in scan order: old {A}
        /// with current {A, X} gives differenceInButtons {X} and a count of 1. Both the old and the
        /// current lists are rebuilt from the snapshots on each call.
        /// </summary>
        private void getDifferenceInButtons()
        {
            this.getOldPressedButtons(this.oldGamePadState);
            this.getCurrentPressedButtons(this.currentGamePadState);
            this.pressedButtons.Clear();
            for (int i = 0; i < this.numCurrentPressedButtons; i++)
            {
                Buttons button = this.currentPressedButtons[i];
                bool found = false;
                for (int j = 0; j < this.numOldPressedButtons; j++)
                {
                    if (this.oldPressedButtons[j] == button)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    this.pressedButtons.Add(button);
                }
            }
            this.numDifferentInButtons = this.pressedButtons.Count;
            this.pressedButtons.CopyTo(this.differenceInButtons);
        }

        /// <summary>
        /// Only the left stick counts here. numCurrentJoysticksPressed is how many of its four
        /// directions sit past 0.5 now, at most one per axis. pressedJoysticks holds the directions
        /// that just crossed the threshold: X going from 0.2 to 0.7 adds LEFT_STICK_RIGHT, while
        /// 0.6 to 0.7 adds nothing.
        /// </summary>
        private void getDifferenceInJoysticks()
        {
            this.pressedJoysticks.Clear();
            this.numCurrentJoysticksPressed = 0;
            if (this.getCurrentJoystickValue(Joystick.LEFT, JoystickAxis.X) >= 0.5f)
            {
                this.numCurrentJoysticksPressed++;
                if (this.oldLeftThumbStickX < 0.5f)
                {
                    this.pressedJoysticks.Add(JoystickIdentifier.LEFT_STICK_RIGHT);
                }
            }
            if (this.getCurrentJoystickValue(Joystick.LEFT, JoystickAxis.X) <= -0.5f)
            {
                this.numCurrentJoysticksPressed++;
                if (this.oldLeftThumbStickX > -0.5f)
                {
                    this.pressedJoysticks.Add(JoystickIdentifier.LEFT_STICK_LEFT);
                }
            }
            if (this.getCurrentJoystickValue(Joystick.LEFT, JoystickAxis.Y) >= 0.5f)
            {
                this.numCurrentJoysticksPressed++;
                if (this.oldLeftThumbStickY < 0.5f)
                {
                    this.pressedJoysticks.Add(JoystickIdentifier.LEFT_STICK_UP);
                }
            }
            if (this.getCurrentJoystickValue(Joystick.LEFT, JoystickAxis.Y) <= -0.5f)
            {
                this.numCurrentJoysticksPressed++;
                if (this.oldLeftThumbStickY > -0.5f)
                {
                    this.pressedJoysticks.Add(JoystickIdentifier.LEFT_STICK_DOWN);
                }
            }
            this.numDifferentJoysticksPressed = this.pressedJoysticks.Count;
            // The buffer holds eight entries, and at most two are added per call because each axis
            // can only be past one end.
            this.pressedJoysticks.CopyTo(this.differenceInJoysticks);
        }

        /// <summary>
        /// Maps the window pixel position to game coordinates with y pointing up. percentX is
        /// x/width and percentY works out as 1 - y/height. For a height of 600, y 0 gives 1, y 600
        /// gives 0 and y 150 gives 0.75.
        /// </summary>
        private void calculateInGameMouseLocation()
        {
            Vector2 mousePos;
            mousePos.X = this.currentMouseState.X;
            mousePos.Y = this.currentMouseState.Y;
            float offsetY = mousePos.Y - (XnaUtility.windowHeight() * 0.5f);
            float flippedY = (XnaUtility.windowHeight() * 0.5f) - offsetY;
            float percentY = flippedY / XnaUtility.windowHeight();
            float percentX = mousePos.X / XnaUtility.windowWidth();
            // Extra game-space width and height exposed by the overscan scale. A scale of 0.8
            // gives 1/0.8 = 1.25, so the extra is a quarter of COORD_WIDTH; a scale of 1 gives
            // none.
            float overscanWidth = ((1f / XnaUtility.defaultOverscanScaleX) * ScreenConstants.COORD_WIDTH) - ScreenConstants.COORD_WIDTH;
            float overscanHeight = ((1f / XnaUtility.defaultOverscanScaleY) * ScreenConstants.COORD_HEIGHT) - ScreenConstants.COORD_HEIGHT;
            // The mapped span starts half the overscan before LEFT_X and BOTTOM_Y and is widened
            // by the full overscan, so the extra area is split evenly on both sides.
            // setMouseLocation applies the inverse.
            this.currentMouseLoc = new Vector2(ScreenConstants.LEFT_X - (overscanWidth / 2f) + (percentX * (XnaUtility.coordWidthSize() + overscanWidth)), ScreenConstants.BOTTOM_Y - (overscanHeight / 2f) + (percentY * (XnaUtility.coordHeightSize() + overscanHeight)));
        }

        /// <summary>
        /// Runs the gamepad and keyboard repeat timers, which share one counter and one flag,
        /// without either pass seeing the other's changes within an update. The gamepad pass runs
        /// first on the saved values and its results are stashed. The keyboard pass then runs on
        /// the restored values, and the two results are merged. repeat is cleared only here, so
        /// afterwards it is true if either pass fired.
        /// </summary>
        public void handleBufferedInput(int miliSeconds)
        {
            this.repeat = false;
            int savedMiliSeconds = this.miliSecondsPressed;
            bool savedRepeating = this.isRepeating;
            if (testController)
            {
                this.handleBufferedGamePadInput(miliSeconds);
            }
            bool gamepadRepeating = this.isRepeating;
            int gamepadMiliSeconds = this.miliSecondsPressed;
            this.miliSecondsPressed = savedMiliSeconds;
            this.isRepeating = savedRepeating;
            this.handleBufferedKeyInput(miliSeconds);
            // Merge step: the result is repeating if either source is, and the longer elapsed time
            // is kept; gamepad 120 with keyboard 30 leaves 120.
            this.isRepeating |= gamepadRepeating;
            this.miliSecondsPressed = Math.Max(gamepadMiliSeconds, this.miliSecondsPressed);
        }

        /// <summary>
        /// Keyboard auto-repeat. A new key restarts the timer and becomes the tracked key. Holding
        /// it fires the first repeat after more than 400 ms and then about every 50 ms. With 16 ms
        /// updates, the first repeat comes on the 26th held update (416 ms) and then every fourth
        /// update (64 ms). Releasing every key resets the timer.
        /// </summary>
        public void handleBufferedKeyInput(int miliSeconds)
        {
            if (this.currentKeyboardState.GetPressedKeys().Length == 0)
            {
                this.miliSecondsPressed = 0;
                this.isRepeating = false;
            }
            else if (this.getDifferenceInKeys().Length > 0)
            {
                this.miliSecondsPressed = 0;
                this.isRepeating = false;
                // When several keys go down in the same update, the last one in GetPressedKeys
                // order is tracked.
                this.lastKeyboardKey = this.getDifferenceInKeys().Last<Keys>();
            }
            else if (this.currentKeyboardState.IsKeyDown(this.lastKeyboardKey))
            {
                this.miliSecondsPressed += miliSeconds;
                if ((this.miliSecondsPressed > 400) && !this.isRepeating)
                {
                    this.repeat = true;
                    this.isRepeating = true;
                    this.miliSecondsPressed = 0;
                }
                else if (this.isRepeating && (this.miliSecondsPressed > 50))
                {
                    this.repeat = true;
                    this.miliSecondsPressed = 0;
                }
            }
        }

        /// <summary>
        /// Gamepad auto-repeat, shaped like the keyboard version. A newly pressed button or a newly
        /// crossed left-stick direction restarts the timer and becomes the tracked input. A held
        /// button repeats after more than 350 ms and then every 50 ms; a held stick direction
        /// repeats after more than 350 ms and then every 40 ms.
        /// </summary>
        public void handleBufferedGamePadInput(int miliSeconds)
        {
            this.getDifferenceInButtons();
            this.getDifferenceInJoysticks();
            if ((this.numCurrentPressedButtons == 1) && (this.numOldPressedButtons == 0))
            {
                this.numOldPressedButtons = this.numCurrentPressedButtons - 1;
            }
            // Nothing is held on the pad, so the timer and both source flags are cleared.
            if ((this.numCurrentPressedButtons == 0) && (this.numCurrentJoysticksPressed == 0))
            {
                this.miliSecondsPressed = 0;
                this.isRepeating = false;
                this.lastButtonWasGamepad = false;
                this.lastButtonWasJoystick = false;
                // A value that no default gamepad binding uses, set together with
                // lastButtonWasGamepad being false.
                this.lastButtonPressed = Buttons.RightThumbstickRight;
            }
            else if (this.numDifferentInButtons <= 0)
            {
                if (this.numDifferentJoysticksPressed > 0)
                {
                    this.miliSecondsPressed = 0;
                    this.isRepeating = false;
                    // If two directions begin together, the last one added wins, which is the Y
                    // direction when both axes cross in the same update.
                    this.lastJoystickPressed = this.differenceInJoysticks[this.numDifferentJoysticksPressed - 1];
                    this.lastButtonWasGamepad = false;
                    this.lastButtonWasJoystick = true;
                }
                else if (this.currentGamePadState.IsButtonDown(this.lastButtonPressed) && this.lastButtonWasGamepad)
                {
                    this.miliSecondsPressed += miliSeconds;
                    if ((this.miliSecondsPressed > 350) && !this.isRepeating)
                    {
                        this.repeat = true;
                        this.isRepeating = true;
                        this.miliSecondsPressed = 0;
                    }
                    else if (this.isRepeating && (this.miliSecondsPressed > 50))
                    {
                        this.repeat = true;
                        this.miliSecondsPressed = 0;
                    }
                }
                else if (this.lastButtonWasJoystick)
                {
                    if (this.lastJoystickPressed == JoystickIdentifier.LEFT_STICK_DOWN)
                    {
                        if (this.getCurrentJoystickValue(Joystick.LEFT, JoystickAxis.Y) <= -0.5f)
                        {
                            this.miliSecondsPressed += miliSeconds;
                            if ((this.miliSecondsPressed > 350) && !this.isRepeating)
                            {
                                this.repeat = true;
                                this.isRepeating = true;
                                this.miliSecondsPressed = 0;
                            }
                            else if (this.isRepeating && (this.miliSecondsPressed > 40))
                            {
                                this.repeat = true;
                                this.miliSecondsPressed = 0;
                            }
                        }
                    }
                    else if (this.lastJoystickPressed == JoystickIdentifier.LEFT_STICK_LEFT)
                    {
                        if (this.getCurrentJoystickValue(Joystick.LEFT, JoystickAxis.X) <= -0.5f)
                        {
                            this.miliSecondsPressed += miliSeconds;
                            if ((this.miliSecondsPressed > 350) && !this.isRepeating)
                            {
                                this.repeat = true;
                                this.isRepeating = true;
                                this.miliSecondsPressed = 0;
                            }
                            else if (this.isRepeating && (this.miliSecondsPressed > 40))
                            {
                                this.repeat = true;
                                this.miliSecondsPressed = 0;
                            }
                        }
                    }
                    else if (this.lastJoystickPressed == JoystickIdentifier.LEFT_STICK_UP)
                    {
                        if (this.getCurrentJoystickValue(Joystick.LEFT, JoystickAxis.Y) >= 0.5f)
                        {
                            this.miliSecondsPressed += miliSeconds;
                            if ((this.miliSecondsPressed > 350) && !this.isRepeating)
                            {
                                this.repeat = true;
                                this.isRepeating = true;
                                this.miliSecondsPressed = 0;
                            }
                            else if (this.isRepeating && (this.miliSecondsPressed > 40))
                            {
                                this.repeat = true;
                                this.miliSecondsPressed = 0;
                            }
                        }
                    }
                    else if ((this.lastJoystickPressed == JoystickIdentifier.LEFT_STICK_RIGHT) && (this.getCurrentJoystickValue(Joystick.LEFT, JoystickAxis.X) >= 0.5f))
                    {
                        this.miliSecondsPressed += miliSeconds;
                        if ((this.miliSecondsPressed > 350) && !this.isRepeating)
                        {
                            this.repeat = true;
                            this.isRepeating = true;
                            this.miliSecondsPressed = 0;
                        }
                        else if (this.isRepeating && (this.miliSecondsPressed > 40))
                        {
                            this.repeat = true;
                            this.miliSecondsPressed = 0;
                        }
                    }
                }
            }
            else
            {
                this.miliSecondsPressed = 0;
                this.isRepeating = false;
                this.lastButtonPressed = this.differenceInButtons[this.numDifferentInButtons - 1];
                this.lastButtonWasGamepad = true;
                this.lastButtonWasJoystick = false;
            }
        }

        /// <summary>
        /// Turns the current snapshot into the old one for the next update's edge tests. It must
        /// run after all queries for the update, because buttonPressed compares old with current.
        /// </summary>
        public void saveOldState()
        {
            this.oldKeyboardState = this.currentKeyboardState;
            this.oldMouseState = this.currentMouseState;
            this.oldGamePadState = this.currentGamePadState;
            // Stick axes are copied out as floats for getOldJoystickValue and the stick edge
            // tests.
            this.oldLeftThumbStickX = this.currentGamePadState.ThumbSticks.Left.X;
            this.oldLeftThumbStickY = this.currentGamePadState.ThumbSticks.Left.Y;
            this.oldRightThumbStickX = this.currentGamePadState.ThumbSticks.Right.X;
            this.oldRightThumbStickY = this.currentGamePadState.ThumbSticks.Right.Y;
            this.oldMouseLoc = this.currentMouseLoc;
            this.oldTouchState = this.currentTouchState;
        }

        /// <summary>
        /// Appends to the action's key list and creates the list on first use, so repeated calls
        /// add keys rather than replace them.
        /// </summary>
        private void registerKeyboardButton(ControllerButton button, Keys key)
        {
            if (!this.keyboardButtons.ContainsKey((int)button))
            {
                this.keyboardButtons.Add((int)button, new List<Keys>());
            }
            this.keyboardButtons[(int)button].Add(key);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a second binding for the same action, so each
        /// action has at most one mouse button. The same holds for the other single-value
        /// registrations below.
        /// </summary>
        private void registerMouseButton(ControllerButton button, MouseButton mouse)
        {
            this.mouseButtons.Add((int)button, mouse);
        }

        private void registerGamepadButton(ControllerButton button, Buttons gpButton)
        {
            this.gamepadButtons.Add((int)button, gpButton);
        }

        private void registerGamepadJoystick(ControllerButton button, Joystick stick, JoystickAxis axis, float percentToTrigger)
        {
            this.thumbStickValues.Add((int)button, new JoystickValues(stick, axis, percentToTrigger));
        }

        private void registerTouchValue(ControllerButton button, TouchLocation loc)
        {
            this.touchValues.Add((int)button, loc);
        }

        private void registerScrollValue(ControllerButton button, int scrollOffset)
        {
            this.scrollValues.Add((int)button, scrollOffset);
        }

        /// <summary>
        /// When buttonPressing tests the trigger, minValue is exclusive and maxValue is inclusive.
        /// </summary>
        private void registerTriggerValue(ControllerButton button, bool leftTrigger, float minValue, float maxValue)
        {
            this.triggerValues.Add((int)button, new TriggerValues(leftTrigger, minValue, maxValue));
        }

        /// <summary>
        /// Reads a stick axis as stored by saveOldState; this is the previous-update counterpart of
        /// getCurrentJoystickValue.
        /// </summary>
        private float getOldJoystickValue(Joystick joy, JoystickAxis axis)
        {
            if (joy == Joystick.LEFT)
            {
                if (axis == JoystickAxis.X)
                {
                    return this.oldLeftThumbStickX;
                }
                if (axis == JoystickAxis.Y)
                {
                    return this.oldLeftThumbStickY;
                }
            }
            else if (joy == Joystick.RIGHT)
            {
                if (axis == JoystickAxis.X)
                {
                    return this.oldRightThumbStickX;
                }
                if (axis == JoystickAxis.Y)
                {
                    return this.oldRightThumbStickY;
                }
            }
            return this.oldRightThumbStickY;
        }

        /// <summary>
        /// Reads one axis of a stick from the current gamepad snapshot, in the range -1 to 1, with
        /// up positive on Y.
        /// </summary>
        public float getCurrentJoystickValue(Joystick joy, JoystickAxis axis)
        {
            if (joy != Joystick.LEFT)
            {
                if (joy == Joystick.RIGHT)
                {
                    if (axis != JoystickAxis.X)
                    {
                        if (axis == JoystickAxis.Y)
                        {
                            return this.currentGamePadState.ThumbSticks.Right.Y;
                        }
                    }
                    else
                    {
                        return this.currentGamePadState.ThumbSticks.Right.X;
                    }
                }
                return this.currentGamePadState.ThumbSticks.Right.Y;
            }
            if (axis != JoystickAxis.X)
            {
                if (axis == JoystickAxis.Y)
                {
                    return this.currentGamePadState.ThumbSticks.Left.Y;
                }
                return this.currentGamePadState.ThumbSticks.Right.Y;
            }
            return this.currentGamePadState.ThumbSticks.Left.X;
        }

        /// <summary>
        /// Only LEFT and RIGHT are tested by name; any other value returns the middle button.
        /// </summary>
        private ButtonState getMouseButton(MouseState state, MouseButton button)
        {
            if (button == MouseButton.LEFT)
            {
                return state.LeftButton;
            }
            if (button == MouseButton.RIGHT)
            {
                return state.RightButton;
            }
            return state.MiddleButton;
        }

        /// <summary>
        /// Compares the raw pixel positions of this update and the last; because they are integers,
        /// a one-pixel change exceeds 0.5.
        /// </summary>
        public bool didMouseMove()
        {
            return ((XnaUtility.isGameActive() && (Math.Abs((float)(this.currentMouseState.X - this.oldMouseState.X)) > 0.5f)) || (Math.Abs((float)(this.currentMouseState.Y - this.oldMouseState.Y)) > 0.5f));
        }

        /// <summary>
        /// Game-space location computed in getControllerState, or set by setMouseLocation or
        /// unMoveMouse.
        /// </summary>
        public Vector2 getMouseLocation()
        {
            return this.currentMouseLoc;
        }

        /// <summary>
        /// Game-space movement since the last saveOldState. It reads zero right after
        /// setMouseLocation, which writes both locations.
        /// </summary>
        public Vector2 getRelativeMouseMovement()
        {
            return new Vector2(this.currentMouseLoc.X - this.oldMouseLoc.X, this.currentMouseLoc.Y - this.oldMouseLoc.Y);
        }

        /// <summary>
        /// Reverts this update's pointer motion. The game location, the snapshot and the system
        /// cursor go back to the old pixel position, while the buttons and wheel keep their current
        /// values. It does this only when the game is active.
        /// </summary>
        public void unMoveMouse()
        {
            if (XnaUtility.isGameActive())
            {
                this.currentMouseLoc = this.oldMouseLoc;
                this.currentMouseState = new MouseState(this.oldMouseState.X, this.oldMouseState.Y, this.currentMouseState.ScrollWheelValue, this.currentMouseState.LeftButton, this.currentMouseState.MiddleButton, this.currentMouseState.RightButton, this.currentMouseState.XButton1, this.currentMouseState.XButton2);
                Mouse.SetPosition(this.oldMouseState.X, this.oldMouseState.Y);
            }
        }

        /// <summary>
        /// Inverse of calculateInGameMouseLocation. It subtracts the overscan-shifted origin,
        /// divides by the widened span to get fractions, scales them to window pixels, then flips y
        /// as height - y. With a height of 600, a fraction of 0.75 gives 450, then 600 - 450 = 150
        /// from the top.
        /// </summary>
        public void setMouseLocation(Vector2 loc)
        {
            if (XnaUtility.isGameActive())
            {
                this.currentMouseLoc = loc;
                this.oldMouseLoc = loc;
                float overscanWidth = ((1f / XnaUtility.defaultOverscanScaleX) * ScreenConstants.COORD_WIDTH) - ScreenConstants.COORD_WIDTH;
                float overscanHeight = ((1f / XnaUtility.defaultOverscanScaleY) * ScreenConstants.COORD_HEIGHT) - ScreenConstants.COORD_HEIGHT;
                loc.X -= ScreenConstants.LEFT_X - (overscanWidth / 2f);
                loc.Y -= ScreenConstants.BOTTOM_Y - (overscanHeight / 2f);
                loc.X /= XnaUtility.coordWidthSize() + overscanWidth;
                loc.Y /= XnaUtility.coordHeightSize() + overscanHeight;
                loc.X *= XnaUtility.windowWidth();
                loc.Y *= XnaUtility.windowHeight();
                loc.Y -= XnaUtility.windowHeight();
                loc.Y *= -1f;
                // The snapshot is updated too, so the next saveOldState stores the new pixel
                // position; rounding matches the integer pixels Mouse.SetPosition takes.
                this.currentMouseState = new MouseState((int)Math.Round((double)loc.X), (int)Math.Round((double)loc.Y), this.currentMouseState.ScrollWheelValue, this.currentMouseState.LeftButton, this.currentMouseState.MiddleButton, this.currentMouseState.RightButton, this.currentMouseState.XButton1, this.currentMouseState.XButton2);
                Mouse.SetPosition((int)Math.Round((double)loc.X), (int)Math.Round((double)loc.Y));
            }
        }

        /// <summary>
        /// Edge query: true in the update an action's input goes from up to down, or on an
        /// auto-repeat step of the tracked key, button or left-stick direction. Sources are tried
        /// in the order keyboard, mouse, wheel, gamepad button, stick, and the !pressed guards stop
        /// at the first hit. It returns false while the game is inactive.
        /// </summary>
        public bool buttonPressed(ControllerButton button)
        {
            if (!XnaUtility.isGameActive())
            {
                return false;
            }
            bool pressed = false;
            if (this.keyboardButtons.ContainsKey((int)button))
            {
                List<Keys> list = this.keyboardButtons[(int)button];
                foreach (Keys key in list)
                {
                    // The repeat path needs the key to be the tracked lastKeyboardKey and needs
                    // the repeat flag that handleBufferedInput set in this update.
                    if ((!this.oldKeyboardState.IsKeyDown(key) && this.currentKeyboardState.IsKeyDown(key)) || ((this.currentKeyboardState.IsKeyDown(key) && (key == this.lastKeyboardKey)) && this.repeat))
                    {
                        pressed = true;
                    }
                }
            }
            if ((!pressed && this.mouseButtons.ContainsKey((int)button)) && ((this.getMouseButton(this.oldMouseState, this.mouseButtons[(int)button]) == ButtonState.Released) && (this.getMouseButton(this.currentMouseState, this.mouseButtons[(int)button]) == ButtonState.Pressed)))
            {
                pressed = true;
            }
            // Tests the change in the cumulative wheel value since the last update. For a negative
            // offset both numbers are negated, so one >= test covers both directions. A delta of
            // -240 with offset -120 becomes 240 >= 120 and fires, while a delta of +120 becomes
            // -120 >= 120 and does not.
            if (!pressed && this.scrollValues.ContainsKey((int)button))
            {
                int scrollDelta = this.currentMouseState.ScrollWheelValue - this.oldMouseState.ScrollWheelValue;
                int scrollOffset = this.scrollValues[(int)button];
                if (scrollOffset < 0)
                {
                    scrollDelta *= -1;
                    scrollOffset *= -1;
                }
                if (scrollDelta >= scrollOffset)
                {
                    pressed = true;
                }
            }
            if (testController)
            {
                if (!pressed && this.gamepadButtons.ContainsKey((int)button))
                {
                    Buttons gpButton = this.gamepadButtons[(int)button];
                    // A gamepad repeat also needs lastButtonWasGamepad, so a stick-driven repeat
                    // cannot fire a button binding that equals a stale lastButtonPressed.
                    if ((!this.oldGamePadState.IsButtonDown(gpButton) && this.currentGamePadState.IsButtonDown(gpButton)) || ((this.currentGamePadState.IsButtonDown(gpButton) && (gpButton == this.lastButtonPressed)) && (this.repeat && this.lastButtonWasGamepad)))
                    {
                        pressed = true;
                    }
                }
                if (!pressed && this.thumbStickValues.ContainsKey((int)button))
                {
                    JoystickValues values = this.thumbStickValues[(int)button];
                    // A positive threshold fires when the axis crosses up to it. A zero or
                    // negative threshold takes the else branches and fires when the axis crosses
                    // down to it.
                    if (values.percentToTrigger > 0f)
                    {
                        if ((this.getOldJoystickValue(values.stick, values.axis) < values.percentToTrigger) && (this.getCurrentJoystickValue(values.stick, values.axis) >= values.percentToTrigger))
                        {
                            pressed = true;
                        }
                        else if (((this.getCurrentJoystickValue(values.stick, values.axis) >= values.percentToTrigger) && this.lastButtonWasJoystick) && (this.repeat && ((((values.stick == Joystick.LEFT) && (values.axis == JoystickAxis.X)) && (this.lastJoystickPressed == JoystickIdentifier.LEFT_STICK_RIGHT)) || (((values.stick == Joystick.LEFT) && (values.axis == JoystickAxis.Y)) && (this.lastJoystickPressed == JoystickIdentifier.LEFT_STICK_UP)))))
                        {
                            pressed = true;
                        }
                    }
                    else if ((this.getOldJoystickValue(values.stick, values.axis) > values.percentToTrigger) && (this.getCurrentJoystickValue(values.stick, values.axis) <= values.percentToTrigger))
                    {
                        pressed = true;
                    }
                    else if (((this.getCurrentJoystickValue(values.stick, values.axis) <= values.percentToTrigger) && this.lastButtonWasJoystick) && (this.repeat && ((((values.stick == Joystick.LEFT) && (values.axis == JoystickAxis.X)) && (this.lastJoystickPressed == JoystickIdentifier.LEFT_STICK_LEFT)) || (((values.stick == Joystick.LEFT) && (values.axis == JoystickAxis.Y)) && (this.lastJoystickPressed == JoystickIdentifier.LEFT_STICK_DOWN)))))
                    {
                        pressed = true;
                    }
                }
            }
            return pressed;
        }

        /// <summary>
        /// Level query: true while any bound key, mouse button or gamepad button is held, a stick
        /// is past its threshold, or a trigger is in its range. Unlike buttonPressed it ignores the
        /// wheel and the repeat flag, and it is the only query that reads trigger ranges. It
        /// returns false while the game is inactive.
        /// </summary>
        public bool buttonPressing(ControllerButton button)
        {
            if (!XnaUtility.isGameActive())
            {
                return false;
            }
            bool pressing = false;
            if (this.keyboardButtons.ContainsKey((int)button))
            {
                List<Keys> list = this.keyboardButtons[(int)button];
                foreach (Keys key in list)
                {
                    if (this.currentKeyboardState.IsKeyDown(key))
                    {
                        pressing = true;
                    }
                }
            }
            if ((!pressing && this.mouseButtons.ContainsKey((int)button)) && (this.getMouseButton(this.currentMouseState, this.mouseButtons[(int)button]) == ButtonState.Pressed))
            {
                pressing = true;
            }
            if (((testController && !pressing) && this.gamepadButtons.ContainsKey((int)button)) && this.currentGamePadState.IsButtonDown(this.gamepadButtons[(int)button]))
            {
                pressing = true;
            }
            if ((testController && !pressing) && this.thumbStickValues.ContainsKey((int)button))
            {
                JoystickValues values = this.thumbStickValues[(int)button];
                if (values.percentToTrigger > 0f)
                {
                    if (this.getCurrentJoystickValue(values.stick, values.axis) >= values.percentToTrigger)
                    {
                        pressing = true;
                    }
                }
                else if (this.getCurrentJoystickValue(values.stick, values.axis) <= values.percentToTrigger)
                {
                    pressing = true;
                }
            }
            if ((testController && !pressing) && this.triggerValues.ContainsKey((int)button))
            {
                TriggerValues trigger = this.triggerValues[(int)button];
                // The lower bound is exclusive and the upper inclusive, so two adjacent ranges
                // that share a bound never both match.
                if (trigger.leftTrigger && ((this.currentGamePadState.Triggers.Left > trigger.minValue) && (this.currentGamePadState.Triggers.Left <= trigger.maxValue)))
                {
                    pressing = true;
                }
                else if (((!trigger.leftTrigger && (this.currentGamePadState.Triggers.Right > trigger.minValue)) && (this.currentGamePadState.Triggers.Right <= trigger.maxValue)))
                {
                    pressing = true;
                }
            }
            return pressing;
        }

        /// <summary>
        /// Creates the instance on the first call and installs the default bindings; later calls
        /// return the same object. The other three getters do the same for their player.
        /// </summary>
        public static Controller getController1()
        {
            if (controller1 == null)
            {
                controller1 = new Controller(1, PlayerIndex.One);
                controller1.initDefaultKeys();
            }
            return controller1;
        }

        public static Controller getController2()
        {
            if (controller2 == null)
            {
                controller2 = new Controller(2, PlayerIndex.Two);
                controller2.initDefaultKeys();
            }
            return controller2;
        }

        public static Controller getController3()
        {
            if (controller3 == null)
            {
                controller3 = new Controller(3, PlayerIndex.Three);
                controller3.initDefaultKeys();
            }
            return controller3;
        }

        public static Controller getController4()
        {
            if (controller4 == null)
            {
                controller4 = new Controller(4, PlayerIndex.Four);
                controller4.initDefaultKeys();
            }
            return controller4;
        }

        public bool isControllerActive()
        {
            return true;
        }

        /// <summary>
        /// True when the last polled gamepad snapshot reports a connected pad.
        /// </summary>
        public bool xboxControllerDetected()
        {
            return this.currentGamePadState.IsConnected;
        }

        /// <summary>
        /// Polls only the controllers a getter has already created; the buffered and save helpers
        /// below follow the same rule. Queries belong between the buffered step and the save.
        /// </summary>
        public static void getAllControllerStates()
        {
            if (controller1 != null)
            {
                controller1.getControllerState();
            }
            if (controller2 != null)
            {
                controller2.getControllerState();
            }
            if (controller3 != null)
            {
                controller3.getControllerState();
            }
            if (controller4 != null)
            {
                controller4.getControllerState();
            }
        }

        public static void handleAllBufferedInputs(int miliseconds)
        {
            if (controller1 != null)
            {
                controller1.handleBufferedInput(miliseconds);
            }
            if (controller2 != null)
            {
                controller2.handleBufferedInput(miliseconds);
            }
            if (controller3 != null)
            {
                controller3.handleBufferedInput(miliseconds);
            }
            if (controller4 != null)
            {
                controller4.handleBufferedInput(miliseconds);
            }
        }

        public static void saveOldControllerStates()
        {
            if (controller1 != null)
            {
                controller1.saveOldState();
            }
            if (controller2 != null)
            {
                controller2.saveOldState();
            }
            if (controller3 != null)
            {
                controller3.saveOldState();
            }
            if (controller4 != null)
            {
                controller4.saveOldState();
            }
        }

        private void setPlayerNumber(PlayerIndex index)
        {
            this.playerNumber = index;
        }

        /// <summary>
        /// The pad index currently polled, which for controller 1 may differ from One after
        /// checkAndSetControllerThatPressedStart.
        /// </summary>
        public PlayerIndex getPlayerNumber()
        {
            return this.playerNumber;
        }

        /// <summary>
        /// Creates all four controllers if needed and points each back at its own gamepad, undoing
        /// checkAndSetControllerThatPressedStart.
        /// </summary>
        public static void resetPlayerNumbers()
        {
            getController1().setPlayerNumber(PlayerIndex.One);
            getController2().setPlayerNumber(PlayerIndex.Two);
            getController3().setPlayerNumber(PlayerIndex.Three);
            getController4().setPlayerNumber(PlayerIndex.Four);
        }

        /// <summary>
        /// Tries controllers 1 to 4 in order and stops at the first with a SELECT or START press.
        /// Controller 1 is then pointed at that player's gamepad and, for players 2 to 4, takes
        /// that pad's current snapshot. It returns false if none pressed. Because keyboard and
        /// mouse are shared, a keyboard SELECT (Space or Enter) matches controller 1 first.
        /// </summary>
        public static bool checkAndSetControllerThatPressedStart()
        {
            if (getController1().buttonPressed(ControllerButton.SELECT) || getController1().buttonPressed(ControllerButton.START))
            {
                getController1().setPlayerNumber(PlayerIndex.One);
                return true;
            }
            if (getController2().buttonPressed(ControllerButton.SELECT) || getController2().buttonPressed(ControllerButton.START))
            {
                getController1().setPlayerNumber(PlayerIndex.Two);
                // After this copy and the next saveOldState, the held button is in controller 1's
                // old snapshot, so polling player 2's pad on the next update does not report the
                // same press again.
                controller1.currentGamePadState = controller2.currentGamePadState;
                return true;
            }
            if (getController3().buttonPressed(ControllerButton.SELECT) || getController3().buttonPressed(ControllerButton.START))
            {
                getController1().setPlayerNumber(PlayerIndex.Three);
                controller1.currentGamePadState = controller3.currentGamePadState;
                return true;
            }
            if (getController4().buttonPressed(ControllerButton.SELECT) || getController4().buttonPressed(ControllerButton.START))
            {
                getController1().setPlayerNumber(PlayerIndex.Four);
                controller1.currentGamePadState = controller4.currentGamePadState;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the result of GamePad.SetVibration for this controller's current player, or
        /// false when the gamepad gate is off.
        /// </summary>
        public bool setVibrationLevels(float leftPower, float rightPower)
        {
            return (testController && GamePad.SetVibration(this.playerNumber, leftPower, rightPower));
        }
    }
}
