using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// The guided start of the first mission, pushed above PlayingGame. The mission beneath is
    /// drawn but held still (no waves, no timer) while one info message points at the board and
    /// a second at the buy menu, each inside a highlight box. The board takes input only during
    /// the second, which stays until a tower is bought; then this state leaves and the mission
    /// runs as usual.
    /// </summary>
    class TutorialState : GameState
    {
        private InfoMessage[] messages;
        private HighlightBox[] boxes;
        private float[] dimAmounts;

        /// <summary>
        /// Index into messages and boxes. The first step ends on SELECT or a click, the second
        /// once TurretManagement.newTurretBought is set; each ends when its message has closed.
        /// </summary>
        private int step;

        public TutorialState()
        {
            this.seeThrough = true;

            messages = new InfoMessage[]
            {
                new InfoMessage("Spoids cross this board along their path.\nStop them before they reach the exit.\n\nClick to go on.".ToCharArray()),
                new InfoMessage("Click a free tile to open the buy menu,\nthen click a tower to buy it.".ToCharArray()),
            };
            boxes = new HighlightBox[]
            {
                new HighlightBox(Board.RIGHT_EDGE - Board.LEFT_EDGE, Board.TOP_EDGE - Board.BOTTOM_EDGE, new Vector2(Board.CENTER_X, Board.CENTER_Y)),
                // The tower stats half of the buy menu opens here.
                new HighlightBox(297, 530, new Vector2(1053.5f, 335)),
            };
            // The board stays visible behind the second box, since the player must click on it.
            dimAmounts = new float[] { 0.75f, 0.5f };

            step = 0;
            messages[0].init();
            messages[0].open();
            boxes[0].open();
            // The selector fades out: the board takes no input until the buy menu is pointed at.
            PlayingGame.getInstance().selector.setDim(0f);
        }

        public override void update(int miliseconds)
        {
            PlayingGame game = PlayingGame.getInstance();
            if (step == 1)
            {
                TurretManagement.handleInput();
                game.inGameUI.handleInput();
            }
            // Only the UI moves, the enemy scanner with it; the play-field waits.
            game.inGameUI.update(miliseconds);
            messages[step].update(miliseconds);
            boxes[step].update(miliseconds);

            bool stepDone = step == 0 ? Controller.getController1().buttonPressed(ControllerButton.SELECT) || Controller.getController1().buttonPressed(ControllerButton.MENU_SELECT)
                                      : TurretManagement.newTurretBought;
            if (messages[step].isOpened() && stepDone)
            {
                messages[step].close();
                boxes[step].close();
            }
            else if (messages[step].isClosed() && boxes[step].isClosed() && step == messages.Length - 1)
            {
                // The scanner ran on while no waves came: a new one starts with the waves. It
                // still reads tutorialStarted; after it, a restart gets the head start back.
                game.inGameUI.waveDetailsUI.init(game.waveDispatcher);
                game.tutorialStarted = false;
                gameStates.Remove(this);
            }
            else if (messages[step].isClosed() && boxes[step].isClosed())
            {
                step++;
                messages[step].init();
                messages[step].open();
                boxes[step].open();
                game.selector.setDim(1f);
            }
        }

        public override void draw(int milliseconds)
        {
            boxes[step].draw(dimAmounts[step]);
            messages[step].draw(1f);
        }
    }
}
