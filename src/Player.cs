/*
 * Holds the hero's stats, a 24-slot inventory and eight directional sprites plus two combat
 * sprites. OnStep runs each update. Once the map has finished generating, it places the player at
 * the entry, reads the arrow keys, and moves the player 2 pixels at a time along a 32-pixel grid.
 * It also toggles the stats panel with S, starts a level change on tiles whose code is 3, and
 * picks and steps the sprite. OnDraw draws nothing until OnStep has placed the player; after that
 * it centres the view, draws the sliding stats panel and draws the sprite in screen space.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SFTDOTT
{
    public class Player
    {
        //Basics
        public String name = "Hero";
        public Int32 level = 1;
        public Int32 gold = 0;
        public Int32 xp = 0;

        public Int32 hp = 80;
        public Int32 maxhp = 80;
        public Int32 mp = 12;
        public Int32 maxmp = 12;

        //Main stats
        public Int32 end = 2;
        public Int32 str = 3;
        public Int32 will = 1;
        public Int32 con = 1;

        //Attack/Def stats with base weapon&Armor
        public String wname = "P.DAGGER";
        public Int32 wstr = 2;
        public String aname = "F.CLOTHES";
        public Int32 adef = 1;


        //Basic Attack info with additions based on main stats
        public Int32 atk { get { return str + wstr; } }
        /// <summary>
        /// With the default values, def is 2 + 1 = 3.
        /// </summary>
        public Int32 def { get { return end + adef; } }

        /// <summary>
        /// With the default values, m_atk is 2 + 1 = 3 and m_def is 3 + 1 = 4.
        /// </summary>
        public Int32 m_atk { get { return end + will; } }
        public Int32 m_def { get { return str + con; } }

        /// <summary>
        /// Toggled by the S key. While true, the panel slides open and movement is blocked.
        /// </summary>
        Boolean showStats = false;

        //Inventory
        public Item[] inv = new Item[24];

        MXSprite current_sprite;
        MXSprite spr_down;
        MXSprite spr_walk_down;

        MXSprite spr_up;
        MXSprite spr_walk_up;

        MXSprite spr_left;
        MXSprite spr_walk_left;

        MXSprite spr_right;
        MXSprite spr_walk_right;

        MXSprite spr_dead;
        MXSprite spr_action;

        /// <summary>
        /// The visible width of the stats panel, from 0 (hidden) to 216 (fully shown). It changes
        /// by 8 on each DrawStats call.
        /// </summary>
        Int32 awidth = 0;
        //Misc stuff
        public Int32 x = 0, y = 0;
        public Boolean placed = false;
        //in-world stuffs>

        Boolean isMoving = false;
        Int32 Facing = 0; //0-up 1-right 2-down 3-left
        /// <summary>
        /// Remembers that S was down on the previous step, so holding the key toggles the panel
        /// only once.
        /// </summary>
        Boolean kpS = false;

        //Interface stuffs
        public SpriteFont myFont = null;
        public Texture2D myBox = null;
        //Draw text at indicated position
        public void DrawText(String text, Int32 x, Int32 y, SpriteBatch sb)
        {
            sb.DrawString(myFont, text, new Vector2(x, y), Color.White,
                0, new Vector2(0, 0), 1, SpriteEffects.None, .01f);
        }
        //Player Menu
        public void DrawStats(SpriteBatch sb, Game1 game, SpriteFont fnt, Texture2D box)
        {
            //Menu defaults
            Int32 spacing = fnt.LineSpacing;

            //Do player info box
            sb.Draw(box, new Rectangle(-216+awidth, 0, 216, 480), null, Color.White, 0, new Vector2(0, 0), SpriteEffects.None, 0.015f);

            // The slide advances inside drawing, so opening takes 216 / 8 = 27 draws.
            if (showStats) { if (awidth < 216) awidth += 8; else awidth = 216; }
            else { if (awidth > 0) awidth -= 8; else awidth = 0; }
            //Provide player information
            
            //Top border
            DrawText("==================", (-216+awidth), 0, sb);
            //Name
            DrawText("|" + name.ToUpper().PadRight(16) + "|", (-216 + awidth), spacing * 1, sb);
            //Level
            DrawText("|LEVEL " + level.ToString().PadRight(10) + "|", (-216 + awidth), spacing * 2, sb);
            //Seperator
            DrawText("|----------------|", (-216 + awidth), spacing * 3, sb);
            //Exp
            DrawText("|EXP: " + xp.ToString().PadRight(11) + "|", (-216 + awidth), spacing * 4, sb);
            //Gold
            DrawText("|GOLD: " + gold.ToString().PadRight(10) + "|", (-216 + awidth), spacing * 5, sb);
            //Seperator
            DrawText("|----------------|", (-216 + awidth), spacing * 6, sb);
            //HP/MP
            String bhp = (hp.ToString() + "\\" + maxhp.ToString()).PadRight(12);
            // The label "|HP: " (5 characters), 12 padded characters and "|" make 18 characters,
            // which matches the border. Longer values are not cut, because PadRight only pads.
            String bmp = (mp.ToString() + "\\" + maxmp.ToString()).PadRight(12);
            DrawText("|HP: " + bhp + "|", (-216 + awidth), spacing * 7, sb);
            DrawText("|MP: " + bmp + "|", (-216 + awidth), spacing * 8, sb);
            //Seperator
            DrawText("|----------------|", (-216 + awidth), spacing * 9, sb);
            //Attack and Defence
            DrawText("|STR: " + str.ToString().PadRight(11) + "|", (-216 + awidth), spacing * 10, sb);
            DrawText("|END: " + end.ToString().PadRight(11) + "|", (-216 + awidth), spacing * 11, sb);
            DrawText("|ATK: " + atk.ToString().PadRight(11) + "|", (-216 + awidth), spacing * 12, sb);
            DrawText("|DEF: " + def.ToString().PadRight(11) + "|", (-216 + awidth), spacing * 13, sb);
            //Magic Attack and Defence
            DrawText("|WILL: " + will.ToString().PadRight(10) + "|", (-216 + awidth), spacing * 14, sb);
            DrawText("|CON: " + con.ToString().PadRight(11) + "|", (-216 + awidth), spacing * 15, sb);
            DrawText("|M.ATK: " + m_atk.ToString().PadRight(9) + "|", (-216 + awidth), spacing * 16, sb);
            DrawText("|M.DEF: " + m_def.ToString().PadRight(9) + "|", (-216 + awidth), spacing * 17, sb);
            //Equipped
            DrawText("|-[EQUIP]--------|", (-216 + awidth), spacing * 18, sb);
            // With the defaults, "P.DAGGER (2)" is 12 characters and is padded to 16.
            DrawText("|" + (wname + " (" + wstr.ToString() + ")").PadRight(16) + "|", (-216 + awidth), spacing * 19, sb);
            DrawText("|" + (aname + " (" + adef.ToString() + ")").PadRight(16) + "|", (-216 + awidth), spacing * 20, sb);
            //Border
            DrawText("==================", (-216 + awidth), spacing * 21, sb);
        }

        //Accessors
        public MXSprite CurrentSprite
        {
            // The sprite is only replaced when a different one is assigned.
            set { if (current_sprite != value) { current_sprite = value; } }
            get { return current_sprite; }
        }
    

        //Methods
        private void Setup(ContentManager content)
        {
            //Load sprites (internal load setup)
            current_sprite = null;
            //T
            spr_down = new MXSprite(); spr_down.Load(content, "playerx/spr_char_downx"); spr_down.Setup(32, 64, 1, 0, 32);
            // Walking strips advance at speed 0.1, and idle strips use speed 1. The origin of (0,
            // 32) draws each 64-pixel-tall frame 32 pixels above the player's y.
            spr_walk_down = new MXSprite(); spr_walk_down.Load(content, "playerx/spr_char_walk_downx"); spr_walk_down.Setup(32, 64, 0.1, 0, 32);
            //N
            spr_up = new MXSprite(); spr_up.Load(content, "playerx/spr_char_upx"); spr_up.Setup(32, 64, 1, 0, 32);
            spr_walk_up = new MXSprite(); spr_walk_up.Load(content, "playerx/spr_char_walk_upx"); spr_walk_up.Setup(32, 64, 0.1, 0, 32);

            //L
            spr_left = new MXSprite(); spr_left.Load(content, "playerx/spr_char_leftx"); spr_left.Setup(32, 64, 1, 0, 32);
            spr_walk_left = new MXSprite(); spr_walk_left.Load(content, "playerx/spr_char_walk_leftx"); spr_walk_left.Setup(32, 64, 0.1, 0, 32);
            //R

            spr_right = new MXSprite(); spr_right.Load(content, "playerx/spr_char_rightx"); spr_right.Setup(32, 64, 1.0, 0, 32);
            spr_walk_right = new MXSprite(); spr_walk_right.Load(content, "playerx/spr_char_walk_rightx"); spr_walk_right.Setup(32, 64, 0.1, 0, 32);

            spr_dead = new MXSprite(); spr_dead.Load(content, "player/spr_char_dead"); spr_dead.Setup(32, 64, 1.0, 0, 32); //Combat sprite
            spr_action = new MXSprite(); spr_action.Load(content, "player/spr_char_action"); spr_action.Setup(32, 64, 0.1, 0, 32); //Combat sprite
        }

        public Player(ContentManager cman, Int32 x, Int32 y)
        {
            // Setup clears current_sprite, so the down sprite must be assigned after Setup runs.
            Setup(cman);
            this.x = x;
            this.y = y;
            current_sprite = spr_down;

            for (Int32 i = 0; i < 24; i++)
            {
                inv[i] = null;
            }
        }

        //Game specific stuffs
        private Boolean inGrid()
        {
            // True only when both coordinates are multiples of 32. For example, x 34 is off-grid.
            return (x % 32 == 0) && (y % 32 == 0);
        }
        
        public void OnStep(Map world, Game1 game)
        {

            //Place player when world is finished generating
            if (world.doneGenerating)
            {
                // The player is placed once per level. Resetting placed during a level change
                // makes the next step move the player to the new entry.
                if (!placed)
                {
                    x = world.entry_x;
                    y = world.entry_y;
                    placed = true;
                }
            }
            else return;

            //Movement Input
            if (game.ir == 0)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.S))
                {
                    // Opening the panel resets awidth to 0 so it slides in from hidden. Closing it
                    // leaves awidth as is so it slides back out.
                    if (!kpS) { if (showStats) kpS = true; else awidth = 0; kpS = true; showStats = !showStats; }
                }else kpS = false;
                // While the panel is open, the whole step ends here. Snapping, transitions and
                // sprite animation all pause, even partway through a tile.
                if (showStats) return;
                //Up/down controls
                if (Keyboard.GetState().IsKeyDown(Keys.Up)) { if (inGrid()) Facing = 0; if (inGrid() && !world.GetCol(Map.dir.Up, x, y)) { Facing = 0; isMoving = true; y-=2; } }
                if (Keyboard.GetState().IsKeyDown(Keys.Down)) { if (inGrid()) Facing = 2; if (inGrid() && !world.GetCol(Map.dir.Down, x, y)) { Facing = 2; isMoving = true; y+=2; } }
                //Left/right controls
                if (Keyboard.GetState().IsKeyDown(Keys.Left)) { if (inGrid()) Facing = 3; if (inGrid() && !world.GetCol(Map.dir.Left, x, y)) { Facing = 3; isMoving = true; x-=2; } }
                if (Keyboard.GetState().IsKeyDown(Keys.Right)) { if (inGrid()) Facing = 1; if ( inGrid() && !world.GetCol(Map.dir.Right, x, y)) { Facing = 1; isMoving = true; x+=2; } }
            }
            //Snap to grid when in range
            if (isMoving && !inGrid())
            {
                if (Facing == 0) { if (!inGrid()) y-=2; if (inGrid()) isMoving = false; }
                if (Facing == 1) { if (!inGrid()) x+=2; if (inGrid()) isMoving = false; }
                if (Facing == 2) { if (!inGrid()) y+=2; if (inGrid()) isMoving = false; }
                if (Facing == 3) { if (!inGrid()) x-=2; if (inGrid()) isMoving = false; }
            }

            //Sprite/Idle check
            if (!Keyboard.GetState().IsKeyDown(Keys.Right) &&
                !Keyboard.GetState().IsKeyDown(Keys.Left) &&
                !Keyboard.GetState().IsKeyDown(Keys.Up) &&
                !Keyboard.GetState().IsKeyDown(Keys.Down))
            {
                // The player only goes idle once aligned. Otherwise isMoving stays set and the
                // snapping above finishes the tile.
                if (inGrid()) isMoving = false;
            }
            else
            {
                // Holding a direction key sets isMoving even when the move was blocked by a
                // collision, so the walking sprite plays.
                if (game.ir == 0) isMoving = true;
            }

            //Dangerous room check
            if (inGrid() && world.GetThisCode(x, y) == 3)
            {
                //Run transition to new level
                game.ir = 1;
                if (game.fade == 0) game.fade = 1;
                if (game.fade == 2)
                {
                    world.GenNewLevel();
                    placed = false;
                    game.ir = 0;
                } 
            }

            //Determine Sprite
            if (Facing == 0) CurrentSprite = (!isMoving) ? spr_up : spr_walk_up;
            if (Facing == 1) CurrentSprite = (!isMoving) ? spr_right : spr_walk_right;
            if (Facing == 2) CurrentSprite = (!isMoving) ? spr_down : spr_walk_down;
            if (Facing == 3) CurrentSprite = (!isMoving) ? spr_left : spr_walk_left;
            current_sprite.Step();
        }
        public void OnDraw(SpriteBatch sb, Game1 game)
        {

            // Nothing is drawn until OnStep has placed the player at the map entry.
            if (!placed) return;
            
            //Update Render Position to be center if sprite's position - half of screen size
            game.CenterView(x + 16, y + 16);

            //Draw stats
            if (showStats || !showStats && awidth > 0)
            {
                DrawStats(sb, game, myFont, myBox);
            }

            //Draw sprite at proper position on screen with zoom if any
  
            if (current_sprite != null)
            {
                // Converts world coordinates to screen coordinates by subtracting the view offset.
                current_sprite.X = x - game.view_x;
                current_sprite.Y = y - game.view_y;
                current_sprite.Draw(sb, new Color(255, 255, 255, 255),0.7f);
            }
        }

    }
}
