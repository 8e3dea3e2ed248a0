/*
 * Builds and keeps the game board: a grid of tiles plus the lines that outline path tiles, a
 * cached render target holding the drawn path layer, and the entrance and exit markers at the path
 * ends. load marks tile statuses from an encrypted XML layout, recalculateBorders turns path edges
 * into lines, and redrawTargets renders path tiles and lines into the cached target that
 * drawBoardTiles overlays each frame. update pulses the path-end brightness, starts random
 * single-tile flashes and flags the cache for re-rendering if its contents were lost. One static
 * instance is shared through getInstance and handleChanges.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class Board
    {
        // board geometry
        public const float TILE_SIZE = 30; // in points
        public readonly static float LEFT_EDGE = 65;
        public readonly static float RIGHT_EDGE = 905;
        public readonly static float TOP_EDGE = 635;
        public readonly static float BOTTOM_EDGE = 35;
        /// <summary>
        /// With the edges above, CENTER_X is (905 - 65) / 2 + 65 = 485 and CENTER_Y is (635 - 35) /
        /// 2 + 35 = 335.
        /// </summary>
        public readonly static float CENTER_X = (RIGHT_EDGE - LEFT_EDGE) / 2 + LEFT_EDGE;
        public readonly static float CENTER_Y = (TOP_EDGE - BOTTOM_EDGE) / 2 + BOTTOM_EDGE;
        /// <summary>
        /// Every constructor call, setInstance and a first getInstance overwrite this, and
        /// handleChanges reads it without a null check.
        /// </summary>
        public static Board boardInstance;
        
        // these two are pretty self explanitory
        public int rows, columns;
        
        // lowerLeft : the left corner of the rectangle that makes up the game board
        public Vector2 lowerLeft;
        
        // specifies if the board should be redrawn
        public bool shouldRedrawRenderTargets = true;

        // the size of an individual tile, probably 15 points
        private float tileSize;

        // used when fading paths
        private float pathBorderBrightness;
        /// <summary>
        /// Direction of the brightness pulse in update: true while dimming toward 0.65, false while
        /// brightening toward 1.0.
        /// </summary>
        private bool fadeOut;

        // so we can do the Twinkle effect
        private int twinkleTimer;
        
        // all the tiles in the board
        private List<List<Tile>> board;

        // so we can do the random board effect on two lists instead of
        // just one big one
        private List<Tile> freeAndTurretTiles;

        // all the lines that border the tiles
        // and path tiles
        private List<Line> tileBorders;
        /// <summary>
        /// Rebuilt by recalculateBorders and drawn only into pathTilesTarget, never straight to the
        /// screen.
        /// </summary>
        private List<Line> pathBorders;

        // the paths themselves
        private List<Path> paths;

        // so we can fade the ends of the paths
        private List<Tile> entranceTiles;
        /// <summary>
        /// Filled by setPaths with the first and last tiles of ground paths, deduplicated, and
        /// drawn by drawPathEnds.
        /// </summary>
        private List<Tile> exitTiles;

        // the level theme
        private LevelTheme theme;

        /// <summary>
        /// Picks which free or turret-base tile twinkles in update.
        /// </summary>
        private System.Random rand;

        // stuff to cache the results of writing the path border tiles
        // onto a texture, so we don't have to do that every loop
        // (besides the obvious caching ;) )
        private RenderTarget2D pathTilesTarget;

        // images to draw the path fades
        private static ImageInfo pathFadeLeftImage;
        /// <summary>
        /// Shared by all boards and loaded only by the first constructor that finds them null.
        /// </summary>
        private static ImageInfo pathFadeRightImage;
        private static ImageInfo pathFadeBottomImage;
        private static ImageInfo pathFadeTopImage;
        

        // constructors
        public Board(int c, int r, Vector2 lLeft, float tSize)
        {
            rows = r;
            columns = c;
            lowerLeft = lLeft;
            tileSize = tSize;
            tileBorders = new List<Line>(500);
            pathBorders = new List<Line>(500);
            // The lists must exist before initialize runs, since it checks board.Count to decide
            // whether to create or reposition tiles.
            board = new List<List<Tile>>(500);
            freeAndTurretTiles = new List<Tile>(500);
            entranceTiles = new List<Tile>(10);
            exitTiles = new List<Tile>(10);

            initialize();

            pathBorderBrightness = 0.75f;
            fadeOut = false;
            theme = LevelTheme.NORMAL;
            pathTilesTarget = XnaUtility.getNewRenderTarget();
            // The newest board becomes the shared instance, replacing any earlier one.
            boardInstance = this;

            // The tick count is cast to int, so only its low 32 bits seed the generator.
            rand = new System.Random((int)System.DateTime.Now.Ticks);

            if ( Board.pathFadeBottomImage == null )
            {
                Board.pathFadeBottomImage = Image.getImageInfo("pathFadeBottom");
            }
            if ( Board.pathFadeTopImage == null )
            {
                Board.pathFadeTopImage = Image.getImageInfo("pathFadeTop");
            }
            if ( Board.pathFadeLeftImage == null )
            {
                Board.pathFadeLeftImage = Image.getImageInfo("pathFadeLeft");
            }
            if ( Board.pathFadeRightImage == null )
            {
                Board.pathFadeRightImage = Image.getImageInfo("pathFadeRight");
            }
        }

        public static void setInstance(Board b)
        {
            Board.boardInstance = b;
        }

        public static Board getInstance()
        {
            if ( Board.boardInstance == null )
            {
                // Built lazily as 28 columns by 20 rows of 15-point tiles starting at (LEFT_EDGE,
                // BOTTOM_EDGE), which puts the grid's far corner at 65 + 28 * 15 = 485 and 35 + 20
                // * 15 = 335.
                boardInstance = new Board(28, 20, new Vector2(LEFT_EDGE, BOTTOM_EDGE), 15);
            }
            return Board.boardInstance;
        }
        // set functions
        public void setProperties(Vector2 lLeft, float tSize)
        {
            lowerLeft = lLeft;
            tileSize = tSize;
            // Tiles already exist at this point, so initialize only moves and resizes them and
            // keeps their states.
            initialize();
        }

        public void setTheme(LevelTheme t)
        {
            theme = t;

            // Only tile colours change here, and the cached path target is not flagged for redraw.
            for ( int a = 0; a < board.Count; a++ )
            {
                for ( int b = 0; b < board[a].Count; b++ )
                {
                    board[a][b].setColorTheme(t);
                }
            }
        }

        public void setPaths(List<Path> paths)
        {
            this.paths = paths;
            // The lists are cleared first, so a path list that is empty or holds only flight paths
            // leaves no end markers.
            this.entranceTiles.Clear();
            this.exitTiles.Clear();
            for (int a = 0; a < paths.Count; a++)
            {
                Path p = paths[a];
                // Flight paths get no entrance or exit markers.
                if (!p.isFlightPath)
                {
                    // A path end node can span two tiles, so both of its tiles are marked;
                    // Contains keeps a tile shared by several paths from being drawn twice.
                    Tile t = p.nodeAt(0).tiles[0];
                    if ( !entranceTiles.Contains(t) )
                    {
                        entranceTiles.Add(t);
                    }
                    if (p.nodeAt(0).tiles.Count > 1)
                    {
                        t = p.nodeAt(0).tiles[1];
                        if ( !entranceTiles.Contains(t) )
                        {
                            entranceTiles.Add(t);
                        }
                    }
                    t = p.nodeAt(p.size() - 1).tiles[0];
                    if ( !exitTiles.Contains(t) )
                    {
                        exitTiles.Add(t);
                    }
                    if (p.nodeAt(p.size()-1).tiles.Count>1)
                    {
                        t = p.nodeAt(p.size() - 1).tiles[1];
                        if ( !exitTiles.Contains(t) )
                        {
                            exitTiles.Add(t);
                        }
                    }                    
                }
            }
        }

        // draw functions

        // draws all the tiles in the board, including the
        // path border tiles
        private void drawBoardTiles(float alpha)
        {
            // The alpha is set once through a static on Tile, so it applies to every tile drawn
            // afterwards until changed again.
            Tile.setTileAlpha(alpha);
            for (int a = 0; a < board.Count; a++)
            {
                for (int b = 0; b < board[a].Count; b++)
                {
                    // Path tiles are skipped here because they are already in pathTilesTarget,
                    // which is drawn on top with the same alpha.
                    if (board[a][b].state.status != TileState.TileStatus.PATH)
                    {
                        board[a][b].draw();
                    }
                }
            }
            Image.draw(pathTilesTarget, ScreenConstants.TOP_LEFT, ScreenConstants.FULL_SCREEN,
                       Color.White * alpha);

        }

        // draws the path borders
        private void drawPathBorders()
        {
            Color lines = Color.LightSkyBlue;
            for (int a = 0; a < pathBorders.Count; a++)
            {
                pathBorders[a].draw(lines);
            }
        }

        // draws the tile borders
        private void drawTileBorders()
        {
            for (int a = 0; a < tileBorders.Count; a++)
            {
                tileBorders[a].draw();
            }
        }

        // save the path borders to a texture so we don't have to loop over 500 tiles
        // any more often than we need to
        public void savePathBoardersToTexture()
        {
            // Path tiles are rendered opaque into the cache; fading happens only when the whole
            // target is drawn in drawBoardTiles.
            Tile.setTileAlpha(1.0f);
            XnaUtility.setRenderTarget(pathTilesTarget);
            for (int a = 0; a < board.Count; a++)
            {
                for (int b = 0; b < board[a].Count; b++)
                {
                    if (board[a][b].state.status == TileState.TileStatus.PATH)
                    {
                        board[a][b].draw();
                    }
                }
            }
            drawPathBorders();
            // Setting the target to null sends later drawing back to the screen.
            XnaUtility.setRenderTarget(null);
        }

        // If the device is lost during the lifetime of the game we'll need to do this to clear out our
        // now bad data from the render texture, as well as recalculate the borders
        public void getNewRenderTargets()
        {
            initialize();
            pathTilesTarget.Dispose();
            pathTilesTarget = XnaUtility.getNewRenderTarget();
        }
        

        // whenever we do something to the board that could change
        // the borders of the board
        public static void handleChanges()
        {
            // Requires boardInstance to be set; the borders are rebuilt at once, but the cache is
            // re-rendered only on the next redrawTargets call.
            boardInstance.recalculateBorders();
            boardInstance.shouldRedrawRenderTargets = true;
        }
        // instantiates all the tiles
        public void initialize()
        {
            // On the first call the grid is empty and is created; later calls, from setProperties
            // or getNewRenderTargets, reuse the same rows x columns tiles.
            if (theBoard().Count == 0)
            {
                board.Clear();
                freeAndTurretTiles.Clear();
                for (int a = 0; a < rows; a++)
                {
                    board.Add(new List<Tile>(50));
                    for (int b = 0; b < columns; b++)
                    {
                        // Row a and column b map to position (b * tileSize + lowerLeft.X, a *
                        // tileSize + lowerLeft.Y); with the getInstance values, column 2, row 3
                        // lands at (95, 80).
                        board[a].Add
                            (new Tile
                                 (new Vector2(b * tileSize + lowerLeft.X, a * tileSize + lowerLeft.Y),
                                  tileSize,
                                  b,
                                  a));
                    }
                }
            }
            else
            {
                for (int a = 0; a < rows; a++)
                {
                    for (int b = 0; b < columns; b++)
                    {
                        // The state is saved before setProperties and put back after it, so each
                        // tile's status survives repositioning.
                        TileState newState = board[a][b].state;
                        board[a][b].setProperties(new Vector2(b * tileSize + lowerLeft.X, a * tileSize + lowerLeft.Y),
                                                  tileSize,
                                                  b,
                                                  a);
                        board[a][b].state = newState;
                    }
                }
            }
        }

        // recalculates where the board borders are and stores them for
        // later drawing
        public void recalculateBorders()
        {
            tileBorders.Clear();
            pathBorders.Clear();
            // The outer ring of rows and columns is never examined, and the b != 1, a != 1 and
            // Count - 2 checks below also leave out edges that face that ring, so paths running
            // off the board get no line where they leave it.
            for (int a = 1; a < board.Count - 1; a++)
            {
                for (int b = 1; b < board[a].Count - 1; b++)
                {
                    // Only edges between a path tile and a non-path neighbour get a line; an edge
                    // between two path tiles gets none.
                    if (board[a][b].state.status == TileState.TileStatus.PATH)
                    {
                        if (b != 1 && board[a][b - 1].state.status != TileState.TileStatus.PATH)
                        {
                            // The edge toward column b - 1 runs from position down to position.Y -
                            // lengthWidth; lines are 2 points wide in low-res mode and 1.5
                            // otherwise.
                            pathBorders.Add
                            (
                                new Line
                                (
                                    new Vector2(board[a][b].position.X,
                                                board[a][b].position.Y),
                                    new Vector2(board[a][b].position.X,
                                                board[a][b].position.Y - board[a][b].lengthWidth),
                                    (XnaUtility.lowRes ? 2 : 1.5f),
                                    Color.LightBlue
                                )
                            );
                        }
                        if (b != board[a].Count - 2 && board[a][b + 1].state.status != TileState.TileStatus.PATH)
                        {
                            pathBorders.Add
                            (
                                new Line
                                (
                                    new Vector2(board[a][b].position.X + board[a][b].lengthWidth,
                                                board[a][b].position.Y),
                                    new Vector2(board[a][b].position.X + board[a][b].lengthWidth,
                                                board[a][b].position.Y - board[a][b].lengthWidth),
                                    (XnaUtility.lowRes ? 2 : 1.5f),
                                    Color.LightBlue
                                )
                            );
                        }
                        // The edge toward row a + 1 lies at position.Y, and the edge toward row a
                        // - 1 below lies at position.Y - lengthWidth.
                        if (a != board.Count - 2 && board[a + 1][b].state.status != TileState.TileStatus.PATH)
                        {
                            pathBorders.Add
                            (
                                new Line
                                (
                                    new Vector2(board[a][b].position.X,
                                                board[a][b].position.Y),
                                    new Vector2(board[a][b].position.X + board[a][b].lengthWidth,
                                                board[a][b].position.Y),
                                    (XnaUtility.lowRes ? 2 : 1.5f),
                                    Color.LightBlue
                                )
                            );
                        }
                        if (a != 1 && board[a - 1][b].state.status != TileState.TileStatus.PATH)
                        {
                            pathBorders.Add
                            (
                                new Line
                                (
                                    new Vector2(board[a][b].position.X,
                                                board[a][b].position.Y - board[a][b].lengthWidth),
                                    new Vector2(board[a][b].position.X + board[a][b].lengthWidth,
                                                board[a][b].position.Y - board[a][b].lengthWidth),
                                    (XnaUtility.lowRes ? 2 : 1.5f),
                                    Color.LightBlue
                                )
                            );
                        }
                    }
                }
            }
        }

        // see if the device was lost
        public void checkCachedBoardImages()
        {
            // If the device dropped the render target's contents, the flag makes the next
            // redrawTargets call render the path layer again.
            if (pathTilesTarget.IsContentLost)
            {
                shouldRedrawRenderTargets = true;
            }
        }

        // adjust alpha of paths based on how long it's been
        // since last adjustment
        public void update(int miliseconds)
        {
            // The brightness step is fixed per call and not scaled by miliseconds; starting at
            // 0.75 it needs 28 calls of +0.009 to reach 1.0, then 47 calls of -0.0075 to get down
            // to 0.65.
            if (fadeOut)
            {
                pathBorderBrightness -= 0.0075f;
                if (pathBorderBrightness <= 0.65f)
                {
                    pathBorderBrightness = 0.65f;
                    fadeOut = false;
                }
            }
            else
            {
                pathBorderBrightness += 0.009f;
                if (pathBorderBrightness >= 1.0f)
                {
                    pathBorderBrightness = 1.0f;
                    fadeOut = true;
                }
            }
            // The timer keeps the remainder past 45 ms, so with 16 ms frames it goes 16, 32, 48,
            // flashes, and drops to 3; at most one flash starts per call even if several 45 ms
            // periods have passed.
            twinkleTimer += miliseconds;
            // Before load has filled freeAndTurretTiles the list is empty, so no flash starts and
            // the timer keeps growing.
            if (twinkleTimer >= 45 && freeAndTurretTiles.Count > 0)
            {
                Tile target = freeAndTurretTiles[rand.Next(freeAndTurretTiles.Count)];
                // Effect objects come from ObjectPool and are handed to BoardEffectsManager, which
                // runs them.
                SingleTileFlashBoardEffect be = (SingleTileFlashBoardEffect) ObjectPool.getObject(typeof(SingleTileFlashBoardEffect));
                be.init(this, target.state.rowPositions, target.state.columnPosition);
                BoardEffectsManager.DoEffect(be);
                twinkleTimer -= 45;
            }
            Tile.updateTileColor();
            checkCachedBoardImages();
        }

        public void redrawTargets()
        {
            // The flag keeps the costly pass over every tile to the frames where something changed
            // or the target lost its contents.
            if (shouldRedrawRenderTargets)
            {
                savePathBoardersToTexture();
                shouldRedrawRenderTargets = false;
            }
        }

        public void draw(float alpha)
        {
            drawBoardTiles(alpha);
        }

        public void drawPathEnds(float externalAlpha)
        {
            // draw the path ends
            Color entrances, exits;

            // Want to fade path ends
            // Colors are scaled by the pulsing brightness so the path ends fade in step with it.
            entrances = new Color(Color.LimeGreen.ToVector3() * pathBorderBrightness);
            // Scaling the colour vector darkens the colour; at brightness 0.65 LimeGreen (50, 205,
            // 50) becomes about (33, 133, 33).
            exits = new Color(Color.Red.ToVector3() * pathBorderBrightness);

            foreach (Tile t in this.entranceTiles)
            {
                drawEnd(t, entrances, externalAlpha);
            }

            foreach (Tile t in this.exitTiles)
            {
                drawEnd(t, exits, externalAlpha);
            }
        }

        private void drawEnd(Tile t, Color c, float alpha)
        {
            // The side is picked from the tile's grid position, column checks first, so a corner
            // tile in column 0 uses the left fade; a tile on no edge is not drawn.
            if ( t.state.columnPosition == 0 )
            { // on the left side
                // The left fade is half a tile wide and a full tile tall, placed from the tile
                // centre shifted by half a tile on both axes.
                Image.draw(pathFadeLeftImage, new Vector2(t.Center().X + t.halfLengthWidth, t.Center().Y + t.halfLengthWidth), new Vector2(t.halfLengthWidth, t.lengthWidth), 0, c * alpha);
            }
            else if ( t.state.columnPosition == 27 )
            { // on the right side
                Image.draw(pathFadeRightImage, new Vector2(t.Center().X - t.lengthWidth, t.Center().Y + t.halfLengthWidth), new Vector2(t.halfLengthWidth, t.lengthWidth), 0, c * alpha);
            }
            else if ( t.state.rowPositions == 0 )
            { // on the bottom
                Image.draw(pathFadeBottomImage, new Vector2(t.Center().X - t.halfLengthWidth, t.Center().Y + t.lengthWidth), new Vector2(t.lengthWidth, t.halfLengthWidth), 0, c * alpha);
            }
            else if ( t.state.rowPositions == 19 )
            { // on the top
                Image.draw(pathFadeTopImage, new Vector2(t.Center().X - t.halfLengthWidth, t.Center().Y - t.halfLengthWidth), new Vector2(t.lengthWidth, t.halfLengthWidth), 0, c * alpha);
            }
        }
        
        public void reset()
        {
            // The old target is disposed before a fresh one replaces it.
            pathTilesTarget.Dispose();
            pathTilesTarget = XnaUtility.getNewRenderTarget();
            for (int a = 0; a < board.Count; a++)
            {
                for (int b = 0; b < board[a].Count; b++)
                {
                    // Every tile becomes FREE, the outer ring too, so recalculateBorders finds no
                    // path tiles and produces no lines.
                    board[a][b].state.status = TileState.TileStatus.FREE;
                }
            }
            recalculateBorders();
            shouldRedrawRenderTargets = true;
        }

        /// <summary>
        /// TURRETBASE tiles become FREE without any border or cache update, since neither status is
        /// PATH.
        /// </summary>
        public void cleanUpTowerBases()
        {
            for ( int a = 0; a < board.Count; a++ )
            {
                for ( int b = 0; b < board[a].Count; b++ )
                {
                    Tile t = board[a][b];
                    if ( t.state.status == TileState.TileStatus.TURRETBASE )
                    {
                        t.state.status = TileState.TileStatus.FREE;
                    }
                }
            }
        }
        // returns all the tiles
        public List<List<Tile>> theBoard()
        {
            return board;
        }

        // loads a board layout from a file
        public void load(string xmlFile)
        {
            // set the default stuff
            int a, b;
            for (a = 0; a < rows; a++)
            {
                for (b = 0; b < columns; b++)
                {
                    // Only the outer ring is forced to UNUSABLE here; interior tiles keep whatever
                    // status they had unless the file lists them.
                    if (a == 0 || b == 0 || a == rows - 1 || b == columns - 1)
                    {
                        board[a][b].state.status = TileState.TileStatus.UNUSABLE;
                    }
                }
            }

            // parse the file
            int xPos = 0;
            int yPos = 0;
            TileState.TileStatus stat = TileState.TileStatus.FREE;

            System.IO.Stream input = new System.IO.FileStream(xmlFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.BinaryReader dataReader = new System.IO.BinaryReader(input);
            // The whole file is read into memory and decrypted with DataProtection.DecryptBytes
            // before it is parsed as XML from a memory stream.
            byte[] data = DataProtection.DecryptBytes(dataReader.ReadBytes((int)dataReader.BaseStream.Length), "PLACEHOLDER_PASSWORD", "PLACEHOLDER_SALT");
            dataReader.Close();
            input.Close();
            input = new System.IO.MemoryStream(data, 0, data.Length);
            System.Xml.XmlReader reader = System.Xml.XmlReader.Create(input);

            while (reader.Read())
            {
                if (reader.Name == "Board")
                {
                    continue;
                }
                else if (reader.Name == "Tile")
                {
                    // A Tile element is read as three children in a fixed order: x (column), y
                    // (row) and a status string; the first Read steps into the element.
                    reader.Read();
                    xPos = reader.ReadElementContentAsInt();
                    yPos = reader.ReadElementContentAsInt();

                    string statString = reader.ReadElementContentAsString();
                    // A status string that matches none of the three names leaves stat at the
                    // previous tile's value.
                    if (statString == "UNUSABLE")
                    {
                        stat = TileState.TileStatus.UNUSABLE;
                    }
                    else if (statString == "PATH")
                    {
                        stat = TileState.TileStatus.PATH;
                    }
                    else if (statString == "FREE")
                    {
                        stat = TileState.TileStatus.FREE;
                    }
                    // The y value indexes the row list and x the column, matching the
                    // board[row][column] layout.
                    board[yPos][xPos].state.status = stat;
                }
            }
            // The twinkle pool is rebuilt from the statuses just loaded, so it holds only FREE and
            // TURRETBASE tiles.
            freeAndTurretTiles.Clear();

            for (int i = 0; i < board.Count; i++)
            {
                for (int j = 0; j < board[i].Count; j++)
                {
                    if (board[i][j].state.status == TileState.TileStatus.FREE ||
                        board[i][j].state.status == TileState.TileStatus.TURRETBASE)
                    {
                        freeAndTurretTiles.Add(board[i][j]);
                    }
                }
            }
            twinkleTimer = 0;
            // Borders are recalculated, but shouldRedrawRenderTargets is not set here.
            recalculateBorders();
            // Old effects are cleared, then two wave effects sweep along the X axis in opposite
            // directions.
            BoardEffectsManager.clearEffects();
            WaveBoardEffect wbe = (WaveBoardEffect) ObjectPool.getObject(typeof(WaveBoardEffect));
            wbe.init(this, Axis.X_AXIS, WaveEffectDirection.POSITIVE);
            BoardEffectsManager.DoEffect(wbe);
            wbe = (WaveBoardEffect) ObjectPool.getObject(typeof(WaveBoardEffect));
            wbe.init(this, Axis.X_AXIS, WaveEffectDirection.NEGATIVE);
            BoardEffectsManager.DoEffect(wbe);
            reader.Close();
            input.Close();
        }
    }
}
