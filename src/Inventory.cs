/*
 * Keeps a 24-slot item grid, six columns by four rows, and runs the inventory panel that slides in
 * from the right edge. GiveItem first merges a new item into a stack with the same name, then
 * falls back to the first empty slot, and reports the result through the game's textbox. OnStep is
 * a small state machine on shown (0 closed, 1 opening or open, 2 closing) that moves aoffset
 * between 0 and 256 and takes cursor, use and drop keys only while the panel is fully open. OnDraw
 * places the panel, cursor, icons and details of the selected item at an x shifted left by
 * aoffset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using SFTDOTT.Items;

namespace SFTDOTT
{
    // Inventory menu: reads input and draws the item grid
    public class Inventory
    {
        private Texture2D spr_box;
        private MXSprite spr_cursor;
        private SpriteFont nfont;
        private SpriteFont bfont;
        /// <summary>
        /// Pixels the panel has slid in from the right: 0 when hidden and 256 when fully open. It
        /// moves 8 per step, so a full slide takes 32 steps.
        /// </summary>
        private int aoffset = 0;
        private int x = 640;
        private int y = 0;
        public int shown = 0;
        /// <summary>
        /// Row-major grid in which the slot index is row * 6 + column, so the cursor at cx = 2, cy
        /// = 1 selects slot 8.
        /// </summary>
        public Item[] itemSlots = new Item[24];
        /// <summary>
        /// Cursor column (0 to 5) and row (0 to 3), kept inside the grid by the checks in OnStep.
        /// </summary>
        private int cx = 0;
        private int cy = 0;
        /// <summary>
        /// One held flag per key: an action fires only on the step the key goes down, and the flag
        /// clears once the key is up, so holding a key does not repeat it.
        /// </summary>
        private bool kpI = false;
        private bool kpUp = false;
        private bool kpDown = false;
        private bool kpLeft = false;
        private bool kpRight = false;
        private bool kpSpace = false;
        private bool kpD = false;

        public Inventory(Texture2D boxtex, MXSprite cspr, SpriteFont nfont, SpriteFont bfont, ContentManager cm)
        {
            spr_box = boxtex;
            spr_cursor = cspr;
            this.nfont = nfont;
            this.bfont = bfont;
            // A null slot means empty everywhere in this class.
            for (int i = 0; i < 24; i++)
            {
                itemSlots[i] = null;
            }
        }

        // Searches inventory for an open space or existing stack to give an item to. Includes feedback.
        public void GiveItem(Game1 game, Item itm, int amount = 1)
        {
            // First pass over the whole grid: a name match adds amount to that stack, so an
            // existing stack wins even when an empty slot comes before it.
            for (int i = 0; i < 24; i++)
            {
                if (itemSlots[i] != null)   // Checks for an existing stack. Can be bypassed by unstackable items though, since the name will never be the same.
                {
                    if (itm.name == itemSlots[i].name)
                    {
                        itemSlots[i].stackSize += amount;
                        // A new textbox is made only when none is open; otherwise the message is
                        // queued behind the ones already shown.
                        if (game.c_tb == null) game.c_tb = new Textbox("You found: " + itm.name + " x" + amount.ToString() + "!", game.genFont, game.spr_textbox);
                        else game.c_tb.AddMessage("You found: " + itm.name + " x" + amount.ToString() + "!");
                        return;
                    }
                }
            }
            // Reached only when no stack matched: the first null slot takes the given item object
            // itself, and its stackSize is replaced by amount.
            for (int i = 0; i < 24; i++)
            {
                if (itemSlots[i] == null)
                {
                    itemSlots[i] = itm;
                    itemSlots[i].stackSize = amount;
                    if (game.c_tb == null) game.c_tb = new Textbox("You found: " + itm.name + " x" + amount.ToString() + "!", game.genFont, game.spr_textbox);
                    else game.c_tb.AddMessage("You found: " + itm.name + " x" + amount.ToString() + "!");
                    return;
                }
            }
            // All 24 slots hold items with other names, so nothing is stored and only the message
            // appears.
            if (game.c_tb == null) game.c_tb = new Textbox("You don't have enough space to carry any more items!", game.genFont, game.spr_textbox);
            else game.c_tb.AddMessage("You don't have enough space to carry any more items!");
        }

        //!!! Inventory menu- Reads keyboard
        public void OnStep(Game1 game)
        {
            // Menu control system
            if (aoffset != 0) game.ir = 1;
            // Grid input is read only at full open; while the panel slides, the cursor and the
            // items stay as they are.
            if (aoffset == 256)
            {
				// [ADDED 0.0.2] A Better handling of item picked up.
				// [UPDATED 0.0.3] Completely reworked menu style, much better input using kpHold booleans.
				// [UPDATED 0.0.3] Added Item::OnDrop(Game1, Player) and Item::OnUse(Game1, Player)
                if (Keyboard.GetState().IsKeyDown(Keys.Space))
                {
                    if (!kpSpace)
                    {
                        // Space uses the item under the cursor and starts closing the menu by
                        // setting shown to 2.
                        if (itemSlots[(cy * 6) + cx] != null)
                        {
                            itemSlots[(cy * 6) + cx].OnUse(game, game.player, this);
                            shown = 2;
                            // The slot is read again after OnUse because the item can change its
                            // own stackSize; for example, a Potion at 1 drops to 0 and the slot
                            // becomes null. Equipping does not change the count, so the item
                            // stays.
                            if (itemSlots[(cy * 6) + cx].stackSize <= 0)
                            {
                                itemSlots[(cy * 6) + cx] = null;
                            }
                        }
                        kpSpace = true;
                    }
                }
                else kpSpace = false;
                if (Keyboard.GetState().IsKeyDown(Keys.D))
                {
                    if (!kpD)
                    {
                        if (itemSlots[(cy * 6) + cx] != null)
                        {
                            // OnDrop may lower stackSize as well, and the same cleanup follows it.
                            itemSlots[(cy * 6) + cx].OnDrop(game, game.player);
                            shown = 2;
                            if (itemSlots[(cy * 6) + cx].stackSize <= 0)
                            {
                                itemSlots[(cy * 6) + cx] = null;
                            }
                        }
                        kpD = true;
                    }
                }
                else kpD = false;
                if (Keyboard.GetState().IsKeyDown(Keys.Left))
                {
                    if (!kpLeft)
                    {
                        // Each move is clamped, so the cursor never leaves columns 0 to 5 or rows
                        // 0 to 3.
                        if (cx > 0) cx--;
                        kpLeft = true;
                    }
                }
                else kpLeft = false;
                if (Keyboard.GetState().IsKeyDown(Keys.Right))
                {
                    if (!kpRight)
                    {
                        if (cx < 5) cx++;
                        kpRight = true;
                    }
                }
                else kpRight = false;
                if (Keyboard.GetState().IsKeyDown(Keys.Up))
                {
                    if (!kpUp)
                    {
                        if (cy > 0) cy--;
                        kpUp = true;
                    }
                }
                else kpUp = false;
                if (Keyboard.GetState().IsKeyDown(Keys.Down))
                {
                    if (!kpDown)
                    {
                        if (cy < 3) cy++;
                        kpDown = true;
                    }
                }
                else kpDown = false;
            }
            if (shown == 0)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.I) && game.c_tb == null)
                {
                    if (!kpI)
                    {
                        shown = 1;
                        kpI = true;
                    }
                }
                else kpI = false;
            }
            if (shown == 1)
            {
                if (aoffset < 256) aoffset += 8;
                else aoffset = 256;
                if (Keyboard.GetState().IsKeyDown(Keys.I) && aoffset == 256)
                {
                    if (!kpI)
                    {
                        shown = 2;
                        kpI = true;
                    }
                }
                else kpI = false;
            }
            // Closing subtracts 8 per step. At 0 the menu goes back to closed and game.ir is reset
            // to 0; the line at the top of OnStep sets it to 1 whenever aoffset is non-zero.
            if (shown == 2)
            {
                if (aoffset > 0) aoffset -= 8;
                else
                {
                    aoffset = 0;
                    shown = 0;
                    game.ir = 0;
                }
            }
        }

        //!!! Rendering system
        public void OnDraw(SpriteBatch sb)
        {
            // Offset of the grid inside the panel. Each cell is 28 pixels plus a 4-pixel gap, so
            // column 3 starts 34 + 96 = 130 pixels from the panel's left edge.
            int mx = 34, my = 290;
			// The cursor animation advances on every draw, whether the panel is shown or not.
			spr_cursor.Step();
            if (shown > 0)
            {
                // The panel's left edge is x - aoffset: 640 when closed and 384 when fully open.
                // It is drawn 256 by 480.
                sb.Draw(spr_box, new Rectangle(x - aoffset, y, 256, 480), null, Color.White, 0, 
                    new Vector2(0, 0), SpriteEffects.None, 0.2f);
				// Draw cursor.
				spr_cursor.X = x - aoffset + mx + ((cx * 28) + (cx * 4));
				// The cursor sits 2 pixels above the cell it marks.
				spr_cursor.Y = y + my + ((cy * 28) + (cy * 4) - 2);
				spr_cursor.Draw(sb, Color.White, 0.0f);

                //!!! Draw text information
                // Inventory items
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 6; j++)
                    {
                        // The outer loop walks rows and the inner loop columns, using the same row
                        // * 6 + column index as the cursor.
                        if (itemSlots[(i * 6) + j] != null)
                        itemSlots[(i * 6) + j].Draw(sb, x - aoffset + mx + ((j * 28) + (j * 4)),
                            y + my + ((i * 28) + (i * 4)));
                    }
                }

                // Details for the selected slot: a DEF or ATK line only for equippable items, then
                // key hints, then the icon drawn again on top of the cursor, then DrawInfo near
                // the top of the panel.
                if (itemSlots[(cy * 6) + cx] != null)
                {
                    bool canEquip = itemSlots[(cy * 6) + cx].canEquip;
                    if (canEquip)
                    {
                        if (itemSlots[(cy * 6) + cx].isArmor)
                        {
                            sb.DrawString(bfont, "DEF: " + itemSlots[(cy * 6) + cx].adef.ToString(),
                                new Vector2(x - aoffset + 10, y + my - 44), Color.White);
                        }
                        else
                        {
                            sb.DrawString(bfont, "ATK: " + itemSlots[(cy * 6) + cx].wstr.ToString(),
                                new Vector2(x - aoffset + 10, y + my - 44), Color.White);
                        }
                    }
                    sb.DrawString(nfont, "Press D to drop.",
                                new Vector2(x - aoffset + 10, y + my - 34), Color.Gray);
                    // The Space hint reads use or equip, following canEquip.
                    if (!canEquip)
                        sb.DrawString(nfont, "Press SPACE to use.",
                                    new Vector2(x - aoffset + 10, y + my - 24), Color.Gray);
                    else
                        sb.DrawString(nfont, "Press SPACE to equip.",
                                    new Vector2(x - aoffset + 10, y + my - 24), Color.Gray);
                    itemSlots[(cy * 6) + cx].Draw(sb, x - aoffset + mx + ((cx * 28) + (cx * 4)), y + my + ((cy * 28) + (cy * 4)));
                    itemSlots[(cy * 6) + cx].DrawInfo(sb, x - aoffset + 12, y + 80);
                }
            }
        }
    }
}
