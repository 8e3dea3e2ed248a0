/*
 * Records 2D draw calls during a frame and replays them later on the game thread, using the XNA
 * framework's SpriteBatch. Each call fills a pooled DrawInfo entry with the world rectangle,
 * viewport and filtering in force at that moment. setRenderTarget switches recording between a
 * screen pool and a render-target pool and notes where each target's run of entries begins.
 * drawAll replays every target's run first and then the screen pool, restarting the batch with a
 * new viewport and projection whenever consecutive entries differ in those settings, and then
 * rewinds both pools. World y points up, and the projection flips it, so sprites and text are
 * drawn vertically flipped to appear upright. The file also holds fast trigonometric and
 * square-root approximations and an enum-listing helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using System.Threading;

namespace Spoids
{
    /// <summary>
    /// All members are static, so every caller shares one recording state, one pool pair and one
    /// device.
    /// </summary>
    class XnaUtility
    {
        const int FONT = 0;
        const int TEXTURE = 1;
        const int TRIANGLE_STRIP = 2;
        /// <summary>
        /// Counts batch restarts; each render-target run and the screen pass reset it, so after a
        /// frame it holds the screen pass's count.
        /// </summary>
        public static int numViewPortSwitches = 0;
        static SpriteBatch sb = null;
        static Game gameObject = null;

        public static GraphicsDevice gv = null;
        static GraphicsDeviceManager gvm = null;

        static Matrix worldDrawMatrix = Matrix.Identity;
        static Matrix viewDrawMatrix = Matrix.Identity;
        static Matrix projectionMatrix = Matrix.Identity;
        /// <summary>
        /// Projection passed to every SpriteBatch.Begin during replay; only setDrawCoord rebuilds
        /// it, so it reflects the last batch's rectangle and viewport.
        /// </summary>
        static Matrix projectionDrawMatrix = Matrix.Identity;
        /// <summary>
        /// Only resetScreen sets this, and nothing here clears it again.
        /// </summary>
        public static bool lowRes = false;

        public static ContentManager content;

        static Effect lightingEffect = null;

        public static bool gameActive = true;
        public static bool runningSlowly = false;

        /// <summary>
        /// Logical world rectangle set by setCoord; every recorded entry copies these four values,
        /// and replay compares them to decide batch boundaries.
        /// </summary>
        static float leftX;
        static float rightX;
        static float bottomY;
        static float topY;
        /// <summary>
        /// Rectangle of the batch being replayed, set by setDrawCoord; matchesDrawCoord compares
        /// recorded entries against it.
        /// </summary>
        static float drawLeftX;
        static float drawRightX;
        static float drawBottomY;
        static float drawTopY;

        /// <summary>
        /// Back-buffer size in pixels, taken from the manager's preferred size in resetScreen; it
        /// is zero until then, which makes the pixel-per-unit ratios zero.
        /// </summary>
        static int windowSizeX;
        static int windowSizeY;

        /// <summary>
        /// currentViewport is what new entries record; currentDrawViewport is what replay has
        /// applied and what setDrawCoord sizes the projection against.
        /// </summary>
        static Viewport currentViewport = new Viewport();
        static Viewport currentDrawViewport = new Viewport();

        static bool debug = false;

        public static bool isDebug()
        { return debug; }

        static Thread renderThread = null;
        /// <summary>
        /// Public, and signalled at the end of each replay pass.
        /// </summary>
        public static AutoResetEvent renderWaitSignal = null;
        static AutoResetEvent renderStartSignal = null;

        static int renderTargetIndex = 0;

        static float r = 0;
        static float accumulator = 0;

        /// <summary>
        /// Example: 8 processors give min(4, 7) = 4, while a single processor gives 0.
        /// </summary>
        public static int NUM_UPDATE_THREADS = Math.Min(4, Environment.ProcessorCount - 1);
        
        public static void gameRunningSlowly(bool slowly)
        {
            runningSlowly = slowly;
        }

        /// <summary>
        /// Compares the device viewport with the configured window size and reapplies the window
        /// mode on any mismatch; when they agree nothing changes.
        /// </summary>
        public static void verifyScreenSize()
        {
            if (gv.Viewport.Width != GameSettings.windowWidth || gv.Viewport.Height != GameSettings.windowHeight)
            {
                refreshWindowMode();
            }
        }

        /// <summary>
        /// Rebuilds all coordinate state from the device and settings: window size, both viewports,
        /// zoom scales, pixel ratios, and last the replay projection. The projection comes last
        /// because setDrawCoord reads currentDrawViewport and windowSizeY, which are set above it.
        /// </summary>
        public static void resetScreen()
        {
            if (gv.DisplayMode.Width == 480)
                lowRes = true;
            defaultOverscanScaleX = GameSettings.screenZoom;
            defaultOverscanScaleY = GameSettings.screenZoom;
            // A zero or negative preferred size leaves the previous window size in place.
            if (gvm.PreferredBackBufferWidth > 0 && gvm.PreferredBackBufferHeight > 0)
            {
                windowSizeX = gvm.PreferredBackBufferWidth;
                windowSizeY = gvm.PreferredBackBufferHeight;
            }
            currentDrawViewport = gv.Viewport;
            currentViewport = gv.Viewport;
            overscanScaleX = defaultOverscanScaleX;
            overscanScaleY = defaultOverscanScaleY;
            recalculateCoordinateData();
            setDrawCoord(ScreenConstants.LEFT_X, ScreenConstants.RIGHT_X, ScreenConstants.BOTTOM_Y, ScreenConstants.TOP_Y);            
        }

        /// <summary>
        /// Screen zoom saved when recording enters render-target mode and restored when it leaves.
        /// </summary>
        static float previousZoomAmount = 1;

        static int drawNumber = -50;

        /// <summary>
        /// Widens the logical rectangle by the zoom, so a zoom below 1 shows more world at the
        /// edges and a zoom above 1 shows less, then derives pixels per world unit. Example with
        /// COORD_WIDTH and RIGHT_X − LEFT_X both 1280, zoom 0.8 and a 1280-pixel window: xOffset =
        /// 1.25 × 1280 − 1280 = 320. coordLeft moves 160 left and coordRight 160 right, so
        /// coordWidth = 1600 and xWindowSizeOverWidth = 0.8. Zoom 1 gives offset 0 and one pixel
        /// per unit.
        /// </summary>
        public static void recalculateCoordinateData()
        {
            xOffset = 1 / defaultOverscanScaleX * ScreenConstants.COORD_WIDTH - ScreenConstants.COORD_WIDTH;
            yOffset = 1 / defaultOverscanScaleY * ScreenConstants.COORD_HEIGHT - ScreenConstants.COORD_HEIGHT;

            coordLeft = ScreenConstants.LEFT_X - xOffset * .5f;
            coordRight = ScreenConstants.RIGHT_X + xOffset * .5f;
            coordBottom = ScreenConstants.BOTTOM_Y - yOffset * .5f;
            coordTop = ScreenConstants.TOP_Y + yOffset * .5f;

            coordWidth = coordRight - coordLeft;
            coordHeight = coordTop - coordBottom;

            // windowSizeX and windowSizeY must already be set; before resetScreen runs they are
            // zero and both ratios come out zero.
            xWindowSizeOverWidth = windowSizeX / coordWidth;
            yWindowSizeOverHeight = windowSizeY / coordHeight;
        }

        /// <summary>
        /// Picks the world rectangle for an aspect ratio. The width is 1280 in every branch, the
        /// height follows the ratio, and the bottom offset centres each range on y = 360 so it
        /// contains the band 0 to 720. Example for 4:3: 1280 × 3 / 4 = 960, so bottom −120, top 840
        /// and centre (−120 + 840) / 2 = 360. The integer products are exact for every listed
        /// ratio.
        /// </summary>
        public static void setDefaultCoords(ScreenResolution.ScreenRatio ratio)
        {
            if (ratio == ScreenResolution.ScreenRatio.FOUR_BY_THREE)
            {
                setCoord(0, 1280, -120, 1280 * 3 / 4 - 120);
                ScreenConstants.setConstants(0, 1280, -120, 1280 * 3 / 4 - 120);
            }
            else if (ratio == ScreenResolution.ScreenRatio.FIFTEEN_BY_NINE_ODD)
            {
                setCoord(0, 1280, -15, 735);
                ScreenConstants.setConstants(0, 1280, -15, 735);
            }
            else if (ratio == ScreenResolution.ScreenRatio.SIXTEEN_BY_TEN)
            {
                setCoord(0, 1280, -40, 1280 * 10 / 16 - 40);
                ScreenConstants.setConstants(0, 1280, -40, 1280 * 10 / 16 - 40);
            }
            else if (ratio == ScreenResolution.ScreenRatio.SIXTEEN_BY_NINE)
            {
                setCoord(0, 1280, 0, 1280 * 9 / 16);
                ScreenConstants.setConstants(0, 1280, 0, 1280 * 9 / 16);
            }
            else if (ratio == ScreenResolution.ScreenRatio.SIXTEEN_BY_NINE_ODD)
            {
                setCoord(0, 1280, 0, 1280 * 9 / 16);
                ScreenConstants.setConstants(0, 1280, 0, 1280 * 9 / 16);
            }
            else if (ratio == ScreenResolution.ScreenRatio.FIVE_BY_FOUR)
            {
                setCoord(0, 1280, -152, 1280 * 4 / 5 - 152);
                ScreenConstants.setConstants(0, 1280, -152, 1280 * 4 / 5 - 152);
            }
            else if (ratio == ScreenResolution.ScreenRatio.FIVE_BY_THREE)
            {
                setCoord(0, 1280, -24, 1280 * 3 / 5 - 24);
                ScreenConstants.setConstants(0, 1280, -24, 1280 * 3 / 5 - 24);
            }
            else
            {
                // Any other ratio falls back to a 753-unit height, also centred on 360.
                setCoord(0, 1280, -16.5f, 736.5f);
                ScreenConstants.setConstants(0, 1280, -16.5f, 736.5f);
            }
            // setCoord does not touch the pixel ratios, so they are refreshed here.
            recalculateCoordinateData();
        }

        /// <summary>
        /// Pushes the configured size, fullscreen flag and zoom into the manager and applies them.
        /// Only after that does it call resetScreen, so the reset reads the new back-buffer size
        /// and viewport.
        /// </summary>
        public static void refreshWindowMode()
        {
            gvm.PreferredBackBufferWidth = GameSettings.windowWidth;
            gvm.PreferredBackBufferHeight = GameSettings.windowHeight;
            gvm.IsFullScreen = GameSettings.isFullscreen;
            defaultOverscanScaleX = GameSettings.screenZoom;
            defaultOverscanScaleY = GameSettings.screenZoom;
            gvm.ApplyChanges();
            resetScreen();
        }

        public static int getMonitorWidth()
        {
            int widestWidth = 0;
            foreach (DisplayMode mode in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
            {
                widestWidth = mode.Width;                
            }
            return widestWidth;
        }
        public static int getMonitorHeight()
        {
            int widestHeight = 0;
            foreach (DisplayMode mode in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
            {
                widestHeight = mode.Height;
            }
            return widestHeight;
        }

        /// <summary>
        /// Copied into each recorded entry. Entries whose value differs from the batch in progress
        /// start a new batch at replay, with the overscan draw scale handled separately.
        /// </summary>
        public static bool noScale = false;
        /// <summary>
        /// Zoom used for coordinate widening, normally GameSettings.screenZoom; it is forced to 1
        /// while recording into render targets.
        /// </summary>
        public static float defaultOverscanScaleX = 1f;
        public static float defaultOverscanScaleY = 1f;
        static float overscanScaleX = 1f;
        static float overscanScaleY = 1f;
        /// <summary>
        /// Extra scale folded into the replay projection by setDrawCoord, and only when the batch
        /// viewport is as tall as the window.
        /// </summary>
        static float overscanDrawScaleX = 1f;
        static float overscanDrawScaleY = 1f;

        /// <summary>
        /// One recorded draw call, reused from a preallocated pool frame after frame. A non-null
        /// texture makes replay call SpriteBatch.Draw, and a null texture makes it call DrawString
        /// with font and text. The rectangle, viewport and noScale values are snapshots taken at
        /// record time that decide batch boundaries.
        /// </summary>
        private class DrawInfo
        {
            public float left;
            public float right;
            public float bottom;
            public float top;
            public float alpha;
            public float angle;

            public Texture2D texture;
            public Rectangle textureCoords;

            public Vector2 zoom;
            public Vector2 position;
            public Vector2 origin;

            public Viewport viewport;
            public Color color;

            public SpriteFont font;
            public string text;

            public bool noScale;
            public bool centered;
            public bool usePointFiltering;

            /// <summary>
            /// Texture entry with an explicit source rectangle. It also resets centering, point
            /// filtering and alpha, because pooled entries keep whatever an earlier frame left in
            /// them.
            /// </summary>
            public void init(ref Texture2D t, ref Vector2 p, ref Rectangle tc, ref Color c, float a, ref Vector2 o, ref Vector2 z, ref Viewport v)
            {                
                texture = t;                
                position = p;
                textureCoords.X = tc.X;
                textureCoords.Y = tc.Y;
                textureCoords.Width = tc.Width;
                textureCoords.Height = tc.Height;                
                color = c;
                angle = a;
                origin = o;
                zoom = z;
                viewport = v;
                left = leftX;
                right = rightX;
                bottom = bottomY;
                top = topY;
                noScale = XnaUtility.noScale;
                centered = false;
                usePointFiltering = false;
                alpha = 1;
            }
            /// <summary>
            /// Texture entry covering the whole texture; it reads t's size, so the texture must not
            /// be null.
            /// </summary>
            public void init(ref Texture2D t, ref Vector2 p, ref Color c, float a, ref Vector2 o, ref Vector2 z, ref Viewport v)
            {
                texture = t;
                position = p;
                color = c;
                angle = a;
                origin = o;
                zoom = z;
                viewport.X = v.X;
                viewport.Y = v.Y;
                viewport.Width = v.Width;
                viewport.Height = v.Height;
                left = leftX;
                right = rightX;
                bottom = bottomY;
                top = topY;
                noScale = XnaUtility.noScale;
                centered = false;
                usePointFiltering = false;
                alpha = 1;
                textureCoords.X = 0;
                textureCoords.Y = 0;
                textureCoords.Width = texture.Width;
                textureCoords.Height = texture.Height;
            }
            /// <summary>
            /// Text entry with a uniform scale s; setting texture to null is what selects
            /// DrawString at replay.
            /// </summary>
            public void init(ref SpriteFont f, ref string t, ref Vector2 p, bool cen, ref Vector2 o, float a, float s,
                ref Color c, ref Viewport v)
            {
                font = f;
                text = t;
                position = p;
                centered = cen;
                origin = o;
                angle = a;
                color = c;
                viewport.X = v.X;
                viewport.Y = v.Y;
                viewport.Width = v.Width;
                viewport.Height = v.Height;
                left = leftX;
                right = rightX;
                bottom = bottomY;
                top = topY;
                noScale = XnaUtility.noScale;
                zoom = new Vector2(s,s);
                texture = null;
                usePointFiltering = false;
                alpha = 1;
            }
            /// <summary>
            /// Text entry at scale 1, otherwise set up like the scaled overload.
            /// </summary>
            public void init(ref SpriteFont f, ref string t, ref Vector2 p, bool cen, ref Vector2 o, float a,
                ref Color c, ref Viewport v)
            {
                font = f;
                text = t;
                position = p;
                centered = cen;
                origin = o;
                angle = a;
                color = c;
                viewport.X = v.X;
                viewport.Y = v.Y;
                viewport.Width = v.Width;
                viewport.Height = v.Height;
                left = leftX;
                right = rightX;
                bottom = bottomY;
                top = topY;
                noScale = XnaUtility.noScale;
                zoom = Vector2.One;
                texture = null;
                usePointFiltering = false;
                alpha = 1;
            }
        }

        static Matrix defaultOverscanScale = Matrix.CreateScale(new Vector3(defaultOverscanScaleX, defaultOverscanScaleY, 0));

        static BasicEffect effect = null;
        static VertexDeclaration myVertexDec = null;

        /// <summary>
        /// Linear filtering with clamped addressing is the default for every batch;
        /// pointFilterState differs only in its filter and serves entries flagged
        /// usePointFiltering.
        /// </summary>
        static SamplerState mySamplerState = new SamplerState() { 
            AddressU = TextureAddressMode.Clamp,
            AddressV = TextureAddressMode.Clamp,
            AddressW = TextureAddressMode.Clamp,
            Filter = TextureFilter.Linear};

        static SamplerState pointFilterState = new SamplerState()
        {
            AddressU = TextureAddressMode.Clamp,
            AddressV = TextureAddressMode.Clamp,
            AddressW = TextureAddressMode.Clamp,
            Filter = TextureFilter.Point
        };

        /// <summary>
        /// These two lists run in parallel: entry i holds the i-th target set this frame and the
        /// render-target pool index where its entries start. A run ends at the next target's start,
        /// or at renderTargetEnd for the last target.
        /// </summary>
        static List<RenderTarget2D> renderTargetsUsed = new List<RenderTarget2D>(15);
        static List<int> renderTargetBeginnings = new List<int>(15);

        static int availableDrawInfoIndex = 0;
        static int availableRenderTargetDrawInfoIndex = 0;
        /// <summary>
        /// Each frame holds at most 5000 screen entries and 14000 render-target entries, and
        /// recording past either end throws IndexOutOfRangeException. Entries stay null until
        /// setSpriteBatch fills them.
        /// </summary>
        static DrawInfo[] availableDrawInfo = new DrawInfo[5000];
        static DrawInfo[] availableRenderTargetDrawInfo = new DrawInfo[14000];
        /// <summary>
        /// Pool that draw calls currently write into; comparing it with
        /// availableRenderTargetDrawInfo is how the code tells whether it is in render-target mode.
        /// </summary>
        static DrawInfo[] currentAvailableDrawInfo = availableDrawInfo;

        public static int numTextureChanges = 0;

        static float MAX_RENDERS_PER_TARGET = 500f;
        static int renderTargetEnd = 0;

        static Texture2D previousTextureUsed = null;

        /// <summary>
        /// Switches recording, not the device, and nothing is drawn until drawAll. A non-null
        /// target is appended to the frame's target list and recording moves to the render-target
        /// pool; null returns to the screen pool where it left off. Example: set target A at cursor
        /// 0, make 30 draws, set target B (begins at 30), make 20 draws, then pass null.
        /// renderTargetEnd becomes 50, so replay draws A from 0 to 30 and B from 30 to 50.
        /// </summary>
        public static void setRenderTarget(RenderTarget2D target)
        {
            if (target == null)
            {
                if (currentAvailableDrawInfo == availableRenderTargetDrawInfo)//in a render target, need to stop being there
                {
                    // Leaving render-target mode restores the zoom saved on entry and the screen
                    // rectangle, and stores the render-target cursor as the end of the last
                    // target's run.
                    GameSettings.screenZoom = previousZoomAmount;
                    defaultOverscanScaleX = GameSettings.screenZoom;
                    defaultOverscanScaleY = GameSettings.screenZoom;
                    overscanScaleX = defaultOverscanScaleX;
                    overscanScaleY = defaultOverscanScaleY;
                    setCoord(ScreenConstants.LEFT_X, ScreenConstants.RIGHT_X, ScreenConstants.BOTTOM_Y, ScreenConstants.TOP_Y);                   
                    availableRenderTargetDrawInfoIndex = currentDrawInfoIndex;
                    renderTargetEnd = availableRenderTargetDrawInfoIndex;
                }
                overscanScaleX = defaultOverscanScaleX;
                overscanScaleY = defaultOverscanScaleY;
                currentDrawInfoIndex = availableDrawInfoIndex;
                currentAvailableDrawInfo = availableDrawInfo;
            }
            else
            {
                // Entering the first target: saves the zoom and sets it to 1 so target content is
                // laid out unzoomed. Also stores the screen cursor so it can be resumed later. A
                // target set straight after another first stores the render-target cursor.
                setDrawInfoIndices();
                if (currentAvailableDrawInfo != availableRenderTargetDrawInfo)//if this is the first time setting a render target                
                {
                    previousZoomAmount = GameSettings.screenZoom;
                    GameSettings.screenZoom = 1;
                    defaultOverscanScaleX = GameSettings.screenZoom;
                    defaultOverscanScaleY = GameSettings.screenZoom;
                    overscanScaleX = defaultOverscanScaleX;
                    overscanScaleY = defaultOverscanScaleY;
                    setCoord(ScreenConstants.LEFT_X, ScreenConstants.RIGHT_X, ScreenConstants.BOTTOM_Y, ScreenConstants.TOP_Y);
                    availableDrawInfoIndex = currentDrawInfoIndex;
                }
                // Every target records with overscan 1, including targets set straight after
                // another.
                overscanScaleX = 1;
                overscanScaleY = 1;
                renderTargetsUsed.Add(target);
                renderTargetBeginnings.Add(availableRenderTargetDrawInfoIndex);
                currentDrawInfoIndex = availableRenderTargetDrawInfoIndex;                
                currentAvailableDrawInfo = availableRenderTargetDrawInfo;
            }
            // Runs in both branches, so the pixel ratios follow the zoom just set.
            recalculateCoordinateData();
        }

        /// <summary>
        /// Write position in the active pool; each draw helper takes the entry at this index and
        /// advances it by one.
        /// </summary>
        static int currentDrawInfoIndex = availableDrawInfoIndex;

        public static int previousMaxDrawInfos = 0;
        /// <summary>
        /// Saves the write position back into whichever pool is active, so a later pool switch can
        /// resume from the right place.
        /// </summary>
        static void setDrawInfoIndices()
        {
            if (currentAvailableDrawInfo == availableRenderTargetDrawInfo)
                availableRenderTargetDrawInfoIndex = currentDrawInfoIndex;
            else
                availableDrawInfoIndex = currentDrawInfoIndex;
        }

        /// <summary>
        /// Replay counterpart of setRenderTarget: it swaps the same cursors, binds the target on
        /// the device and clears it to transparent black. Passing null binds the back buffer, which
        /// is therefore cleared here too.
        /// </summary>
        static void setDrawRenderTarget(RenderTarget2D target)
        {
            if (target == null)
            {
                if (currentAvailableDrawInfo == availableRenderTargetDrawInfo)
                    availableRenderTargetDrawInfoIndex = currentDrawInfoIndex;
                currentDrawInfoIndex = availableDrawInfoIndex;
                currentAvailableDrawInfo = availableDrawInfo;
            }
            else
            {
                if (currentAvailableDrawInfo != availableRenderTargetDrawInfo)//if this is the first time setting a render target
                    availableDrawInfoIndex = currentDrawInfoIndex;
                currentDrawInfoIndex = availableRenderTargetDrawInfoIndex;
                currentAvailableDrawInfo = availableRenderTargetDrawInfo;
            }
            gv.SetRenderTarget(target);
            clearScreen();
        }

        /// <summary>
        /// Sized to the window size recorded by resetScreen; the caller owns the target and
        /// releases it through freeRenderTarget.
        /// </summary>
        public static RenderTarget2D getNewRenderTarget()
        {
            return new RenderTarget2D(gv, windowSizeX, windowSizeY);
        }

        public static void freeRenderTarget(RenderTarget2D target)
        {
            target.Dispose();
        }
        
        /// <summary>
        /// Also fills both pools with fresh entries. It must run before any draw helper, and
        /// calling it again discards whatever was recorded.
        /// </summary>
        public static void setSpriteBatch(SpriteBatch batch)
        {
            sb = batch;

            for (int i = 0; i < availableDrawInfo.Length; i++)
            {
                availableDrawInfo[i] = new DrawInfo();
            }
            for (int i = 0; i < availableRenderTargetDrawInfo.Length; i++)
            {
                availableRenderTargetDrawInfo[i] = new DrawInfo();
            }
        }

        /// <summary>
        /// Both viewports start out as the device's current viewport.
        /// </summary>
        public static void setGraphicsDevice(GraphicsDevice graphicsDevice)
        {
            gv = graphicsDevice;
            currentViewport = gv.Viewport;
            currentDrawViewport = gv.Viewport;
        }

        /// <summary>
        /// Sets up the render signals; drawAll draws the queued frame on the game thread. sb, gv and
        /// gameObject must be set before the first drawAll, and gameObject must be a SpoidsGame
        /// because the loop casts it.
        /// </summary>
        public static void setGraphicsManager(GraphicsDeviceManager manager)
        {
            gvm = manager;
            renderStartSignal = new AutoResetEvent(false);
            // Set so the first wait on renderWaitSignal returns before any frame has been rendered.
            renderWaitSignal = new AutoResetEvent(true);
        }

        public static void setContentManager(ContentManager c)
        {
            content = c;
        }

        public static void setGameObject(Game g)
        {
            gameObject = g;
        }

        /// <summary>
        /// Writes the property only when the value actually changes.
        /// </summary>
        public static void showMouse(bool show)
        {
            if (gameObject.IsMouseVisible != show)
                gameObject.IsMouseVisible = show;
        }

        /// <summary>
        /// Affects only what new entries record; the device is untouched.
        /// </summary>
        static void setViewPort(Viewport v)
        {
            currentViewport = v;
        }
        /// <summary>
        /// Replay-time variant that also applies the viewport to the device.
        /// </summary>
        static void setDrawViewPort(Viewport v)
        {
            gv.Viewport = v;
            currentDrawViewport = v;
        }

        /// <summary>
        /// Whole-window viewport for entries recorded afterwards; the device viewport stays
        /// unchanged until replay.
        /// </summary>
        public static void setFullViewPort()
        {
            currentViewport = new Viewport()
            {
                X = 0,
                Y = 0,
                Height = windowSizeY,
                Width = windowSizeX
            };
        }

        /// <summary>
        /// Converts a world rectangle to a pixel viewport for entries recorded afterwards. X is
        /// measured from coordLeft, and Y downward from coordTop because pixel rows start at the
        /// top. Example with coordLeft −160, coordTop 880 and 0.8 pixels per unit on both axes:
        /// leftX 0 gives X = 128 and topY 720 gives Y = 128. Casting to int truncates fractions.
        /// </summary>
        public static void setViewPort(float leftX, float rightX, float bottomY, float topY)
        {
            currentViewport = new Viewport()
            {
                X = (int)((leftX-coordLeft) * xWindowSizeOverWidth),
                Y = (int)((coordTop - topY) * yWindowSizeOverHeight),
                Width = (int)((rightX - leftX) * xWindowSizeOverWidth),
                Height = (int)((topY - bottomY) * yWindowSizeOverHeight),
            };
        }

        /// <summary>
        /// Same conversion for replay. The device viewport is replaced only when the result is
        /// exactly as tall as the preferred back buffer, but currentDrawViewport always takes the
        /// new value.
        /// </summary>
        public static void setDrawViewPort(float leftX, float rightX, float bottomY, float topY)
        {
            Viewport vp = new Viewport();
            vp.X = (int)((leftX - coordLeft) * xWindowSizeOverWidth);
            vp.Y = (int)((coordTop - topY) * yWindowSizeOverHeight);
            vp.Width = (int)((rightX - leftX) * xWindowSizeOverWidth);
            vp.Height = (int)((topY - bottomY) * yWindowSizeOverHeight);
            if (gvm.PreferredBackBufferHeight == vp.Height)
                gv.Viewport = vp;
            currentDrawViewport = vp;
        }

        public static float leftCoord()
        {
            return leftX;
        }
        public static float rightCoord()
        {
            return rightX;
        }
        public static float topCoord()
        {
            return topY;
        }
        public static float bottomCoord()
        {
            return bottomY;
        }

        public static float coordWidthSize()
        {
            return rightX - leftX;
        }

        public static float coordHeightSize()
        {
            return topY - bottomY;
        }

        public static int windowWidth()
        {
            return windowSizeX;
        }
        public static int windowHeight()
        {
            return windowSizeY;
        }
        public static void gameIsActive(bool active)
        {
            gameActive = active;
        }
        public static bool isGameActive()
        {
            return gameActive;
        }
        /// <summary>
        /// Only stores the logical rectangle; entries recorded afterwards carry it, and the pixel
        /// ratios are not recalculated here.
        /// </summary>
        public static void setCoord(float left, float right, float bottom, float top)
        {
            leftX = left;
            rightX = right;
            bottomY = bottom;
            topY = top;
        }
        /// <summary>
        /// Builds the replay projection for a batch in five steps: flip y, move the rectangle's
        /// centre to the origin, scale world units to viewport pixels, optionally apply the
        /// overscan draw scale, then move the origin to the viewport centre. Example: a 0–1280 by
        /// 0–720 rectangle on a 1280×720 viewport sends world (0, 720) to (0, −720), then (−640,
        /// −360), and finally pixel (0, 0), the top-left corner.
        /// </summary>
        public static void setDrawCoord(float left, float right, float bottom, float top)
        {
            drawLeftX = left;
            drawRightX = right;
            drawBottomY = bottom;
            drawTopY = top;           

            float width = right - left;
            float height = top - bottom;

            int viewx = currentDrawViewport.Width;
            int viewy = currentDrawViewport.Height;
            projectionDrawMatrix = Matrix.CreateScale(1, -1, 1) *
                        Matrix.CreateTranslation(new Vector3((right + left) * -.5f, (top + bottom) * .5f, 0)) *
                        Matrix.CreateScale(new Vector3(viewx / width, viewy / height,1));
            // Overscan scaling about the viewport centre applies only to full-height viewports.
            // With scale 0.9, (−640, −360) becomes (−576, −324), which lands at pixel (64, 36).
            if (viewy == windowSizeY)
                projectionDrawMatrix *= Matrix.CreateScale(new Vector3(overscanDrawScaleX, overscanDrawScaleY, 1));
            projectionDrawMatrix *= Matrix.CreateTranslation(new Vector3(viewx * .5f, viewy * .5f, 0));
        }

        public static void clearScreen()
        {
            gv.Clear(new Color(0, 0, 0, 0));
        }
        public static void clearScreen(ref Color c)
        {
            gv.Clear(c);
        }

        public static int debugFunctionCallCount = 0;

        /// <summary>
        /// size is used as the SpriteBatch scale exactly as given, with no conversion from world
        /// units, unlike drawTextureCentered.
        /// </summary>
        public static void drawTextureCenteredPreSized(ImageInfo image, ref Vector2 center, ref Vector2 size, bool usePointFiltering, float angle, ref Color color)
        {
            DrawInfo info = currentAvailableDrawInfo[currentDrawInfoIndex++];
            info.init(ref image.parentTexture, ref center, ref image.sourceRectangle, ref color, angle, ref image.origin, ref size, ref currentViewport);
            info.usePointFiltering = usePointFiltering;
        }

        /// <summary>
        /// size arrives in world units and is scaled by the image's inverse pixel sizes into the
        /// zoom SpriteBatch receives. Because size is passed by ref, the caller's vector changes
        /// too.
        /// </summary>
        public static void drawTextureCentered(ImageInfo image, ref Vector2 center, ref Vector2 size, float angle, ref Color color)
        {
            size.X *= image.inversePixelWidth;
            size.Y *= image.inversePixelHeight;
            DrawInfo info = currentAvailableDrawInfo[currentDrawInfoIndex++];
            info.init(ref image.parentTexture, ref center, ref image.sourceRectangle, ref color, angle, ref image.origin, ref size, ref currentViewport);
        }

        /// <summary>
        /// Turns the upper-left corner into the centre before recording: x moves right and y moves
        /// down by half the size, because world y points up. Example: ul (100, 500) with size (40,
        /// 20) records position (120, 490). Both ul and size change in the caller.
        /// </summary>
        public static void drawTexture(ImageInfo image, ref Vector2 ul, ref Vector2 size, float angle, ref Color color)
        {
            ul.X += size.X * .5f;
            ul.Y -= size.Y * .5f;

            size.X *= image.inversePixelWidth;
            size.Y *= image.inversePixelHeight;

            DrawInfo info = currentAvailableDrawInfo[currentDrawInfoIndex++];
            info.init(ref image.parentTexture, ref ul, ref image.sourceRectangle, ref color, angle, ref image.origin, ref size, ref currentViewport);
        }

        /// <summary>
        /// Same as the ImageInfo drawTexture, but the entry is flagged for point filtering, which
        /// starts a new batch at replay whenever the flag differs from the previous entry.
        /// </summary>
        public static void drawTexturePointFiltered(ImageInfo image, ref Vector2 ul, ref Vector2 size, float angle, ref Color color)
        {
            ul.X += size.X * .5f;
            ul.Y -= size.Y * .5f;

            size.X *= image.inversePixelWidth;
            size.Y *= image.inversePixelHeight;

            DrawInfo info = currentAvailableDrawInfo[currentDrawInfoIndex++];
            info.init(ref image.parentTexture, ref ul, ref image.sourceRectangle, ref color, angle, ref image.origin, ref size, ref currentViewport);
            info.usePointFiltering = true;
        }

        /// <summary>
        /// Centre-positioned variant of the point-filtered draw; only size is rescaled, and center
        /// is recorded as given.
        /// </summary>
        public static void drawCenteredTexturePointFiltered(ImageInfo image, ref Vector2 center, ref Vector2 size, float angle, ref Color color)
        {
            size.X *= image.inversePixelWidth;
            size.Y *= image.inversePixelHeight;

            DrawInfo info = currentAvailableDrawInfo[currentDrawInfoIndex++];

            info.init(ref image.parentTexture, ref center, ref image.sourceRectangle, ref color, angle, ref image.origin, ref size, ref currentViewport);
            info.usePointFiltering = true;
        }

        /// <summary>
        /// Texture coordinates are fractions of the texture. Example: a 256×256 texture with
        /// textureCoordUL (0.5, 0) and size (0.25, 0.5) selects pixels x 128–191 and y 0–127. The
        /// origin is the region's centre (32, 64), and a world width of 128 becomes scale 128 / 64
        /// = 2.
        /// </summary>
        public static void drawTexture(ref Texture2D texture, ref Vector2 ul, ref Vector2 size, ref Vector2 textureCoordUL, ref Vector2 textureCoordSize, float angle, ref Color color)
        {
            Rectangle tempRect = new Rectangle((int)(textureCoordUL.X * texture.Width), (int)(textureCoordUL.Y * texture.Height),
                (int)(textureCoordSize.X * texture.Width), (int)(textureCoordSize.Y * texture.Height));
            Vector2 tempVec = new Vector2(texture.Width * .5f * textureCoordSize.X, texture.Height * .5f * textureCoordSize.Y);
            ul.X += size.X * .5f;
            ul.Y -= size.Y * .5f;
            size.X /= (int)(texture.Width * textureCoordSize.X);
            size.Y /= (int)(texture.Height * textureCoordSize.Y);

            DrawInfo info = currentAvailableDrawInfo[currentDrawInfoIndex++];
            info.init(ref texture, ref ul, ref tempRect, ref color, angle, ref tempVec, ref size, ref currentViewport);
        }
        /// <summary>
        /// Whole-texture draw pivoting on the texture centre; a world size becomes the scale, so
        /// 128 units on a 64-pixel texture gives 2.
        /// </summary>
        public static void drawTexture(ref Texture2D texture, ref Vector2 ul, ref Vector2 size, float angle, ref Color color)
        {
            Vector2 tempVec = new Vector2(texture.Width * .5f, texture.Height * .5f);
            ul.X += size.X * .5f;
            ul.Y -= size.Y * .5f;
            size.X /= texture.Width;
            size.Y /= texture.Height;

            DrawInfo info = currentAvailableDrawInfo[currentDrawInfoIndex++];
            info.init(ref texture, ref ul, ref color, angle, ref tempVec, ref size, ref currentViewport);
        }
        /// <summary>
        /// Places the pivot at a fraction of the texture, with the y fraction flipped because
        /// texture rows run downward while world y runs up. The recorded position moves from ul by
        /// the same fraction of size, so (0.5, 0.5) records the same entry as the centre-pivot
        /// drawTexture.
        /// </summary>
        public static void drawTextureWithOffsetRotation(ref Texture2D texture, ref Vector2 ul, ref Vector2 size, float angle, 
            ref Vector2 relativeRotationLocation, ref Color color)
        {
            
            Vector2 tempVec = new Vector2(texture.Width * relativeRotationLocation.X, texture.Height * (1 - relativeRotationLocation.Y));
            ul.X += size.X * relativeRotationLocation.X;
            ul.Y -= size.Y * relativeRotationLocation.Y;
            size.X /= texture.Width;
            size.Y /= texture.Height;

            DrawInfo info = currentAvailableDrawInfo[currentDrawInfoIndex++];
            info.init(ref texture, ref ul, ref color, angle, ref tempVec, ref size, ref currentViewport);            
        }
        /// <summary>
        /// With a zero origin the sprite grows from its position toward positive world y, because
        /// the projection flips y. Moving the anchor down by the height therefore makes ul the
        /// visual top-left corner. The angle is fixed at 0.
        /// </summary>
        public static void drawTexture(ref Texture2D texture, ref Vector2 ul, ref Vector2 size, ref Color color)
        {
            ul.Y -= size.Y;
            size.X /= texture.Width;
            size.Y /= texture.Height;

            DrawInfo info = currentAvailableDrawInfo[currentDrawInfoIndex++];
            info.init(ref texture, ref ul, ref color, 0, ref zeroVector, ref size, ref currentViewport);
        }
        /// <summary>
        /// Shared zero origin for entries anchored at a corner.
        /// </summary>
        static Vector2 zeroVector = Vector2.Zero;
        /// <summary>
        /// Shifts the centre to the bottom-left corner, where a zero-origin sprite starts growing
        /// up and to the right in world space. Example: centre (100, 100) with size (40, 20)
        /// records position (80, 90).
        /// </summary>
        public static void drawTextureCentered(ref Texture2D texture, ref Vector2 center, ref Vector2 size, ref Color color)
        {
            center.X -= size.X * .5f;
            center.Y -= size.Y * .5f;
            size.X /= texture.Width;
            size.Y /= texture.Height;

            DrawInfo info = currentAvailableDrawInfo[currentDrawInfoIndex++];
            info.init(ref texture, ref center, ref color, 0, ref zeroVector, ref size, ref currentViewport);
        }

        /// <summary>
        /// Moves to the upper-left corner and lets the texture-coordinate drawTexture move it back,
        /// so the recorded position equals the original centre. Example: (100, 100) with size (40,
        /// 20) goes to (80, 110) and back to (100, 100). Both center and size change in the caller.
        /// </summary>
        public static void drawTextureCentered(ref Texture2D texture, ref Vector2 center, ref Vector2 size, ref Vector2 textureCoordUL, ref Vector2 textureCoordSize, float angle, ref Color color)
        {
            center.X -= size.X * .5f;
            center.Y += size.Y * .5f;
            drawTexture(ref texture, ref center, ref size, ref textureCoordUL, ref textureCoordSize, angle, ref color);
        }
        
        /// <summary>
        /// Text entry at scale 1 with no centring or rotation; pos is where the text's top-left
        /// origin lands.
        /// </summary>
        public static void drawFont(SpriteFont font , string text, ref Vector2 pos, ref Color color)
        {
            DrawInfo info = currentAvailableDrawInfo[currentDrawInfoIndex++];
            info.init(ref font, ref text, ref pos, false, ref zeroVector, 0, ref color, ref currentViewport);

            if (currentAvailableDrawInfo == availableRenderTargetDrawInfo)
                renderTargetEnd++;
        }

        /// <summary>
        /// When centered, the origin is half the measured string size, so pos becomes the middle of
        /// the text and rotation turns about it. MeasureString runs at record time, not at replay.
        /// </summary>
        public static void drawFont(SpriteFont font, string text, ref Vector2 pos, bool centered, float angle, ref Color color)
        {
            Vector2 origin = Vector2.Zero;
            if (centered)
                origin = font.MeasureString(text) * .5f;
            DrawInfo info = currentAvailableDrawInfo[currentDrawInfoIndex++];
            info.init(ref font, ref text, ref pos, centered, ref origin, angle, ref color, ref currentViewport);

            if (currentAvailableDrawInfo == availableRenderTargetDrawInfo)//if we're drawing to a render target, add to the number to draw too
                renderTargetEnd++;
        }


        /// <summary>
        /// Same as the unscaled overload, with scale applied uniformly to both axes.
        /// </summary>
        public static void drawFont(SpriteFont font, string text, ref Vector2 pos, bool centered, float angle, float scale, ref Color color)
        {
            Vector2 origin = Vector2.Zero;
            if (centered)
                origin = font.MeasureString(text) * .5f;

            
            DrawInfo info = currentAvailableDrawInfo[currentDrawInfoIndex++];
            info.init(ref font, ref text, ref pos, centered, ref origin, angle, scale, ref color, ref currentViewport);
            
            if (currentAvailableDrawInfo == availableRenderTargetDrawInfo)//if we're drawing to a render target, add to the number to draw too
                renderTargetEnd++;
        }

        public static void renderTarget()
        {            
        }

        /// <summary>
        /// True when the entry uses the coordinates and viewport the current batch was begun with.
        /// </summary>
        static bool matchesDrawCoord(DrawInfo info)
        {
            // The floats are compared exactly. Entries copy the values set by setCoord unchanged,
            // so entries recorded under one setCoord call always match each other.
            return drawLeftX == info.left && drawRightX == info.right && drawBottomY == info.bottom && drawTopY == info.top
                && currentDrawViewport.Bounds == info.viewport.Bounds;
        }

        /// <summary>
        /// Replays render-target pool entries from start up to, but not including, end into the
        /// target already bound. The Begin before the loop is closed by the first entry, which
        /// always opens a fresh batch with its own viewport and projection. An empty range just
        /// begins and ends once.
        /// </summary>
        public static void renderTarget(int start, int end)
        {   
            float pixelOffsetX = ScreenConstants.COORD_WIDTH / windowSizeX;
            float pixelOffsetY = ScreenConstants.COORD_HEIGHT / windowSizeY;
            sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, mySamplerState, null, RasterizerState.CullClockwise, null, projectionDrawMatrix);
            bool noScale = false;
            bool first = true;
            numViewPortSwitches = 0;
            bool previousUsedPointFilter = false;
            for (int i = start; i < end; i++)
            {
                DrawInfo tempdraw = availableRenderTargetDrawInfo[i];
                if (!matchesDrawCoord(tempdraw) || 
                    tempdraw.noScale != noScale || first ||
                    tempdraw.usePointFiltering != previousUsedPointFilter)
                {
                    first = false;
                    numViewPortSwitches++;
                    noScale = false;
                    Viewport v = tempdraw.viewport;

                    sb.End();
                    setDrawViewPort(v);
                    // The projection here is built with overscan 1. For noScale entries the
                    // default zoom is stored only afterwards, so it reaches the next batch's
                    // projection rather than this one.
                    overscanDrawScaleX = 1;
                    overscanDrawScaleY = 1;
                    setDrawCoord(tempdraw.left, tempdraw.right, tempdraw.bottom, tempdraw.top);
                    if (tempdraw.noScale)
                    {
                        overscanDrawScaleX = defaultOverscanScaleX;
                        overscanDrawScaleY = defaultOverscanScaleY;
                        noScale = true;
                    }
                    if (!tempdraw.usePointFiltering)
                        sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, mySamplerState, null, RasterizerState.CullClockwise, null, projectionDrawMatrix);
                    else
                        sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, pointFilterState, null, RasterizerState.CullClockwise, null, projectionDrawMatrix);
                    previousUsedPointFilter = tempdraw.usePointFiltering;
                }
                if (tempdraw.texture != null)
                {
                    // FlipVertically undoes the projection's y flip, so images appear upright.
                    sb.Draw(tempdraw.texture, tempdraw.position, tempdraw.textureCoords, tempdraw.color, tempdraw.angle, tempdraw.origin, tempdraw.zoom, SpriteEffects.FlipVertically, 0);
                }
                else
                {
                    sb.DrawString(tempdraw.font, tempdraw.text, tempdraw.position, tempdraw.color, tempdraw.angle, tempdraw.origin, tempdraw.zoom,
                        SpriteEffects.FlipVertically, 0);
                }
            }
            sb.End();
        }

        public static uint frameNumber = 0;
        /// <summary>
        /// Counts the frame, signals replay and runs it straight away on the calling thread. The
        /// replay loop consumes the signal, so one call replays one frame.
        /// </summary>
        public static void drawAll()
        {
            frameNumber++;
                        
            renderStartSignal.Set();
            drawAllThreaded();
        }

        /// <summary>
        /// Render pass, run by drawAll on the game thread (MonoGame draws only there). It draws the
        /// queued render targets and then the screen queue, resets the queues and signals
        /// renderWaitSignal.
        /// </summary>
        public static void drawAllThreaded()
        {
            //will change viewport and projection matrix for certain drawinfos

            while (renderStartSignal.WaitOne(0))
            {
                // Each pass through this loop consumes one Set of renderStartSignal; WaitOne(0)
                // never blocks, so the loop ends as soon as no signal is pending.
                numTextureChanges = 0;
                debugFunctionCallCount = 0;
                // Saves the recording cursor into the active pool, so the counts used below cover
                // everything recorded this frame.
                setDrawInfoIndices();

                // Render targets are drawn first, and this step ends with the back buffer bound
                // and cleared, ready for the screen entries.
                drawRenderTargets();
                // Placeholder batch, closed by the first entry because start is true.
                sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, mySamplerState, null, RasterizerState.CullClockwise, null, projectionDrawMatrix);                

                bool usedPointFilter = false;
                bool noScale = false;
                bool start = true;
                numViewPortSwitches = 0;
                int numDrawsDone = 0;
                foreach (DrawInfo info in availableDrawInfo)
                {
                    // Only the first availableDrawInfoIndex entries belong to this frame; the rest
                    // of the pool holds stale entries from earlier frames.
                    if (numDrawsDone++ >= availableDrawInfoIndex)
                        break;
                    // A new batch starts on the first entry and whenever the rectangle, viewport,
                    // noScale flag or filter differs from the batch in progress. Runs of entries
                    // that share these settings therefore share one batch.
                    if (!matchesDrawCoord(info)
                        || info.noScale != noScale || start || info.usePointFiltering != usedPointFilter)
                    {
                        start = false;
                        numViewPortSwitches++;
                        noScale = false;
                        Viewport v = info.viewport;                        

                        sb.End();
                                                
                        setDrawViewPort(v);
                        // A noScale entry's projection is built with overscan draw scale 1. The
                        // default zoom is stored after Begin and only reaches the projections of
                        // later batches.
                        if (info.noScale)
                        {
                            overscanDrawScaleX = 1;
                            overscanDrawScaleY = 1;
                        }
                        setDrawCoord(info.left, info.right, info.bottom, info.top);

                        if(!info.usePointFiltering)
                            sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, mySamplerState, null, RasterizerState.CullClockwise, null, projectionDrawMatrix);
                        else
                            sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, pointFilterState, null, RasterizerState.CullClockwise, null, projectionDrawMatrix);
                        usedPointFilter = info.usePointFiltering;
                        if (info.noScale)
                        {
                            overscanDrawScaleX = defaultOverscanScaleX;
                            overscanDrawScaleY = defaultOverscanScaleY;
                            noScale = true;
                        }
                    }
                
                    if (info.texture != null)
                    {
                        sb.Draw(info.texture, info.position, info.textureCoords, info.color, info.angle, info.origin, info.zoom,
                            SpriteEffects.FlipVertically, 0);
                    }
                    else
                    {
                        sb.DrawString(info.font, info.text, info.position, info.color, info.angle, info.origin, info.zoom,
                            SpriteEffects.FlipVertically, 0);
                    }                    
                }
                sb.End();

                // Both pools restart at index zero for the next frame; entries are reused, not
                // freed.
                currentDrawInfoIndex = 0;
                availableDrawInfoIndex = 0;
                availableRenderTargetDrawInfoIndex = 0;

                ((SpoidsGame)gameObject).endDraw();

                // Signals that the frame is finished; endDraw on the game object has already run
                // by this point.
                renderWaitSignal.Set();
            }
        }

        /// <summary>
        /// Replays each recorded target's run of entries in the order the targets were set. It then
        /// clears the target list, resets the render-target cursor, and finishes by binding and
        /// clearing the back buffer.
        /// </summary>
        private static void drawRenderTargets()
        {
            int start = 0;
            for (int i = 0; i < renderTargetsUsed.Count; i++)
            {
                RenderTarget2D target = renderTargetsUsed[i];
                // Example: beginnings [0, 30] with renderTargetEnd 50 give the runs 0–30 and
                // 30–50.
                int end = i < renderTargetsUsed.Count - 1 ? renderTargetBeginnings[i + 1] : renderTargetEnd;
                 setDrawRenderTarget(target);
                 renderTarget(start, end);
                start = end;
            }
            renderTargetsUsed.Clear();
            renderTargetBeginnings.Clear();
            renderTargetEnd = 0;
            // Records the cursor value the target pass left behind, before the cursors are
            // rewound.
            previousMaxDrawInfos = currentDrawInfoIndex;            
            currentDrawInfoIndex = 0;
            availableRenderTargetDrawInfoIndex = 0;
            setDrawRenderTarget(null);
        }

        /// <summary>
        /// Static initializers run in declaration order. The overscan scales are already 1 here, so
        /// the offsets start at 0, but windowSizeX is still 0, so both pixel ratios start at 0
        /// until recalculateCoordinateData runs.
        /// </summary>
        static float xOffset = 1 / defaultOverscanScaleX * ScreenConstants.COORD_WIDTH - ScreenConstants.COORD_WIDTH;
        static float yOffset = 1 / defaultOverscanScaleY * ScreenConstants.COORD_HEIGHT - ScreenConstants.COORD_HEIGHT;
        static float coordLeft = ScreenConstants.LEFT_X - xOffset * .5f;
        static float coordRight = ScreenConstants.RIGHT_X + xOffset * .5f;
        static float coordBottom = ScreenConstants.BOTTOM_Y - yOffset * .5f;
        static float coordTop = ScreenConstants.TOP_Y + yOffset * .5f;

        static float coordWidth = coordRight - coordLeft;
        static float coordHeight = coordTop - coordBottom;

        static float xWindowSizeOverWidth = windowSizeX / coordWidth;
        static float yWindowSizeOverHeight = windowSizeY / coordHeight;

        /// <summary>
        /// Maps a world point into the −1 to 1 range across the zoom-widened screen rectangle. It
        /// recomputes that rectangle from ScreenConstants and the current zoom instead of reading
        /// the cached fields. y is not flipped: coordBottom maps to −1, coordTop to 1, and the
        /// midpoint of either axis to 0.
        /// </summary>
        public static Vector3 convertGameLocToEffectLoc(Vector2 v)
        {
            float xOffset = 1 / defaultOverscanScaleX * ScreenConstants.COORD_WIDTH - ScreenConstants.COORD_WIDTH;
            float yOffset = 1 / defaultOverscanScaleY * ScreenConstants.COORD_HEIGHT - ScreenConstants.COORD_HEIGHT;
            float coordLeft = ScreenConstants.LEFT_X - xOffset * .5f;
            float coordRight = ScreenConstants.RIGHT_X + xOffset * .5f;
            float coordBottom = ScreenConstants.BOTTOM_Y - yOffset * .5f;
            float coordTop = ScreenConstants.TOP_Y + yOffset * .5f;

            float coordWidth = coordRight - coordLeft;
            float coordHeight = coordTop - coordBottom;
            float x = (v.X - coordLeft) / coordWidth * 2 - 1;
            float y = (v.Y - coordBottom) / coordHeight * 2 - 1;
            return new Vector3(x, y, 0);
        }

        public static float TWO_PI = (float)Math.PI * 2;
        public const float PiOver2 = (float)(Math.PI / 2);
        
        /// <summary>
        /// Direction from a to b in radians, shifted from Atan2's −π..π range into 0..2π. Example:
        /// a (0, 0) and b (0, −1) give −π/2, which is returned as 3π/2.
        /// </summary>
        public static float calcAngle(ref Vector2 a, ref Vector2 b)
        {
            float angle = (float)Math.Atan2(b.Y - a.Y, b.X - a.X);
            if (angle < 0)
                angle += TWO_PI;
            return angle;
        }                

        /// <summary>
        /// Linear approximation of atan2 built on the ratio r, exact on the axes and diagonals.
        /// Example: y 1, x 0 gives r = −1 and π/4 + π/4 = π/2; y 0, x −1 gives r = −1 and 3π/4 +
        /// π/4 = π.
        /// </summary>
        public static float aTan2(float y, float x)
        {
            float abs_y = Math.Abs(y);
            // The case x equal to |y| covers the origin, where the first ratio would be 0 / 0, by
            // deferring to Math.Atan2. In the negative-x branch the denominator |y| − x is always
            // positive.
            if (x == abs_y)
                return (float)Math.Atan2(y, x);
            const float Pi_4 = (float)(Math.PI / 4),
                        Pi_3_4 = 3f * Pi_4;
            float angle;
            if (x >= 0)
            {
                float r = (x - abs_y) / (x + abs_y);
                angle = Pi_4 - Pi_4 * r;
            }
            else
            {
                float r = (x + abs_y) / (abs_y - x);
                angle = Pi_3_4 - Pi_4 * r;
            }
            // The sign of y selects the half-plane, so y of 0 with negative x returns +π.
            if (y < 0)
                return -angle;
            else
                return angle;
        }      

        /// <summary>
        /// Clearing the lowest set bit leaves 0 only for powers of two: 8 &amp; 7 = 0, but 6 &amp;
        /// 5 = 4. Zero also returns true.
        /// </summary>
        private static bool isPowerOfTwo(int x)
        {
            return (x & (x - 1)) == 0;
        }

        /// <summary>
        /// Overlays a float and an int at the same offset, so a float's bit pattern can be read and
        /// altered as an integer.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
        struct myUnion
        {
            [System.Runtime.InteropServices.FieldOffset(0)]
            public float f;
            [System.Runtime.InteropServices.FieldOffset(0)]
            public int i;
        }

        /// <summary>
        /// Approximate Euclidean distance. It sums the squared differences, then shifts the float's
        /// bits as an integer to roughly halve the exponent. This gives an integer-only square-root
        /// estimate with no refinement step.
        /// </summary>
        public static float distanceBetween(ref Vector2 a ,ref Vector2 b)
        {
            float x = a.X -b.X;
            float y = a.Y-b.Y;
            myUnion xunion, yunion, dunion;
            // Each int view is zeroed first so the compiler treats it as assigned before it is
            // read through the overlapping field.
            xunion.i = 0;
            yunion.i = 0;
            dunion.i = 0;
            xunion.f = x*x;
            yunion.f = y*y;
            dunion.f = xunion.f + yunion.f;
            dunion.i = (1 << 29) + (dunion.i >> 1) - (1 << 22) + -0x4C000;      // gives initial guess y0
            return dunion.f;
        }
        
        /// <summary>
        /// Exact squared distance, with no square root taken.
        /// </summary>
        public static float squaredDistanceBetween(ref Vector2 a, ref Vector2 b)
        {
            float x = a.X - b.X;
            float y = a.Y - b.Y;
            return x * x + y * y;
        }

        /// <summary>
        /// Same bit-level square-root estimate as distanceBetween, applied to n directly; it is
        /// only an initial guess, so results are rough.
        /// </summary>
        public static float sqrtApprox(float n)
        {
            myUnion nunion;
            nunion.i = 0;
            nunion.f = n;
            nunion.i = (1 << 29) + (nunion.i >> 1) - (1 << 22) + -0x4C000;      // gives initial guess y0
            return nunion.f;
        }

        /// <summary>
        /// Fast sine approximation: a quadratic in x whose squared term's sign follows x, then
        /// blended toward y·|y| with weight 0.225. Input is shifted by 2π at most once, so it
        /// expects x within −3π to 3π. Example: x = π/2 gives 2.0 − 1.0 = 1.0, and 0.225 × (1 − 1)
        /// + 1 = 1.
        /// </summary>
        public static float sin(float x)
        {
            if (x < - (float)Math.PI)
            {
                x += (float)Math.PI * 2;
            }
            else if (x > (float)Math.PI)
            {
                x -= (float)Math.PI * 2;
            }

            float result;
            if (x < 0)
            {
                result = x * 1.27323954f + 0.405284735f * x * x;

                // result * -result equals result·|result| when result is negative, matching the
                // result * result used for non-negative values.
                if (result < 0)
                    result = .225f * (result * -result - result) + result;
                else
                    result = .225f * (result * result - result) + result;
            }
            else
            {
                result = x * 1.27323954f - 0.405284735f * x * x;

                if (result < 0)
                    result = .225f * (result * -result - result) + result;
                else
                    result = .225f * (result * result - result) + result;
            }
            return result;
        }

        /// <summary>
        /// Shifts by π/2 and reuses sin, so cos(0) = sin(π/2) = 1.
        /// </summary>
        public static float cos(float x)
        {
            return sin(x + (float)Math.PI / 2);
        }

        /// <summary>
        /// Double-precision version following the same steps, with the constants written as
        /// literals.
        /// </summary>
        public static double sin(double x)
        {
            if (x < -3.14159265)
            {
                x += 6.28318531;
            }
            else if (x > 3.14159265)
            {
                x -= 6.28318531;
            }

            double result;
            if (x < 0)
            {
                result = x * 1.27323954 + 0.405284735 * x * x;

                if (result < 0)
                    result = .225 * (result * -result - result) + result;
                else
                    result = .225 * (result * result - result) + result;
            }
            else
            {
                result = x * 1.27323954 - 0.405284735 * x * x;

                if (result < 0)
                    result = .225 * (result * -result - result) + result;
                else
                    result = .225 * (result * result - result) + result;
            }
            return result;
        }

        /// <summary>
        /// Double-precision cosine, again shifting by π/2 into sin.
        /// </summary>
        public static double cos(double x)
        {
            return sin(x + Math.PI / 2);
        }

        /// <summary>
        /// Lists an enum's members by reading its public static fields, which for an enum are its
        /// named values, and unboxes each into T. A non-enum T throws ArgumentException with "T" as
        /// the parameter name.
        /// </summary>
        public static List<T> GetEnumValues<T>()
        {
            Type type = typeof(T);
            List<T> enumValues = new List<T>();
            if (type.IsEnum)
            {
                var r = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
                foreach (var ri in r)
                {
                    enumValues.Add((T)ri.GetValue(null));
                }
            }
            else
            {
                throw new ArgumentException("The argument must of type Enum or of a type derived from Enum", "T");
            }
            return enumValues;
        }
    }
}
