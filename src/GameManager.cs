/*
 * Runs each frame's update and render over a stack of game states, with the last list element on
 * top. initialize must run first: it creates both lists, passes gameState to GameState.setStates,
 * starts preloading and pushes the intro state. update polls the controllers and copies the stack
 * into currentState. It slides every state, then updates states from the top down until one blocks
 * those beneath it. It also ticks audio and storage notices and sets the cursor from the top
 * state's type. renderGameState draws from the same copy, so it renders what the last update saw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;
namespace Spoids
{
    class GameManager
    {
        List<GameState> gameState;
        List<GameState> currentState;
        private static DateTime date = new DateTime(DateTime.Now.Ticks);
        private bool showMouse = true;
        private bool showSafeZone;
        private int timeElaspedDuringUpdate;
        private int timeElaspedDuringRender;
        public GameManager()
        {

        }
        public void initialize()
        {            
            gameState = new List<GameState>(10);
            currentState = new List<GameState>(10);
            GameState.setStates(gameState);

            PreLoad.loadInitialResources();
            PreLoad.start();

            gameState.Add(CompanyIntro.getInstance());
        }
        public int update(int miliseconds)
        {
            int updateStart = Environment.TickCount;
            Controller.getAllControllerStates();
            Controller.handleAllBufferedInputs(miliseconds);

            // Copying first lets a state push or pop entries in gameState during its own update
            // without disturbing the loops below.
            currentState.Clear();
            foreach (GameState g in gameState)
                currentState.Add(g);

            foreach (GameState g in currentState)
                g.updateStateSliding(miliseconds);

            // Walks down from the top of the stack. If the top state's canUpdatePriorState returns
            // false, only that state updates this frame.
            for (int i = currentState.Count - 1; i >= 0; i--)
            {
                currentState[i].update(miliseconds);
                if (!currentState[i].canUpdatePriorState())
                    break;
            }

            SoundControl.update(miliseconds);
            XACTAudio.update();
            StorageErrorNotifications.update(miliseconds);

            if (XnaUtility.isDebug() && Controller.getController1().buttonPressed(ControllerButton.SAFE_ZONE_TOGGLE))
                showSafeZone = !showSafeZone;

            // The controller state is saved after every state has read input, so next frame's
            // buttonPressed compares against this frame.
            Controller.saveOldControllerStates();

            // The cursor is hidden only when the top state's exact type is PlayingGame or
            // TutorialState; the type comparison does not match subclasses.
            if (gameState.Count > 0 && (gameState[gameState.Count - 1].GetType() == typeof(PlayingGame) || gameState[gameState.Count - 1].GetType() == typeof(TutorialState)))
            {
                XnaUtility.showMouse(false);
                showMouse = false;
            }
            else
            {
                XnaUtility.showMouse(true);
                showMouse = true;
            }

            timeElaspedDuringUpdate = Environment.TickCount - updateStart;
            return gameState.Count;
        }
        static Color eraseColor = Color.Black;
        public void renderGameState(int millisecondsSinceLastUpdate)
        {
            // Blocks until renderWaitSignal is set before any drawing starts.
            XnaUtility.renderWaitSignal.WaitOne();
            int renderStart = Environment.TickCount;

            XnaUtility.verifyScreenSize();
            // Finds the topmost state that is not see-through, then draws from it upward, so
            // see-through states appear over it. If every state is see-through, nothing is drawn,
            // cleared or flushed this frame.
            for (int i = currentState.Count - 1; i >= 0; i--)
            {
                if (!currentState[i].canSeeThrough())
                {
                    for (; i < currentState.Count; i++)
                    {
                        currentState[i].draw(millisecondsSinceLastUpdate);
                    }

                    if (showSafeZone)
                    {
                        // Debug overlay: lines at x 65 and 1215 and at y 35 and 685 frame the safe
                        // zone, and timing and mouse text runs along the top.
                        Image.drawCentered("blank", new Vector2(640, 35), new Vector2(1150, 2), Color.Wheat);
                        Image.drawCentered("blank", new Vector2(640, 685), new Vector2(1150, 2), Color.Wheat);
                        Image.drawCentered("blank", new Vector2(65, 360), new Vector2(2, 650), Color.Wheat);
                        Image.drawCentered("blank", new Vector2(1215, 360), new Vector2(2, 650), Color.Wheat);

                        Font.draw("Fonts/Font18", "Update Time: " + timeElaspedDuringUpdate, new Vector2(100, 5), Color.White);
                        Font.draw("Fonts/Font18", "Texture Switches: " + XnaUtility.numTextureChanges, new Vector2(350, 5), Color.White);
                        Font.draw("Fonts/Font18", "X - " + Controller.getController1().getMouseLocation().X, new Vector2(600, 5), Color.White);
                        Font.draw("Fonts/Font18", "Y - " + Controller.getController1().getMouseLocation().Y, new Vector2(750, 5), Color.White);
                        Font.draw("Fonts/Font18", "Update Render: " + timeElaspedDuringRender, new Vector2(900, 5), Color.White);
                    }

                    StorageErrorNotifications.draw(1f);

                    XnaUtility.clearScreen(ref eraseColor);
                    XnaUtility.drawAll();
                    break;
                }
            }
            timeElaspedDuringRender = Environment.TickCount - renderStart;
        }
    }
}
