/*
 * Tracks which board tile is selected and animates a three-layer spinning cursor that glides
 * toward it. The selection changes through the step methods (left, right, up, down), through mouse
 * hit-testing in mouseControl, or through a free-floating joystick point in joystickControl. The
 * last two set the lastMovedByMouse or lastMovedByJoystick flag, and the step methods clear both
 * flags. update runs each frame: it uses those flags and the turret-management state to choose the
 * cursor's target, eases currentPosition toward it at distance-banded speeds, fades alpha and
 * resizes the cursor. DualSelector moves two selectors as one two-tile block and builds a PathNode
 * from their tiles.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// Selection cursor for one board tile; keeps currentRow, currentColumn and currentTile in
    /// step, plus an on-screen position that trails them.
    /// </summary>
    class TileSelector
    {
        Board board;

        ///the currentTile is the tile that the cursor is on
        Tile currentTile;
        /// <summary>
        /// Outline used only by drawOldStyle, which recenters it on every call.
        /// </summary>
        Box box;
        /// <summary>
        /// Shared by all instances; only the first constructed selector loads them.
        /// </summary>
        static ImageInfo selectorImage0, selectorImage1, selectorImage2;
        /// <summary>
        /// Spin of each cursor layer in radians, kept between 0 and 2π by update; size is the drawn
        /// edge length, eased between 40 and 75.
        /// </summary>
        float drawAngle0, drawAngle1, drawAngle2, size;

        /// <summary>
        /// Multiplied into the draw color; update moves it toward dimAmount by 0.055 per call, so a
        /// fade from 1 to 0 takes 19 updates.
        /// </summary>
        public float alpha;

        /// <summary>
        /// Target opacity set by setDim; alpha approaches it gradually.
        /// </summary>
        float dimAmount;

        public int currentRow, currentColumn;

        /// <summary>
        /// When skipUnusable is true, the step methods pass over UNUSABLE tiles.
        /// </summary>
        public bool skipPaths, skipUnusable;
        /// <summary>
        /// At most one of these is true. update reads them to choose the cursor's target.
        /// </summary>
        public bool lastMovedByMouse, lastMovedByJoystick;

        /// <summary>
        /// Where the cursor is drawn; it moves toward cursorDestination a limited distance per
        /// update instead of jumping.
        /// </summary>
        Vector2 currentPosition;
        Vector2 cursorDestination;
        /// <summary>
        /// Point moved by the left stick; the selected tile is whichever tile contains it. update
        /// resets it to the tile center whenever the joystick is not the active input.
        /// </summary>
        Vector2 joystickPosition;

        /// <summary>
        /// The cursor position starts at the origin, so the first updates glide it onto the
        /// starting tile; indexing [1][1] needs a board of at least two rows and two columns.
        /// </summary>
        public TileSelector(Board b)
        {
            lastMovedByMouse = false;
            lastMovedByJoystick = false;

            currentPosition = Vector2.Zero;
            cursorDestination = Vector2.Zero;
            joystickPosition = Vector2.Zero;

            if (selectorImage0 == null)
            {
                selectorImage0 = Image.getImageInfo("tileSelector0");
            }
            if (selectorImage1 == null)
            {
                selectorImage1 = Image.getImageInfo("tileSelector1");
            }
            if (selectorImage2 == null)
            {
                selectorImage2 = Image.getImageInfo("tileSelector2");
            }

            drawAngle1 = 0;
            drawAngle0 = 0;
            drawAngle2 = 0;
            size = 40;

            board = b;

            currentRow = 1;
            currentColumn = 1;
            currentTile = board.theBoard()[currentColumn][currentRow];
            skipPaths = false;
            skipUnusable = false;

            float borderWidth = 2.0f;
            // A square outline one tile wide with a 2-pixel border.
            box = new Box(currentTile.position, new Vector2(currentTile.lengthWidth, currentTile.lengthWidth), borderWidth, Color.BlanchedAlmond);
            alpha = 1f;
            dimAmount = 1f;
        }

        public Tile selectedTile()
        {
            return currentTile;
        }

        /// <summary>
        /// Per-frame step: spins the layers, picks the cursor's target, fades alpha, moves
        /// currentPosition, resizes the cursor and keeps the mouse or joystick point on the
        /// selection.
        /// </summary>
        public void update(int milliseconds)
        {
            // Each layer spins at its own rate and direction (+0.1, −0.075, +0.05 radians per
            // update) and is wrapped by 2π so the angles stay bounded.
            drawAngle0 += 0.1f;
            if (drawAngle0 > MathHelper.TwoPi)
            {
                drawAngle0 -= MathHelper.TwoPi;
            }
            drawAngle1 -= 0.075f;
            if (drawAngle1 < 0)
            {
                drawAngle1 += MathHelper.TwoPi;
            }
            drawAngle2 += 0.05f;
            if (drawAngle2 > MathHelper.TwoPi)
            {
                drawAngle2 -= MathHelper.TwoPi;
            }

            

            // Tile center: adds half a tile to the position's X and subtracts half a tile from its
            // Y. A tile at (100, 200) with halfLengthWidth 20 gives (120, 180).
            Vector2 destination = currentTile.position - new Vector2(-(currentTile.halfLengthWidth), currentTile.halfLengthWidth);

            // Also acts as the snap threshold: a cursor closer than this to its target lands on it
            // exactly.
            float speedModifier = 0.1f;

            // A selected turret base or active buying always sends the cursor to the tile center;
            // otherwise it follows the active input.
            if ((currentTile.state.status != TileState.TileStatus.TURRETBASE)
                && TurretManagement.state != TurretManagementState.BUYING
                && lastMovedByJoystick)
            {
                float x = Math.Abs(Controller.getController1().getCurrentJoystickValue(Joystick.LEFT, JoystickAxis.X));
                float y = Math.Abs(Controller.getController1().getCurrentJoystickValue(Joystick.LEFT, JoystickAxis.Y));

                // Readings under 0.05 in magnitude count as a resting stick, the same dead zone
                // that joystickControl uses.
                if (x < 0.05f) x = 0;
                if (y < 0.05f) y = 0;
                

                // A deflected stick makes the cursor follow the floating point; a resting stick
                // pulls both the cursor and that point back to the tile center.
                if ((x > 0) || (y > 0))
                {
                    cursorDestination = joystickPosition;
                }
                else
                {
                    cursorDestination = destination;
                    joystickPosition = destination;
                }
            }
            else if ((currentTile.state.status != TileState.TileStatus.TURRETBASE) 
                && TurretManagement.state != TurretManagementState.BUYING
                && lastMovedByMouse)
            {
                // With the mouse active, the cursor trails the pointer itself rather than the
                // tile.
                cursorDestination = Controller.getController1().getMouseLocation();
            }
            else
            {
                cursorDestination = destination;
            }

            

            // Steps alpha toward dimAmount by at most 0.055 without overshooting it.
            if (dimAmount < alpha)
                alpha = Math.Max(dimAmount, alpha - 0.055f);
            else if (alpha < dimAmount)
                alpha = Math.Min(dimAmount, alpha + 0.055f);

            // While fully transparent, the cursor keeps its last position.
            if (alpha > 0 && cursorDestination != currentPosition)
            {
                float distance = XnaUtility.distanceBetween(ref cursorDestination, ref currentPosition);

                if (distance < speedModifier)
                {
                    currentPosition = cursorDestination;
                }
                else
                {
                    
                    // Speeds are in pixels per update and depend on distance measured in tile
                    // widths. Heading to the tile center uses the first table; joystick and mouse
                    // tracking each have their own. With lengthWidth 30 and distance 100 (more
                    // than 90), the speed is 30 here and 60 in the other two tables.
                    if ((!lastMovedByMouse && !lastMovedByJoystick) || cursorDestination == destination)
                    {
                        if (distance > (currentTile.lengthWidth * 7))
                        {
                            speedModifier = 60f;
                        }
                        else if (distance > (currentTile.lengthWidth * 5))
                        {
                            speedModifier = 50f;
                        }
                        else if (distance > (currentTile.lengthWidth * 3))
                        {
                            speedModifier = 30f;
                        }
                        else if (distance > (currentTile.lengthWidth * 2))
                        {
                            speedModifier = 12f;
                        }
                        else if (distance > currentTile.lengthWidth)
                        {
                            speedModifier = 8f;
                        }
                        else if (distance > (currentTile.lengthWidth / 1.5f))
                        {
                            speedModifier = 5f;
                        }
                        else
                        {
                            // Inside two-thirds of a tile, speed is proportional to distance, so
                            // the cursor slows as it arrives: at 10 px with lengthWidth 30 the
                            // band edge is 20, giving 5·10/20 = 2.5 px.
                            speedModifier = 5f * distance / (currentTile.lengthWidth / 1.5f);
                        }
                    }
                    else if (lastMovedByJoystick)
                    {
                        if (distance > (currentTile.lengthWidth * 3))
                        {
                            speedModifier = 60f;
                        }
                        else if (distance > (currentTile.lengthWidth * 2))
                        {
                            speedModifier = 28f;
                        }
                        else if (distance > currentTile.lengthWidth)
                        {
                            speedModifier = 18f;
                        }
                        else if (distance > (currentTile.lengthWidth / 1.5f))
                        {
                            speedModifier = 12f;
                        }
                        else
                        {
                            speedModifier = 12f * distance / (currentTile.lengthWidth / 1.5f);
                        }
                    }                    
                    else
                    {                        
                        if (distance > (currentTile.lengthWidth * 3))
                        {
                            speedModifier = 60f;
                        }
                        else if (distance > (currentTile.lengthWidth * 2))
                        {
                            speedModifier = 24f;
                        }
                        else if (distance > currentTile.lengthWidth)
                        {
                            speedModifier = 16f;
                        }
                        else if (distance > (currentTile.lengthWidth / 1.5f))
                        {
                            speedModifier = 10f;
                        }
                        else
                        {
                            speedModifier = 10f * distance / (currentTile.lengthWidth / 1.5f);
                        }
                    }                    

                    // Moves speedModifier pixels along the straight line toward the target.
                    float angle = XnaUtility.calcAngle(ref currentPosition, ref cursorDestination);

                    currentPosition.X = currentPosition.X + XnaUtility.cos(angle) * speedModifier;
                    currentPosition.Y = currentPosition.Y + XnaUtility.sin(angle) * speedModifier;
                }
            }

            // The cursor grows by 2.5 per update up to 75 over a turret base or while buying, and
            // otherwise shrinks back to 40; a full change takes 14 updates.
            float f = 2.5f;
            if (currentTile.state.status == TileState.TileStatus.TURRETBASE || TurretManagement.state == TurretManagementState.BUYING)
            {
                size = Math.Min(75, size + f);
            }
            else
            {
                size = Math.Max(40, size - f);
            }

            // While keyboard or joystick drives the selection in MOVEMENT state, the mouse pointer
            // is held on the tile center every update.
            if (lastMovedByMouse == false && TurretManagement.state == TurretManagementState.MOVEMENT)
            {
                setMouseToTileLocation();
            }

            // The joystick point stays on the tile center unless the joystick is active outside
            // buying, so the next stick push starts from the selected tile.
            if (lastMovedByJoystick == false || TurretManagement.state == TurretManagementState.BUYING)
            {
                joystickPosition = destination;
            }
        }

        /// <summary>
        /// Only sets the target; update changes alpha toward it gradually.
        /// </summary>
        public void setDim(float amount)
        {
            dimAmount = amount;
        }

        /// <summary>
        /// Stacks the three layers at the animated position, each at its own spin angle, tinted red
        /// over UNUSABLE or PATH tiles and white otherwise, all scaled by alpha.
        /// </summary>
        public void draw()
        {
            Color c;
            if (currentTile.state.status == TileState.TileStatus.UNUSABLE ||
                currentTile.state.status == TileState.TileStatus.PATH)
            {
                c = Color.Red * alpha;
            }
            else
            {
                c = Color.White * alpha;
            }

            Image.drawCentered(selectorImage0, currentPosition, new Vector2(size, size), drawAngle0, c);
            Image.drawCentered(selectorImage1, currentPosition, new Vector2(size, size), drawAngle1, c);
            Image.drawCentered(selectorImage2, currentPosition, new Vector2(size, size), drawAngle2, c);
        }

        /// <summary>
        /// Outline placed on the tile itself rather than at the animated position; DualSelector
        /// draws with this.
        /// </summary>
        public void drawOldStyle()
        {
            box.setCenter(currentTile.position - new Vector2(-(currentTile.lengthWidth / 2), (currentTile.lengthWidth / 2)));
            box.draw(Color.White);
        }

        /// <summary>
        /// Steps one column toward 0. With tileSkip, PATH tiles are passed over, and with
        /// skipUnusable, UNUSABLE ones; only while skipping does column 0 wrap to the last column.
        /// Returns true only if the column changed. Example with 10 columns, starting at column 2
        /// with columns 1 and 0 on PATH: the scan moves to 1, then 0, wraps to 9 and stops there if
        /// 9 is free.
        /// </summary>
        public bool left()
        {
            lastMovedByMouse = false;
            lastMovedByJoystick = false;

            bool col0 = false;
            int prevColumn = currentColumn;

            if (currentColumn - 1 >= 0)
            {
                currentColumn--;
                currentTile = board.theBoard()[currentRow][currentColumn];
            }
            if (GameSettings.tileSkip || skipUnusable)
            {
                while ((GameSettings.tileSkip && currentTile.state.status == TileState.TileStatus.PATH) ||
                    (skipUnusable && currentTile.state.status == TileState.TileStatus.UNUSABLE))
                {
                    if (currentColumn - 1 >= 0)
                    {
                        currentColumn--;
                        currentTile = board.theBoard()[currentRow][currentColumn];
                    }
                    else if (currentColumn == 0)
                    {
                        currentColumn = board.columns - 1;
                        currentTile = board.theBoard()[currentRow][currentColumn];
                    }
                    // The scan came all the way back to the start, so the original column is
                    // restored.
                    if (currentColumn == prevColumn)
                    {
                        col0 = true;
                        break;
                    }
                }
            }
            if (col0)
            {
                currentColumn = prevColumn;
                currentTile = board.theBoard()[currentRow][prevColumn];
            }
            if (prevColumn != currentColumn)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors left toward the last column; while skipping, the last column wraps to 0.
        /// </summary>
        public bool right()
        {
            lastMovedByMouse = false;
            lastMovedByJoystick = false;

            bool lastCol = false;
            int prevColumn = currentColumn;

            if (currentColumn + 1 <= board.columns - 1)
            {
                currentColumn++;
                currentTile = board.theBoard()[currentRow][currentColumn];
            }
            if (GameSettings.tileSkip || skipUnusable)
            {
                while ((GameSettings.tileSkip && currentTile.state.status == TileState.TileStatus.PATH) ||
                         (skipUnusable && currentTile.state.status == TileState.TileStatus.UNUSABLE))
                {
                    if (currentColumn + 1 <= board.columns - 1)
                    {
                        currentColumn++;
                        currentTile = board.theBoard()[currentRow][currentColumn];
                    }
                    else if (currentColumn == board.columns - 1)
                    {
                        currentColumn = 0;
                        currentTile = board.theBoard()[currentRow][currentColumn];
                    }
                    if (currentColumn == prevColumn)
                    {
                        lastCol = true;
                        break;
                    }
                }
            }
            if (lastCol)
            {
                currentColumn = prevColumn;
                currentTile = board.theBoard()[currentRow][prevColumn];
            }

            if (prevColumn != currentColumn)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same scheme on rows toward higher indices; while skipping, the last row wraps to row 0.
        /// </summary>
        public bool up()
        {
            lastMovedByMouse = false;
            lastMovedByJoystick = false;

            bool lastRow = false;
            int prevRow = currentRow;

            if (currentRow + 1 <= board.rows - 1)
            {
                currentRow++;
                currentTile = board.theBoard()[currentRow][currentColumn];
            }
            if (GameSettings.tileSkip || skipUnusable)
            {
                while ((GameSettings.tileSkip && currentTile.state.status == TileState.TileStatus.PATH) ||
                         (skipUnusable && currentTile.state.status == TileState.TileStatus.UNUSABLE))
                {
                    if (currentRow + 1 <= board.rows - 1)
                    {
                        currentRow++;
                        currentTile = board.theBoard()[currentRow][currentColumn];
                    }
                    else if (currentRow == board.rows - 1)
                    {
                        currentRow = 0;
                        currentTile = board.theBoard()[currentRow][currentColumn];
                    }
                    if (currentRow == prevRow)
                    {
                        lastRow = true;
                        break;
                    }
                }
            }

            if (lastRow)
            {
                currentRow = prevRow;
                currentTile = board.theBoard()[prevRow][currentColumn];
            }
            if (prevRow != currentRow)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same scheme on rows toward lower indices; while skipping, row 0 wraps to the last row.
        /// </summary>
        public bool down()
        {
            lastMovedByMouse = false;
            lastMovedByJoystick = false;

            bool row0 = false;
            int prevRow = currentRow;

            if (currentRow - 1 >= 0)
            {
                currentRow--;
                currentTile = board.theBoard()[currentRow][currentColumn];
            }
            if (GameSettings.tileSkip || skipUnusable)
            {
                while ((GameSettings.tileSkip && currentTile.state.status == TileState.TileStatus.PATH) ||
                         (skipUnusable && currentTile.state.status == TileState.TileStatus.UNUSABLE))
                {
                    if (currentRow - 1 >= 0)
                    {
                        currentRow--;
                        currentTile = board.theBoard()[currentRow][currentColumn];
                    }
                    else if (currentRow == 0)
                    {
                        currentRow = board.rows - 1;
                        currentTile = board.theBoard()[currentRow][currentColumn];
                    }
                    if (currentRow == prevRow)
                    {
                        row0 = true;
                        break;
                    }
                }
            }

            if (row0)
            {
                currentRow = prevRow;
                currentTile = board.theBoard()[prevRow][currentColumn];
            }
            if (prevRow != currentRow)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Acts only when the mouse moved. Scans row by row for the first tile whose square
        /// strictly contains the pointer, so a pointer exactly on an edge matches no tile. If
        /// nothing matches, the selection stays, yet the mouse still becomes the active input and
        /// update makes the cursor trail the pointer.
        /// </summary>
        public void mouseControl()
        {
            if (Controller.getController1().didMouseMove())
            {
                Vector2 mouseLoc = Controller.getController1().getMouseLocation();
                bool found = false;

                for (int r = 0; r < board.rows; r++)
                {
                    for (int c = 0; c < board.columns; c++)
                    {
                        if ((mouseLoc.X > board.theBoard()[r][c].Center().X - (board.theBoard()[r][c].lengthWidth / 2)) &&
                            (mouseLoc.X < board.theBoard()[r][c].Center().X + (board.theBoard()[r][c].lengthWidth / 2)) &&
                            (mouseLoc.Y < board.theBoard()[r][c].Center().Y + (board.theBoard()[r][c].lengthWidth / 2)) &&
                             (mouseLoc.Y > board.theBoard()[r][c].Center().Y - (board.theBoard()[r][c].lengthWidth / 2)))
                        {
                            currentColumn = c;
                            currentRow = r;
                            currentTile = board.theBoard()[currentRow][currentColumn];
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
                lastMovedByMouse = true;
                lastMovedByJoystick = false;
            }
        }

        /// <summary>
        /// Moves the floating point by up to 6.5 pixels per axis per call, keeps it 30 pixels
        /// inside the board edges, and then selects the tile containing it with the same strict
        /// test as mouseControl. A resting stick returns early and leaves the input flags
        /// unchanged.
        /// </summary>
        public void joystickControl()
        {
            float x = Controller.getController1().getCurrentJoystickValue(Joystick.LEFT, JoystickAxis.X);
            float y = Controller.getController1().getCurrentJoystickValue(Joystick.LEFT, JoystickAxis.Y);

            if (Math.Abs(x) < 0.05f) x = 0;
            if (Math.Abs(y) < 0.05f) y = 0;

            if (x == 0 && y == 0) return;


            joystickPosition.X += x * 6.5f;
            joystickPosition.Y += y * 6.5f;

            // A clamped coordinate lands 0.25 inside the limit; with RIGHT_EDGE at 800, X becomes
            // 769.75.
            const float CURSOR_MIN_DISTANCE = 30f;
            if (joystickPosition.X > Board.RIGHT_EDGE - CURSOR_MIN_DISTANCE)
            {
                joystickPosition.X = Board.RIGHT_EDGE - CURSOR_MIN_DISTANCE - 0.25f;
            }
            else if (joystickPosition.X < Board.LEFT_EDGE + CURSOR_MIN_DISTANCE)
            {
                joystickPosition.X = Board.LEFT_EDGE + CURSOR_MIN_DISTANCE + 0.25f;
            }

            // Same clamp on Y, with TOP_EDGE as the upper limit and BOTTOM_EDGE as the lower.
            if (joystickPosition.Y > Board.TOP_EDGE - CURSOR_MIN_DISTANCE)
            {
                joystickPosition.Y = Board.TOP_EDGE - CURSOR_MIN_DISTANCE - 0.25f;
            }
            else if (joystickPosition.Y < Board.BOTTOM_EDGE + CURSOR_MIN_DISTANCE)
            {
                joystickPosition.Y = Board.BOTTOM_EDGE + CURSOR_MIN_DISTANCE + 0.25f;
            }

            Vector2 joyLoc = joystickPosition;

            bool found = false;

            for (int r = 0; r < board.rows; r++)
            {
                for (int c = 0; c < board.columns; c++)
                {
                    if ((joyLoc.X > board.theBoard()[r][c].Center().X - (board.theBoard()[r][c].lengthWidth / 2)) &&
                        (joyLoc.X < board.theBoard()[r][c].Center().X + (board.theBoard()[r][c].lengthWidth / 2)) &&
                        (joyLoc.Y < board.theBoard()[r][c].Center().Y + (board.theBoard()[r][c].lengthWidth / 2)) &&
                         (joyLoc.Y > board.theBoard()[r][c].Center().Y - (board.theBoard()[r][c].lengthWidth / 2)))
                    {
                        currentColumn = c;
                        currentRow = r;
                        currentTile = board.theBoard()[currentRow][currentColumn];
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
            lastMovedByJoystick = true;
            lastMovedByMouse = false;
        }

        /// <summary>
        /// If the tile's status differs from the enum's default value, tries one step right and,
        /// only if that did not move, one step up; it makes that single attempt and does not check
        /// the resulting tile.
        /// </summary>
        public void findFreeTile()
        {
            if (currentTile.state.status != default(TileState.TileStatus))
            {
                if (!right())
                {
                    up();
                }
            }
        }

        /// <summary>
        /// Uses the same center offset as update.
        /// </summary>
        public void setMouseToTileLocation()
        {
            Vector2 destination = currentTile.position - new Vector2(-(currentTile.halfLengthWidth), currentTile.halfLengthWidth);
            Controller.getController1().setMouseLocation(destination);
        }
    }

    /// <summary>
    /// Two selectors moved as a two-tile block. In Horizontal orientation slave sits one column
    /// right of master; in Vertical it sits one row lower. For edge moves, the selector on the
    /// leading side moves first and the other follows only if it moved, so a board edge stops the
    /// pair together.
    /// </summary>
    class DualSelector
    {
        public TileSelector master;
        public TileSelector slave;

        public enum Orientation
        {
            Vertical = 0,
            Horizontal = 1,
        }

        public Orientation orientation;

        Board board;

        public DualSelector(Board b)
        {
            board = b;
            master = new TileSelector(b);
            slave = new TileSelector(b);
            master.skipPaths = false;
            slave.skipPaths = false;

            // Places slave one column right of master, the starting Horizontal layout.
            slave.right();

            orientation = Orientation.Horizontal;
        }

        /// <summary>
        /// In Horizontal, master is the left tile, so it leads; in Vertical, both step side by side
        /// on their own.
        /// </summary>
        public void left()
        {
            if (orientation == Orientation.Horizontal)
            {
                if (master.left())
                {
                    slave.left();
                }
            }
            else
            {
                master.left();
                slave.left();
            }
        }

        /// <summary>
        /// In Horizontal, slave is the right tile, so it leads and master follows.
        /// </summary>
        public void right()
        {
            if (orientation == Orientation.Horizontal)
            {
                if (slave.right())
                {
                    master.right();
                }
            }
            else
            {
                master.right();
                slave.right();
            }
        }

        /// <summary>
        /// In Vertical, master has the higher row index, so it leads.
        /// </summary>
        public void up()
        {
            if (orientation == Orientation.Horizontal)
            {
                master.up();
                slave.up();
            }
            else
            {
                if (master.up())
                {
                    slave.up();
                }
            }
        }

        /// <summary>
        /// In Vertical, slave has the lower row index, so it leads.
        /// </summary>
        public void down()
        {
            if (orientation == Orientation.Horizontal)
            {
                master.down();
                slave.down();
            }
            else
            {
                if (slave.down())
                {
                    master.down();
                }
            }
        }

        public void draw()
        {
            master.drawOldStyle();
            slave.drawOldStyle();
        }

        /// <summary>
        /// Rotates the pair around master. Going to Vertical, master.down() tests for a lower row
        /// and master.up() undoes it; slave then steps down and left to sit under master. On row 0
        /// the test fails, so master moves up a row instead and slave moves left into master's
        /// column. Going to Horizontal, slave steps right and up beside master; in the last column
        /// slave cannot move right, so master steps left instead.
        /// </summary>
        public void switchOrientation()
        {
            if (orientation == Orientation.Horizontal)
            {
                orientation = Orientation.Vertical;
                if (master.down())
                {
                    master.up();
                    slave.down();
                    slave.left();
                }
                else
                {
                    if (master.left())
                    {
                        master.right();
                        master.up();
                        slave.left();
                    }
                    else
                    {
                        master.up();
                        slave.down();
                        slave.left();
                    }
                }
            }
            else
            {
                orientation = Orientation.Horizontal;
                if (master.right())
                {
                    master.left();
                    slave.right();
                    slave.up();
                }
                else
                {
                    master.left();
                    slave.right();
                    slave.up();
                }
            }
        }

        /// <summary>
        /// Master's tile first, then slave's.
        /// </summary>
        public PathNode getPathNode()
        {
            return new PathNode(master.selectedTile(), slave.selectedTile());
        }
    }
}
