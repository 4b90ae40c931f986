/*
 * Runs a fixed-step tile game. LoadContent builds the tileset, fonts, textures, item icons, a
 * generated map, the player, the inventory and the audio banks. Each Update advances audio, the
 * debug and regenerate keys, the tutorial textbox, the inventory and player placement. Each Draw
 * renders everything in one depth-sorted sprite batch. The player only steps once it has been
 * placed at the map's entry after generation finishes, and the fade state advanced in Draw decides
 * when the tutorial opens in Update. MXTileset cuts one texture into fixed-size tiles and draws a
 * tile by linear index or by column and row.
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
    ///////////////////////////////////////////
    // MAIN THREAD
    ///////////////////////////////////////////
    public class Game1 : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        public SpriteFont genFont = null;
        public SpriteFont fntSegoe;
        public SpriteFont fntSegoeBold;

        // handmade tileset class
        MXTileset ts_main;
        MXSprite  spr_cursor; // our dear little cursor..

        Texture2D spr_fader;
        public Texture2D spr_statbox;
        public Texture2D spr_textbox;
        public Texture2D spr_inventory;
        Map levelMap;

        Inventory inventory;
        ItemManager itemManager;
        public Player player;

        public int view_x = 0;
        public int view_y = 0;
        /// <summary>
        /// These sizes match 32-pixel tiles: 80 × 32 = 2560 and 60 × 32 = 1920, which CenterView
        /// uses as the scroll limits.
        /// </summary>
        public int room_width_tiles = 80;
        public int room_height_tiles = 60;
        public int room_width = 2560;
        public int room_height = 1920;
        /// <summary>
        /// Update sets this to 8 while a textbox exists and resets it to 0 only if it is still 8
        /// when the textbox is gone.
        /// </summary>
        public int ir = 0;

        public Textbox c_tb = null;
        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;
        bool playedIntroLoop = false;

        /// <summary>
        /// The game starts in fade state 2 with alpha 256, so the overlay falls by 4 per drawn
        /// frame: 64 frames to reach 0, then one more frame sets fade to 0.
        /// </summary>
        public int fade = 2;
        public int fadealpha = 256;
        /// <summary>
        /// These key latches make held keys act once per press: each stays true until its key is
        /// released.
        /// </summary>
        bool kpR = false;
        bool setPlayer = false;
        bool shownA = false;
        bool showTut = true;
        bool kpC = false;

        void LoadAudioContent()
        {
            audioEngine = new AudioEngine("Content/AudioProject.xgs");
            waveBank = new WaveBank(audioEngine, "Content/Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, "Content/Sound Bank.xsb");
        }

        // our game's constructor..
        public Game1()
        {
            // graphics m'lord
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        // ensure that our game window is initialized properly..
        protected override void Initialize()
        {
            // call parent..
            base.Initialize();

            // draw at 640x480 resolution, and force fullscreen mode to be on..
            graphics.PreferredBackBufferWidth = 640;
            // base.Initialize has already run LoadContent by this point, so content is loaded
            // before the 640x480 fullscreen mode is applied.
            graphics.PreferredBackBufferHeight = 480;
            graphics.IsFullScreen = true;
            // apply changes to graphics manager..
            graphics.ApplyChanges();

            // force a constant update-time on the main loop so it never gets too fast..
            this.IsFixedTimeStep = true;
            // 166666 ticks of 100 ns is about 16.67 ms, which gives roughly 60 updates per second.
            TargetElapsedTime = new TimeSpan(166666);
        }

        // this loads our content..
        protected override void LoadContent()
        {
            // create sprite batch for drawing scene
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // load tileset..
            ts_main = new MXTileset();
            ts_main.Load(Content,"ts_main"); 
            ts_main.Setup(32,32,1.0f,false,false);

            // load fonts..
            genFont = Content.Load<SpriteFont>("SpriteFont1");
            fntSegoe = Content.Load<SpriteFont>( "Segoe" );
            fntSegoeBold = Content.Load<SpriteFont>( "SegoeBold" );
            // The spacing is set before the font is handed to the item manager and the inventory.
            fntSegoe.LineSpacing = 12;
            itemManager = new ItemManager();
            itemManager.LoadIcons( Content, fntSegoe, fntSegoeBold );
            levelMap = new Map();
            levelMap.myFont = genFont;
            // The level is generated before the player exists so that the player can be created at
            // its entry point. Update still re-places the player once generation reports it is
            // done.
            levelMap.GenNewLevel();

            // load assorted isngle images..
            spr_fader = Content.Load<Texture2D>("spr_fader");
            spr_statbox = Content.Load<Texture2D>("statbox");
            spr_textbox = Content.Load<Texture2D>("textbox");
            player = new Player( Content, levelMap.entry_x , levelMap.entry_y );
            player.myFont = genFont;
            player.myBox = spr_statbox;

            // load inventory stuff..
            spr_inventory = Content.Load<Texture2D>( "invent/inventory_back" );
            spr_cursor = new MXSprite();
            spr_cursor.Load( Content , "invent/inventory_cursor" );
            spr_cursor.Setup( 38 , 38 , 0.1f , 4 , 4 );
            inventory = new Inventory( spr_inventory , spr_cursor , fntSegoe , fntSegoeBold , Content );
            LoadAudioContent();
        }

        /// <summary>
        /// Centers a 640x480 view on the point and clamps it to the room. For example, x = 1000
        /// gives 680; x = 100 gives max(0, -220) = 0; x = 2500 gives 2180, which is capped at 2560
        /// - 640 = 1920.
        /// </summary>
        public void CenterView( int x , int y )
        {
            view_x = Math.Min(Math.Max(0,x-320),room_width-640);
            view_y = Math.Min(Math.Max(0,y-240),room_height-480);
        }

        // no content to unload really..
        protected override void UnloadContent()
        {
        }

        // ran each frame, and moves everything along..
        protected override void Update(GameTime gameTime)
        {
            audioEngine.Update();

            // Holding C gives the five armor items only on the first frame of each press, because
            // kpC stays set until the key is released.
            if (Keyboard.GetState().IsKeyDown( Keys.C ))
            {
                if (!kpC)
                {
                    inventory.GiveItem( this , new SFTDOTT.Items.ItemClothes() , 1 );
                    inventory.GiveItem( this , new SFTDOTT.Items.ItemLeatherArmor() , 1 );
                    inventory.GiveItem( this , new SFTDOTT.Items.ItemSteelArmor() , 1 );
                    inventory.GiveItem( this , new SFTDOTT.Items.ItemPlatinumArmor() , 1 );
                    inventory.GiveItem( this , new SFTDOTT.Items.ItemMagicArmor() , 1 );
                    kpC = true;
                }
            }
            else
                kpC = false;
            // The tutorial opens once, on the first update after the fade reaches 0. shownA is set
            // even when showTut is false, so the check never repeats.
            if (!shownA)
            if (fade == 0)
            {
                if (showTut)
                {
                    c_tb = new Textbox( "Welcome to SEARCH FOR THE TRANSVESTITE DUNGEON Version 1!\nPress SPACE to advance messages" , genFont , spr_textbox );
                    c_tb.AddMessage( "The controls will be explained quickly, as well as your goal." );
                    c_tb.AddMessage( "The SPACE key interacts with objects, selects options and \nadvances these messages." );
                    c_tb.AddMessage( "While in the dungeon, hit the 'S' key to view your stats." );
                    c_tb.AddMessage( "Also, press 'I' to check your inventory, and use items." );
                    c_tb.AddMessage( "Your goal is to wander aimlessly for all eternity\nin the blandest dungeon you've ever seen" );
                    c_tb.AddMessage( "Have fun if you feel like it =3" );
                }
                shownA = true;
            }

            if (c_tb != null)
            {
                ir = 8;
                // A textbox that is dead keeps stepping until its height has shrunk to 0, and only
                // then is it dropped.
                if (c_tb.dead && c_tb.height <= 0)
                    c_tb = null;
                else
                    c_tb.OnStep(this);
            }
            else
                if (ir == 8) ir = 0;

            inventory.OnStep( this );

            // Placement waits for the map to report it has finished generating. It then moves the
            // player to the entry exactly once per level, and the player does not step before
            // that.
            if (levelMap.doneGenerating)
            if (!setPlayer)
            {
                player.x = levelMap.entry_x;
                player.y = levelMap.entry_y;
                setPlayer = true;
                player.placed = true;
            }
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed) this.Exit();

            KeyboardState kbstate = Keyboard.GetState();
            if (kbstate.IsKeyDown(Keys.Escape))
                this.Exit();

            kbstate = Keyboard.GetState();
            if (kbstate.IsKeyDown(Keys.R))
            {
                if (!kpR)
                {
                    // Clearing setPlayer stops player stepping until a later Update sees the new
                    // level finished and re-places the player at its new entry.
                    levelMap.GenNewLevel();
                    setPlayer = false;
                    kpR = true;
                }
            }
            else
                kpR = false;

            if (setPlayer)
            {
                player.OnStep( levelMap , this );
            }

            base.Update(gameTime);
        }

        // draws everything on screen..
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            // BackToFront sorting orders sprites by the layer depth each call passes, not by call
            // order. Overloads without a depth use 0, which is the front.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

            inventory.OnDraw( spriteBatch );

            if (fade > 0)
            {
                if (fade==1)
                {
                    // fade 1 raises alpha to 256 and then switches to state 2, which lowers it
                    // back to 0, so the overlay rises and then clears.
                    if (fadealpha < 256)
                        fadealpha += 4;
                    else
                        fade = 2;
                }
                if (fade == 2)
                {
                    if (fadealpha > 0)
                        fadealpha -= 4;
                    else
                        fade = 0;
                }
                // The overlay is drawn with the rectangle overload at depth 0, so it sorts in
                // front of the map tiles drawn at 0.8.
                spriteBatch.Draw( spr_fader , new Rectangle( 0 , 0 , 640 , 480 ) , new Color( 255 ,255 ,255, fadealpha));
            }
            levelMap.Draw( spriteBatch , ts_main , view_x , view_y );
            player.OnDraw( spriteBatch , this );

            if (c_tb != null)
                c_tb.OnDraw(spriteBatch);

            spriteBatch.End();
            base.Draw(gameTime);
        }
    }


    /////////////////////////////////
    // TILESET CLASS
    /////////////////////////////////

    public class MXTileset
    {
        /// <summary>
        /// Source tiles are cut out of the texture in steps of width and height, while scale only
        /// changes how big they appear on screen.
        /// </summary>
        int width, height; // these are the sizes of the individual tiles
        int selX, selY; // this selects a tile
        double scale; // this scales the entire tileset
        bool flipX, flipY; // this horizontally/vertically inverts the tileset

        Texture2D tileData; // actual tileset image
        bool isLoaded;

        // default settings until Setup is called..
        public MXTileset()
        {
            width  = 16; height = 16;
            flipX = flipY = false;
            selX = selY = 0;
            scale = 1.0f;
            isLoaded = false;
        }

        // create the tileset..
        public void Load(ContentManager cman, String resname)
        {
            // Only the first call loads anything; later calls keep the texture that is already
            // loaded.
            if (isLoaded == true) return;
            // create texture from content manager..
            tileData = cman.Load<Texture2D>(resname);
            isLoaded = true;
        }

        /// <summary>
        /// Setup replaces the 16x16 defaults. It must run before drawing whenever the tiles are a
        /// different size, because Draw derives tiles per row from width.
        /// </summary>
        public void Setup(int tw, int th, double scale = 1.0f, bool flipX = false, bool flipY = false)
        {
            // modify settings manually..
            width = tw;
            height = th;
            this.scale = scale;
            this.flipX = flipX;
            this.flipY = flipY;
            selX = selY = 0;
        }

        /// <summary>
        /// Lays out tiles 0 to 99 on a fixed 16-pixel grid of 21 per row, since j wraps after 20.
        /// For example, tile 21 lands at (0, 16) and tile 99 at (240, 64).
        /// </summary>
        public void DebDraw( SpriteBatch sb )
        {
            int j = 0;
            int k = 0;
            for (int i=0;i<100;i++)
            {
                Draw( sb , i , j * 16 , k * 16 , 0.8 );
                j++;
                if (j>20)
                {
                    k++;
                    j = 0;
                }
            }
        }

        public void Draw( SpriteBatch sb , int t , int x , int y , double depth = 0.8 )
        {
            int tx = 0;
            int ty = 0;
            // Tiles per row is the texture width divided by the tile width. For example, a
            // 256-wide texture with 32-pixel tiles has 8 per row, so t = 19 gives row 2 and column
            // 3, and the source rectangle is (96, 64, 32, 32).
            ty = t / ( tileData.Width/width );
            tx = t % ( tileData.Width/width );
            SpriteEffects spre;
            // The two flags are ORed together, so when both are set the tile is mirrored both
            // ways.
            spre = ((flipX)?SpriteEffects.FlipHorizontally:SpriteEffects.None) | ((flipY)?SpriteEffects.FlipVertically:SpriteEffects.None); // silly..
            Rectangle src = new Rectangle( tx*width , ty*height , width , height );
            // The origin (0, 0) puts x and y at the tile's top-left corner, and one scale value is
            // applied to both axes.
            sb.Draw( tileData , new Vector2( x , y ) , src  /*source rect*/ , Color.White , 0.0f/*rotation*/ , new Vector2(0.0f/*origin.x*/,0.0f/*origin.y*/) , (float)scale /*scale x,y*/ , spre /*effects*/ , (float)depth /*depth*/ );
        }

        /// <summary>
        /// This overload draws at depth 1.0, the back of a BackToFront batch, so anything drawn at
        /// a smaller depth covers it.
        /// </summary>
        public void Draw( SpriteBatch sb , int tx , int ty , int x , int y )
        {
            // draw a single tile..
            SpriteEffects spre;
            spre = ((flipX)?SpriteEffects.FlipHorizontally:SpriteEffects.None) | ((flipY)?SpriteEffects.FlipVertically:SpriteEffects.None); // silly..
            Rectangle src = new Rectangle( tx*width , ty*height , width , height );
            sb.Draw( tileData , new Vector2( x , y ) , src , Color.White , 0.0f , new Vector2(0.0f,0.0f) , (float)scale , spre , 1.0f );
        }
    }
}
