/*
 * Equippable armour worth 8 DEF. Each use toggles it: equipping unmarks every armour in the
 * inventory, marks this one, and sets the player's armour name to P.ARMOR and adef to 8.
 * Unequipping resets them to NOTHING and 0.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SFTDOTT.Items
{
    class ItemPlatinumArmor: Item
    {
        public ItemPlatinumArmor()
        {
            name = "Platinum Armor";
            description = "You didn't know armor came\n" +
                            "in platinum...\n" +
                            "Feels really strong and must\n" +
                            "be worth a ransom.";
            setFonts(ItemManager.nfont, ItemManager.bfont).setEquipped(false).setIcon(ItemManager.itm_parmor);
            canEquip = true;
            isArmor = true;
            adef = 8;
        }

        public override void OnUse(Game1 game, Player player, Inventory inv)
        {
            // equipped is read before the toggle, so the message tells which way it went.
            if (!equipped) game.c_tb = new Textbox("You put on your " + name + "!\n", game.genFont, game.spr_textbox);
            else game.c_tb = new Textbox("You take off your " + name + "!\n", game.genFont, game.spr_textbox);
            if (!equipped)
            {
                // Every armour slot is unmarked first, so at most this item remains equipped.
                for (int i = 0; i < 24; i++)
                {
                    if (inv.itemSlots[i] != null)
                        if (inv.itemSlots[i].isArmor == isArmor) inv.itemSlots[i].equipped = false;
                }
                equipped = true;
                player.aname = "P.ARMOR";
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
