/*
 * Builds a random dungeon level on a background thread and answers tile and collision queries for
 * it. The level is stored in two grids indexed [x, y]: mapData holds tile IDs, with -1 meaning
 * empty, and mapBoundData holds collision codes. GenNewLevel starts Generate on its own thread.
 * Generate fills the map solid, carves 2 to 9 rooms and the corridors between them, then runs four
 * exgen passes that add walls, borders, corners and the exit, and queues overlay MapTiles; only
 * then does it set doneGenerating. Draw shows progress text until that flag is set. GetCol and
 * GetThisCode take pixel coordinates and divide by the 32-pixel tile size.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SFTDOTT {
    
    public class Map {

        //Tile Id's
        const int TL_FLOOR_A = 0;
        const int TL_FLOOR_B = 0;

        /// <summary>
        /// IsWall treats the whole range 2 to 5 as basic wall tiles.
        /// </summary>
        const int TL_WALL_A = 2;
        const int TL_WALL_B = 3;
        const int TL_WALL_C = 4;
        const int TL_WALL_D = 5;

        const int TL_DOOR_BOTTOM = 6;
        const int TL_DOOR_TOP = 7;

        const int TL_SPIKETRAP = 8;
        const int TL_PURPBLOCK = 9;
        const int TL_WALLSIGN = 10;
        const int TL_PILLARBOTTOM = 11;
        const int TL_PILLARMID = 12;
        const int TL_PILLARTOP = 13;

        /// <summary>
        /// IsBorder counts every ID from TLW_UP (14) up to, but not including, TL_STAIRDOWN (37) as
        /// a border tile, so the corner, cap and double IDs below, and TL_QUADCAP (33), fall into
        /// that range too.
        /// </summary>
        const int TLW_UP = 14;
        const int TLW_RIGHT = 15;
        const int TLW_LEFT = 16;

        const int TLW_IC_UPLEFT = 17;
        const int TLW_IC_UPRIGHT = 18;
        const int TLW_IC_DOWNRIGHT = 19;
        const int TLW_IC_DOWNLEFT = 20;

        const int TLW_C_UPRIGHT = 21;
        const int TLW_C_UPLEFT = 22;
        const int TLW_C_DOWNLEFT = 23;
        const int TLW_C_DOWNRIGHT = 24;
        const int TLW_C_BLANK = 25;
        const int TLW_C_CAPLEFT = 26;
        const int TLW_C_CAPRIGHT = 27;
        const int TLW_C_CAPUP = 28;
        const int TLW_C_CAPDOWN = 29;
        const int TLW_C_DBLH = 30;
        const int TLW_C_DBLV = 31;

        const int TLW_DOWN = 35;

        const int TL_STAIRDOWN = 37;
        const int TL_STAIRUP = 38;

        const int TL_QUADCAP = 33;

        //Map storage
        sbyte[,] mapData;
        /// <summary>
        /// Collision code per tile: GetCol treats only 1 as blocking, 0 is open, and exgen writes 3
        /// into the cell under the exit stairs. Generate starts every cell at 1 and carves 0s for
        /// rooms and corridors.
        /// </summary>
        int[,] mapBoundData;
        /// <summary>
        /// Overlay tiles drawn on top of the grid. Only the first exPtr entries are filled, and
        /// AddExTile stops adding once 5000 are stored.
        /// </summary>
        MapTile[] exTiles;

        /// <summary>
        /// This selects the tile under the point itself rather than a neighbour.
        /// </summary>
        public enum dir {
            Left,
            Right,
            Up,
            Down,
            This
        }

        /// <summary>
        /// The pixel sizes are the tile counts times 32: 80 × 32 = 2560 and 60 × 32 = 1920.
        /// </summary>
        public int room_width_tiles = 80;
        public int room_height_tiles = 60;
        public int room_width = 2560;
        public int room_height = 1920;
        /// <summary>
        /// Pixel position at the centre of the first room, set by Generate.
        /// </summary>
        public int entry_x = 0;
        public int entry_y = 0;
        public SpriteFont myFont = null;

        int exPtr = 0;
        /// <summary>
        /// Static, so every Map and IRandom draw from the same sequence.
        /// </summary>
        static Random WorldRng = new Random();

        /// <summary>
        /// Written by the generator thread and read by Draw, which shows genMessage instead of
        /// tiles while it is false.
        /// </summary>
        public bool doneGenerating = false;
        string genMessage = "";

        public Map () {
            exTiles = new MapTile[5000];
            for (int i = 0; i < 5000; i++) {
                exTiles[i] = null;
            }
            // A new map is all empty (-1) and open (code 0) until GenNewLevel runs.
            mapData = new sbyte[room_width_tiles, room_height_tiles];
            mapBoundData = new int[room_width_tiles, room_height_tiles];
            for (int j = 0; j < room_height_tiles; j++) {
                for (int i = 0; i < room_width_tiles; i++) {
                    mapData[i, j] = -1;
                    mapBoundData[i, j] = 0;
                }
            }
        }

        //Returns the collision code for this tile
        public int GetThisCode(int ix, int iy) {
            // Pixel coordinates become tile indices, clamped into the grid. For example, ix = 2600
            // gives 2600 / 32 = 81, which is clamped to 79, and a small negative ix truncates to
            // 0.
            return mapBoundData[Math.Min(Math.Max(0, ix / 32), room_width_tiles - 1), Math.Min(Math.Max(0, iy / 32), room_height_tiles - 1)];
        }
        bool generatedExit = false;
        //Generates a new level
        public void GenNewLevel() {
            doneGenerating = false;
            // The exit flag is reset here rather than in Generate, so one exit at most is placed
            // across all four exgen passes.
            generatedExit = false;
            // Returns at once; callers must wait for doneGenerating before the grids hold a
            // finished level.
            System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(Generate));
            t.Name = "Level Generator";
            t.Start();
        }

        //Get Collision (Constant-Time Lookup)
        public bool GetCol(dir d, int x, int y) {
            int ix, iy;
            // The tile under the point is not clamped, so x and y must lie inside the map. The
            // neighbour cases below clamp only the axis they step along. Code 3 under the exit is
            // not 1, so it never blocks.
            if (d == dir.This) {
                ix = x / 32;
                iy = y / 32;
                return (mapBoundData[ix, iy] == 1);
            } else if (d == dir.Right) {
                // At the right edge, x = 2550 gives 79 + 1 = 80, which is clamped to 79, so the
                // tile's own cell is checked.
                ix = Math.Min(room_width_tiles - 1, (x / 32) + 1);
                iy = y / 32;
                return (mapBoundData[ix, iy] == 1);
            } else if (d == dir.Left) {
                ix = Math.Max(0, (x / 32) - 1);
                iy = y / 32;
                return (mapBoundData[ix, iy] == 1);
            } else if (d == dir.Up) {
                iy = Math.Max(0, (y / 32) - 1);
                ix = x / 32;
                return (mapBoundData[ix, iy] == 1);
            } else if (d == dir.Down) {
                iy = Math.Min(room_height_tiles - 1, (y / 32) + 1);
                ix = x / 32;
                return (mapBoundData[ix,iy] == 1);
            }
            return false;
        }

        //Generates a new level
        private void Generate() {
            doneGenerating = false;
            genMessage = "Eating cupcakes :3";
            // Progress per cell is 100 / (80 × 60) ≈ 0.0208 percent; at row 30, column 0, it reads
            // 2400 × 0.0208 ≈ 50%.
            float percentVar = 100.0f / (room_width_tiles * room_height_tiles);
            int percentDone = 0;
            for (int i = 0; i < 5000; i++) {
                exTiles[i] = null;
            }
            exPtr = 0;
            for (int y = 0; y < room_height_tiles; y++) {
                for (int x = 0; x < room_width_tiles; x++) {
                    mapData[x, y] = -1;
                    // Every cell begins empty and solid, so only carved cells become walkable.
                    mapBoundData[x, y] = 1;
                    percentDone = (int)Math.Ceiling( (y * room_width_tiles + x) * percentVar);
                    genMessage = "Eating cupcakes :3 " + percentDone.ToString() + "%";
                }
            }
            genMessage = "Fixing teh code";
            // 0.390625 is 100 / 256, so clearing row i of roomPos reports i × 100 / 256 percent.
            percentVar = 0.390625f;
            #region Generate Room Positions
            int[,] roomPos = new int[256, 5]; //[n, 0] = taken, [n, 1..2] = position, [n, 3..4] = [width, height]
            //Null the data
            for (int i = 0; i < 256; i++) {
                for (int j = 0; j < 5; j++) {
                    roomPos[i, j] = 0;
                }
                percentDone = (int)Math.Ceiling(i * percentVar);
                genMessage = "Fixing teh code " + percentDone.ToString() + "%";
            }
            // Gives 2 to 9 rooms.
            int maxRooms = WorldRng.Next(8) + 2;
            for (int i = 0; i < maxRooms; i++) {
                roomPos[i, 0] = 1;
                // Widths come out as 5 to 12 tiles (Next(8) + 5) and heights as 5 to 10 (Next(6) +
                // 5).
                int rsx = WorldRng.Next(room_width_tiles / 10) + 5;
                int rsy = WorldRng.Next(room_height_tiles / 10) + 5;
                // The left column is at least 1, and the room's right edge stays at or below
                // column 78.
                roomPos[i, 1] = Math.Max(1, WorldRng.Next(room_width_tiles - rsx - 1));
                // The top row is at least 4, so the four rows exgen writes above a room's top
                // floor row (y - 1 to y - 4) stay inside the grid.
                roomPos[i, 2] = Math.Max(4, WorldRng.Next(room_height_tiles - rsy - 1));
                roomPos[i, 3] = rsx;
                roomPos[i, 4] = rsy;
                if (i == 0) {
                    // For a room at (10, 6) sized 8 × 6, entry is ((10 + 4) × 32, (6 + 3) × 32) =
                    // (448, 288).
                    entry_x = (roomPos[i, 1] + rsx / 2) * 32;
                    entry_y = (roomPos[i, 2] + rsy / 2) * 32;
                    Console.Out.WriteLine(entry_x);
                }
            }
            #endregion
            #region Place room data
            //Now for the fun part!
            for (int i = 0; i < maxRooms; i++) {
                if (roomPos[i, 0] == 1) {
                    // The floor fills the stored width and height, so every point the corridors
                    // start or end at lies on the room's floor.
                    for (int y = roomPos[i, 2]; y < roomPos[i, 2] + roomPos[i, 4]; y++) {
                        for (int x = roomPos[i, 1]; x < roomPos[i, 1] + roomPos[i, 3]; x++) {
                            // Room floors take tile ID 0 or 1 at random; exgen treats both as
                            // floor.
                            mapData[x, y] = (sbyte)WorldRng.Next(2);
                            mapBoundData[x, y] = 0;
                        }
                    }
                }
            }

            for (int j = 0; j < 2; j++) {
                for (int i = 0; i < maxRooms; i++) {
                    if (roomPos[i, 0] == 1) {
                        int x, y, tx, ty;
                        x = WorldRng.Next(roomPos[i, 3]) + roomPos[i, 1];
                        y = WorldRng.Next(roomPos[i, 4]) + roomPos[i, 2];
                        tx = WorldRng.Next(roomPos[i + 1, 3]) + roomPos[i + 1, 1];
                        ty = WorldRng.Next(roomPos[i + 1, 4]) + roomPos[i + 1, 2];
                    }
                }
            }
            //Connect them randomly
            for (int j = 0; j < 4; j++) {
                // The two rooms may be the same room. The corridor runs from a random cell of room
                // ri to a random cell of room ro.
                int ri = WorldRng.Next(maxRooms);
                int ro = WorldRng.Next(maxRooms);
                if (roomPos[ri, 0] == 1) {
                    int x, y, tx, ty;
                    x = WorldRng.Next(roomPos[ri, 3]) + roomPos[ri, 1];
                    y = WorldRng.Next(roomPos[ri, 4]) + roomPos[ri, 2];
                    tx = WorldRng.Next(roomPos[ro, 3]) + roomPos[ro, 1];
                    ty = WorldRng.Next(roomPos[ro, 4]) + roomPos[ro, 2];
                    // Runs only when the target lies to the right, and carves rows y and y - 1, so
                    // this leg is two tiles tall.
                    for (int ix = x; ix < tx; ix++) {
                        mapData[ix, y] = (sbyte)WorldRng.Next(2);
                        mapData[ix, Math.Max(y - 1, 0)] = (sbyte)WorldRng.Next(2);
                        mapBoundData[ix, y] = 0;
                        mapBoundData[ix, Math.Max(y - 1, 0)] = 0;
                    }
                    // Runs down column tx only when the target lies lower, clearing cells iy and
                    // iy - 1.
                    for (int iy = y; iy < ty; iy++) {
                        mapData[tx, iy] = (sbyte)WorldRng.Next(2);
                        mapData[tx, Math.Max(iy - 1, 0)] = (sbyte)WorldRng.Next(2);
                        mapBoundData[tx, iy] = 0;
                        mapBoundData[tx, Math.Max(iy - 1, 0)] = 0;
                    }
                }
            }

            // The room at index maxRooms / 2 acts as a hub: every room gets a corridor to it.
            int middle = maxRooms / 2;

            // Each link is an L-shaped corridor one tile wide: a horizontal leg along row y, then
            // a vertical leg at column x0.
            for (int i = 0; i < maxRooms; i++) {
                int x, y, tx, ty;
                x = WorldRng.Next(roomPos[i, 3]) + roomPos[i, 1];
                y = WorldRng.Next(roomPos[i, 4]) + roomPos[i, 2];
                tx = WorldRng.Next(roomPos[middle, 3]) + roomPos[middle, 1];
                ty = WorldRng.Next(roomPos[middle, 4]) + roomPos[middle, 2];
                int x0 = x;
                if (x < tx) {
                    for (int ix = x; ix <= tx; ix++) {
                        mapData[ix, y] = (sbyte)IRandom(2);
                        mapBoundData[ix, y] = 0;
                        // x0 ends at tx, the far end of the horizontal leg, and the vertical leg
                        // turns at that column. When x equals tx, x0 stays at x.
                        x0 = ix;
                    }
                } else if (x > tx) {
                    for (int ix = tx; ix < x; ix++) {
                        mapData[ix, y] = (sbyte)IRandom(2);
                        mapBoundData[ix, y] = 0;
                        // This leg starts at tx, so the vertical leg turns at the middle room's
                        // column.
                        x0 = tx;
                    }
                }
                // The vertical leg covers the rows between y and ty, excluding the larger of the
                // two.
                if (y < ty) {
                    for (int iy = y; iy < ty; iy++) {
                        mapData[x0, iy] = (sbyte)IRandom(2);
                        mapBoundData[x0, iy] = 0;
                    }
                } else if (y > ty) {
                    for (int iy = ty; iy < y; iy++) {
                        mapData[x0, iy] = (sbyte)IRandom(2);
                        mapBoundData[x0, iy] = 0;
                    }
                }
            }
            #endregion
            // Each pass reads tiles written by the pass before, so walls and borders placed in one
            // pass shape the next pass's neighbour checks.
            for (int i = 0; i < 4; i++) {
                exgen();
            }
            doneGenerating = true;
        }

        //Check to see if this tile ID is a border
        public bool IsBorder(int i) {
            // True for IDs 14 through 36.
            return (i >= TLW_UP && i < TL_STAIRDOWN && i != -1);
        }
        public bool IsBorderX(int i) {
            // Same range as IsBorder, but without the inner-corner IDs 17 to 20.
            return (i >= TLW_UP && i < TL_STAIRDOWN && i != -1 && (i < TLW_IC_UPLEFT || i > TLW_IC_DOWNLEFT));
        }

        //Check to see if this tile ID is a basic wall tile
        public bool IsWall(int i) {
            // True for IDs 2 through 5.
            return (i >= TL_WALL_A && i <= TL_WALL_D);
        }

        //Random Generator
        public int RollDice(int n) {
            // Sums n six-sided dice, giving n to 6n; n = 2 gives 2 to 12. It uses its own Random
            // rather than WorldRng.
            Random rng = new Random();
            int result = 0;
            for (int i = 0; i < n; i++) {
                // Each step adds one six-sided die, 1 to 6.
                result += rng.Next(6) + 1;
            }
            return result;
        }
        /// <summary>
        /// Draws from WorldRng, so it shares the generator's sequence.
        /// </summary>
        public int IRandom(int max) {
            return WorldRng.Next(max);
        }
        
        private void placeSquare(int id, int ix, int iy) {
            // Writes id into the 3 × 3 block centred on (ix, iy); the low sides are clamped at 0.
            mapData[ix, iy] = (sbyte)id;
            mapData[ix, Math.Max(0, iy - 1)] = (sbyte)id;
            mapData[ix, Math.Min(room_height_tiles, iy + 1)] = (sbyte)id;
            mapData[Math.Max(0, ix - 1), iy] = (sbyte)id;
            mapData[Math.Max(0, ix - 1), Math.Max(0, iy - 1)] = (sbyte)id;
            mapData[Math.Max(0, ix - 1), Math.Min(room_height_tiles, iy + 1)] = (sbyte)id;
            mapData[Math.Min(room_width_tiles, ix + 1), iy] = (sbyte)id;
            mapData[Math.Min(room_width_tiles, ix + 1), Math.Max(0, iy - 1)] = (sbyte)id;
            mapData[Math.Min(room_width_tiles, ix + 1), Math.Min(room_height_tiles, iy + 1)] = (sbyte)id;
        }

        //Generate the exterior
        private void exgen() {
            // Each tile's four neighbours are copied into locals, adjusted, and written back at
            // the end, so changes made here are seen by the tiles visited later in the same pass.
            for (int y = 0; y < room_height_tiles; y++) {
                for (int x = 0; x < room_width_tiles; x++) {
                    // At the grid edges the clamped neighbour index is the tile itself; at x = 0,
                    // nl reads mapData[0, y].
                    int nl = mapData[Math.Max(0,x-1), y],
                        nr = mapData[Math.Min(room_width_tiles - 1, x + 1), y],
                        nt = mapData[x, Math.Max(0,y-1)],
                        nd = mapData[x, Math.Min(room_height_tiles - 1, y + 1)],
                        nm = mapData[x, y];
                    #region Fix non-border over walls and border
                    // A floor tile with empty space or a border above it gets a wall stack built
                    // upward: TL_WALL_A directly above, a wall variant two above, TL_WALL_B three
                    // above, and a border four above.
                    if (nm == 0 || nm == 1) { //If we are a floor tile
                        if (nt == -1 || (nt >= TLW_UP && nt < TL_STAIRDOWN)) { //If the tile above us is empty or a border tile
                            nt = TL_WALL_A; //Cover it with a wall
                            int wall = TL_WALL_B; //And pick the wall to place above it
                            // The first roll picks TL_WALL_D on 91 to 99 (9%); otherwise a second
                            // roll picks TL_WALL_C on 81 to 99.
                            if (IRandom(100) > 90) { //Randomly pick other walls
                                wall = TL_WALL_D;
                            } else if (IRandom(100) > 80) {
                                wall = TL_WALL_C;
                            }
                            if (!generatedExit) {//If there isn't an exit yet
                                // Until an exit exists, each such floor tile has a 4% chance (96
                                // to 99) of getting the down stairs directly above it, with the
                                // door top over them.
                                if (IRandom(100) > 95) {//Exit
                                    nt = TL_STAIRDOWN;
                                    wall = TL_DOOR_TOP;
                                    // The cell above the floor gets code 3 for the exit.
                                    mapBoundData[x, Math.Max(0, y - 1)] = 3;
                                    generatedExit = true;
                                }
                            }
                            mapData[x, Math.Max(0, y-2)] = (sbyte)wall; //Place our wall covering above our'n
                            mapData[x, Math.Max(0, y - 3)] = TL_WALL_B; //Two above our'n
                            // If the tile five rows up is neither a border nor empty, row four is
                            // set to the double border; otherwise it is set to TLW_DOWN.
                            if (!IsBorder(mapData[x, Math.Max(0,y - 5)]) && mapData[x, Math.Max(0, y - 5)] != -1) { //If this tile is not a below border tile
                                //Place a newly bordered tile my'fwends
                                mapData[x, Math.Max(0,y - 4)] = TLW_C_DBLH; 
                            } else mapData[x, Math.Max(0, y - 4)] = TLW_DOWN; //Otherwise place a fake border tile to look ok
                        } else {
                            //---Fix other border tiles---
                            if (nd == -1) {
                                // Only one side is fixed per tile per pass, tried in the order
                                // below, left, right.
                                nd = TLW_UP; //Set us as northern out-of-bounds
                            } else if (nl == -1) {
                                nl = TLW_RIGHT; //This goes on and on...
                            } else if (nr == -1) {
                                nr = TLW_LEFT;
                            }
                        }
                    }
                    #endregion
                    #region Fix Non-Border over Border!!!
                        // An empty cell becomes an inner corner when two neighbours form the
                        // matching border shapes; when several of these checks match, the last one
                        // wins.
                        if (nm == -1) { //If our position isn't filled yet
                            #region Inner Border Corners
                            //Top Left
                            if ((nr == TLW_DOWN || nr == TLW_C_DBLH || nr == TLW_C_CAPRIGHT || nr == TLW_C_DOWNRIGHT) &&
                                (nd == TLW_RIGHT || nd == TLW_C_DBLV || nd == TLW_C_CAPDOWN || nd == TLW_C_DOWNRIGHT)) {
                                nm = TLW_IC_DOWNRIGHT;
                            }
                            //Top Right
                            if ((nl == TLW_DOWN || nl == TLW_C_DBLH || nl == TLW_C_CAPLEFT || nl == TLW_C_DOWNLEFT) &&
                                (nd == TLW_LEFT || nd == TLW_C_DBLV || nd == TLW_C_CAPDOWN || nd == TLW_C_DOWNLEFT)) {
                                nm = TLW_IC_DOWNLEFT;
                            }
                            //Bottom Left
                            if ((nr == TLW_UP || nr == TLW_C_DBLH || nr == TLW_C_CAPRIGHT || nr == TLW_C_UPRIGHT) && 
                                (nt == TLW_RIGHT || nt == TLW_C_DBLV || nt == TLW_C_CAPUP || nt == TLW_C_UPRIGHT)) {
                                nm = TLW_IC_UPRIGHT;
                            }
                            //Bottom Right
                            if ((nl == TLW_UP || nl == TLW_C_DBLH || nl == TLW_C_CAPLEFT || nl == TLW_C_UPLEFT) &&
                                (nt == TLW_LEFT || nt == TLW_C_DBLV || nt == TLW_C_CAPUP || nt == TLW_C_UPLEFT)) {
                                nm = TLW_IC_UPLEFT;
                            }
                            #endregion
                        }
                        // For a border tile the same corner shapes are added as overlay tiles
                        // instead of replacing the tile. ID 39 below skips this.
                        if (IsBorder(nm) && nd != 39) { //........If border, check to see if our sides are blank!
                            #region Inner Border Corners on-Border
                            //Top Left
                            if ((nr == TLW_DOWN || nr == TLW_C_DBLH || nr == TLW_C_CAPRIGHT || nr == TLW_C_DOWNRIGHT) &&
                                (nd == TLW_RIGHT || nd == TLW_C_DBLV || nd == TLW_C_CAPDOWN || nd == TLW_C_DOWNRIGHT)) {
                                AddExTile(x,y,TLW_IC_DOWNRIGHT);
                            }
                            //Top Right
                            if ((nl == TLW_DOWN || nl == TLW_C_DBLH || nl == TLW_C_CAPLEFT || nl == TLW_C_DOWNLEFT) &&
                                (nd == TLW_LEFT || nd == TLW_C_DBLV || nd == TLW_C_CAPDOWN || nd == TLW_C_DOWNLEFT)) {
                                AddExTile(x, y, TLW_IC_DOWNLEFT);
                            }
                            //Bottom Left
                            if ((nr == TLW_UP || nr == TLW_C_DBLH || nr == TLW_C_CAPRIGHT || nr == TLW_C_UPRIGHT) &&
                                (nt == TLW_RIGHT || nt == TLW_C_DBLV || nt == TLW_C_CAPUP || nt == TLW_C_UPRIGHT)) {
                                AddExTile(x, y, TLW_IC_UPRIGHT);
                            }
                            //Bottom Right
                            if ((nl == TLW_UP || nl == TLW_C_DBLH || nl == TLW_C_CAPLEFT || nl == TLW_C_UPLEFT) &&
                                (nt == TLW_LEFT || nt == TLW_C_DBLV || nt == TLW_C_CAPUP || nt == TLW_C_UPLEFT)) {
                                AddExTile(x, y, TLW_IC_UPLEFT);
                            }
                            #endregion
                        }
                    #endregion
                    // A border tile is reshaped by which neighbours are neither border nor empty,
                    // that is, floor or wall. Each later match overrides the one before.
                    if (IsBorder(nm)) {
                        if ((!IsBorder(nl) && !IsBorder(nt)) && nl != -1 && nt != -1) nm = TLW_C_UPLEFT;
                        if ((!IsBorder(nr) && !IsBorder(nt)) && nt != -1 && nr != -1) nm = TLW_C_UPRIGHT;
                        if ((!IsBorder(nl) && !IsBorder(nd)) && nl != -1 && nd != -1) nm = TLW_C_DOWNLEFT;
                        if ((!IsBorder(nr) && !IsBorder(nd)) && nd != -1 && nr != -1) nm = TLW_C_DOWNRIGHT;
                        if ((!IsBorder(nl) && !IsBorder(nr)) && nl != -1 && nr != -1) nm = TLW_C_DBLV;
                        #region doubles and new caps
                        // Open on top and bottom gives a double horizontal border; open on a side
                        // as well turns it into a cap, and open on all four sides gives
                        // TL_QUADCAP.
                        if ((!IsBorder(nt) && !IsBorder(nd)) && nt != -1 && nd != -1) {//If we are between two empty spaces (vertically)
                            nm = TLW_C_DBLH; //Open on top and bottom directions
                            if ((!IsBorder(nl) && !IsBorder(nr)) && nl != -1 && nr != -1) {
                                nm = TL_QUADCAP;
                            } else if (!IsBorder(nl) && nl != -1) {
                                nm = TLW_C_CAPLEFT;
                            } else if (!IsBorder(nr) && nr != -1) {
                                nm = TLW_C_CAPRIGHT;
                            }
                        }
                        // This check runs after the vertical one, so a tile open left and right
                        // ends as a double vertical border or a cap, even if the earlier block set
                        // it.
                        if ((!IsBorder(nl) && !IsBorder(nr)) && nr != -1 && nl != -1) {
                            nm = TLW_C_DBLV;
                            if ((!IsBorder(nt) && !IsBorder(nd)) && nt != -1 && nd != -1) {
                                nm = TL_QUADCAP;
                            } else if (!IsBorder(nt) && nt != -1) {
                                nm = TLW_C_CAPUP;
                            } else if (!IsBorder(nd) && nd != -1) {
                                nm = TLW_C_CAPDOWN;
                            }
                        }
                        #endregion
                    }
                    #region Fix Walls
                    // A basic wall with empty space at its side gets side border tiles there.
                    if (IsWall(nm)) {
                        if (nl == -1) {
                            nl = TLW_RIGHT;
                        }
                        if (nr == -1) {
                            nr = TLW_LEFT;
                        }
                    }
                    // These top-edge border shapes are made walkable.
                    if (nm == TLW_UP || nm == TLW_C_UPLEFT || nm == TLW_C_UPRIGHT || nm == TLW_C_CAPUP) {
                        mapBoundData[x, y] = 0;
                    }
                    #endregion
                    // The neighbours are written before the centre, so at a map edge where a
                    // clamped neighbour index equals (x, y), the centre value nm is the one that
                    // stays.
                    mapData[Math.Max(0,x-1), y] = (sbyte)nl;
                    mapData[Math.Min(room_width_tiles - 1, x + 1), y] = (sbyte)nr;
                    mapData[x, Math.Max(0, y - 1)] = (sbyte)nt;
                    mapData[x, Math.Min(room_height_tiles - 1, y + 1)] = (sbyte)nd;
                    mapData[x, y] = (sbyte)nm;
                }
            }
        }

        private void AddExTile(int x, int y, int t) {
            // Overlay tiles beyond the 5000th are dropped.
            if (exPtr < 5000) {
                exTiles[exPtr] = new MapTile(x, y, t);
                exPtr++;
            }
        }

        //Draw this map
        public void Draw(SpriteBatch sb, MXTileset ts, int xo = 0, int yo = 0) {
            // While the generator thread runs, only progress text is drawn, and only if a font is
            // set.
            if (!doneGenerating) {
                if (myFont != null) {
                    sb.DrawString(myFont, "Generating level...", new Vector2(xo, yo), Color.White);
                    sb.DrawString(myFont, genMessage, new Vector2(xo, yo+24), Color.White);
                }
                return;
            }
            // The visible window is 21 × 16 tiles, that is 672 × 512 pixels, starting at the tile
            // that holds (xo, yo).
            int xl = 21, yl = 16;
            bool outOfRange = false;
            for (int y = yo / 32; y < room_height_tiles && y < (yo / 32) + yl; y++) {
                for (int x = xo / 32; x < room_width_tiles && x < (xo / 32) + xl; x++) {
                    try {
                        // Empty cells (-1) are not drawn.
                        if (mapData[x, y] > -1) {
                            float depth = 0.9f;
                            // Floor and other tiles use depth 0.9. Walls B to D and IDs 14 to 35
                            // use 0.4, ID 39 uses 0.5, and overlays use 0.6. How these order
                            // depends on the batch's sort mode.
                            if (mapData[x, y] >= TL_WALL_B && mapData[x, y] <= TL_WALL_D)
                                depth = 0.4f;
                            if (mapData[x, y] >= TLW_UP && mapData[x, y] <= TLW_DOWN)
                                depth = 0.4f;
                            if (mapData[x, y] == 39)
                                depth = 0.5f;
                            ts.Draw(sb, mapData[x, y], (x * 32) - xo, (y * 32) - yo, depth);
                        }
                    } catch (IndexOutOfRangeException e) {
                        // An out-of-range index stops both loops, so the rest of the window is
                        // skipped for this frame.
                        Console.WriteLine(e.Message);
                        outOfRange = true;
                        break;
                    }
                }
                if (outOfRange) break;
            }
            // Overlay tiles are drawn after the grid, whether or not they fall in the visible
            // window.
            for (int i = 0; i < exPtr; i++) {
                exTiles[i].Draw(ts, sb, xo, yo, 0.6f);
            }
        }

        //Class for MapTile
        public class MapTile {
            /// <summary>
            /// Tile coordinates and tile ID of one overlay tile.
            /// </summary>
            public int x = 0, y = 0, t = 0;

            public MapTile(int x, int y, int tile) {
                this.x = x; this.y = y; t = tile;
            }

            public void Draw(MXTileset ts, SpriteBatch sb, int xo = 0, int yo = 0, float depth = 0.6f) {
                // Converts tile coordinates to screen pixels by multiplying by 32 and subtracting
                // the view offset.
                ts.Draw(sb, t, (x * 32) - xo, (y * 32) - yo, 0.6);
            }
        }
    }
}
