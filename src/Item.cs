using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SFTDOTT {
    #region Items

    /// <summary>
    /// Base class for inventory items. Setters return the same item so that calls can be chained in
    /// one expression. A stackSize of 0 means the stack has been used up or dropped.
    /// </summary>
    public abstract class Item {
        public Texture2D Icon;
        private SpriteFont nfont, bfont;
        public string name = "Nothing";
        public string description = "Nondescript";
        public bool equipped = false;
        public bool canEquip = false;
        public bool isArmor = false;
        public int wstr = 0;
        public int adef = 0;
        public int stackSize = 1;

        bool dead = false;

        public Item() {
        }

        //Initialize variables
        public Item setFonts(SpriteFont nfont, SpriteFont bfont) {
            this.nfont = nfont;
            this.bfont = bfont;
            return this;
        }
        public Item setIcon(Texture2D icon) {
            this.Icon = icon;
            return this;
        }
        public Item setName(string name) {
            this.name = name;
            return this;
        }
        public Item setDescription(string desc) {
            description = desc;
            return this;
        }
        public Item setEquipped(bool value) {
            equipped = value;
            return this;
        }
        public Item setStackSize(int size) {
            stackSize = size;
            return this;
        }

        //Function on Step
        public void OnStep(Game1 game) {
        }

        //Override for function on Use
        public virtual void OnUse(Game1 game, Player player, Inventory inv) {
            // Uses up one item from the stack. The stack never goes below 0, but the use message
            // is shown even when it is already empty.
            if (stackSize > 0) stackSize--;
            game.c_tb = new Textbox("You used the " + name + "!", game.genFont, game.spr_textbox);
        }

        //Override for function on Drop
        public virtual void OnDrop(Game1 game, Player player) {
            // Dropping always removes the whole stack, so the text only changes for a single item
            // versus more than one. Dropping the worn armour takes it off the player as well.
            if (equipped && isArmor) { player.aname = "NOTHING"; player.adef = 0; }
            if (stackSize == 1) {
                game.c_tb = new Textbox("You dropped the " + name + ".", game.genFont, game.spr_textbox);
            } else game.c_tb = new Textbox("You dropped all the " + name + "s.", game.genFont, game.spr_textbox);
            stackSize = 0;
        }

        //Draw Icon
        public void Draw(SpriteBatch sb, int x, int y) {
            // Drawn at layer 0.01 with the "E" marker at 0.005, so the equipped mark lands in
            // front of the icon when the sprite batch sorts by depth.
            sb.Draw(Icon, new Rectangle(x, y, 28, 28), null, Color.White, 0, new Vector2(0, 0), SpriteEffects.None, 0.01f);
            if (equipped) {
                sb.DrawString(bfont, "E", new Vector2(x, y - 5), Color.LawnGreen, 0.0f, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0.005f);
            }
        }

        //Draw Info
        public void DrawInfo(SpriteBatch sb, int x, int y) {
            sb.DrawString(bfont, name + " (Have " + stackSize.ToString() + ")", new Vector2(x, y), Color.Yellow, 0.0f, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0);
            sb.DrawString(nfont, description, new Vector2(x, y + 12), Color.White, 0.0f, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0);
        }
    }

    #endregion
}

namespace SFTDOTT.Items {
    #region Item Definitions
    class ItemMiniSkirt : Item {

        public ItemMiniSkirt() : base() {
        }
    }
    class ItemLeatherArmor : Item {
        public ItemLeatherArmor() : base() {
            name = "Leather Armor";
            description = "Some grubby cowhide armor.\nIt smells...";
            setFonts(ItemManager.nfont, ItemManager.bfont).setEquipped(false).setIcon(ItemManager.itm_larmor);
            canEquip = true;
            isArmor = true;
            adef = 2;
        }
        public override void OnUse(Game1 game, Player player, Inventory inv) {
            if (!equipped)
                game.c_tb = new Textbox("You put on your " + name + "!\n", game.genFont, game.spr_textbox);
            else
                game.c_tb = new Textbox("You take off your " + name + "!\n", game.genFont, game.spr_textbox);
            // Only one piece of armour can be worn at a time. Every armour piece in the 24 slots
            // is unequipped before this one is put on, and that includes this item itself.
            if (!equipped) {            //If we're equipping this armor
                for (int i = 0; i < 24; i++) { //Find other pieces of armor to unequip
                    if (inv.itemSlots[i] != null) {
                        if (inv.itemSlots[i].isArmor == isArmor) {     //If they're an armor piece
                            inv.itemSlots[i].equipped = false;         //Unequip them
                        }
                    }
                }
                equipped = true;        //Equip self
                // The armour name is written out here, while the defence is taken from adef.
                player.aname = "L.ARMOR";   //Change player armor name
                player.adef = adef;         //Change player armor defense
            } else {                        //Otherwise unequip
                equipped = false;
                player.aname = "NOTHING";
                player.adef = 0;
            }
        }
    }
    #endregion
}
