/*
 * Starting body armour worth 1 DEF that toggles on each use. Equipping first clears equipped on
 * every armour in the inventory, this one included, then marks this item and sets the player's
 * armour name and adef. Unequipping resets them to NOTHING and 0.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SFTDOTT.Items
{
    class ItemClothes: Item
    {
        public ItemClothes()
        {
            name = "Clothes";
            description = "Your old unwashed clothes.\n" +
                            "Better than nothing...";
            // setFonts returns the item, so the chain works; the fonts and icon come from
            // ItemManager statics that must already be loaded.
            setFonts(ItemManager.nfont, ItemManager.bfont).setEquipped(false).setIcon(ItemManager.itm_clothes);
            canEquip = true;
            isArmor = true;
            adef = 1;
        }

        public override void OnUse(Game1 game, Player player, Inventory inv)
        {
            // The message is chosen from equipped before it flips, and it replaces any open
            // textbox.
            if (!equipped) game.c_tb = new Textbox("You put on your " + name + "!\n", game.genFont, game.spr_textbox);
            else game.c_tb = new Textbox("You take off your " + name + "!\n" +
                                            "What are you thinking?", game.genFont, game.spr_textbox);
            if (!equipped)
            {
                // Only one armour can stay marked: every slot whose isArmor matches is unmarked
                // first.
                for (int i = 0; i < 24; i++)
                {
                    if (inv.itemSlots[i] != null)
                        if (inv.itemSlots[i].isArmor == isArmor) inv.itemSlots[i].equipped = false;
                }
                equipped = true;
                player.aname = "CLOTHES";
                player.adef = adef;
            }
            else
            {
                equipped = false;
                player.aname = "NOTHING";
                player.adef = 0;
            }
        }
    }
}
