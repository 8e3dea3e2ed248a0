using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    /// <summary>
    /// The XNA game object. It sets up the graphics and content users, then hands every frame to
    /// the GameManager, and exits once the stack of screens is empty.
    /// </summary>
    class SpoidsGame : Game
    {
        /// <summary>
        /// The demo check: missions and messages past the demo's stay locked while this is true.
        /// </summary>
        public static bool isDemo = true;

        GraphicsDeviceManager graphics;
        GameManager gameManager;

        public SpoidsGame()
        {
            GameSettings.load();
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = GameSettings.windowWidth;
            graphics.PreferredBackBufferHeight = GameSettings.windowHeight;
            graphics.IsFullScreen = GameSettings.isFullscreen;
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            base.Initialize();

            XnaUtility.setGraphicsDevice(GraphicsDevice);
            XnaUtility.setSpriteBatch(new SpriteBatch(GraphicsDevice));
            XnaUtility.setGraphicsManager(graphics);
            XnaUtility.setContentManager(Content);
            XnaUtility.setGameObject(this);
            XnaUtility.setDefaultCoords(ScreenResolution.ScreenRatio.SIXTEEN_BY_NINE);
            XnaUtility.refreshWindowMode();

            Image.setContentManager(Content);
            Music.setContentManager(Content);
            Sound.setContentManager(Content);
            VideoPlayback.setContentManager(Content);

            gameManager = new GameManager();
            gameManager.initialize();
        }

        protected override void Update(GameTime gameTime)
        {
            XnaUtility.gameIsActive(IsActive);
            XnaUtility.gameRunningSlowly(gameTime.IsRunningSlowly);
            if (gameManager.update((int)gameTime.ElapsedGameTime.TotalMilliseconds) == 0)
                Exit();
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            gameManager.renderGameState((int)gameTime.ElapsedGameTime.TotalMilliseconds);
        }

        /// <summary>
        /// Presents the frame; XnaUtility calls it once the queued frame is drawn.
        /// </summary>
        public void endDraw()
        {
            base.EndDraw();
        }

        protected override void EndDraw()
        {
        }
    }
}
