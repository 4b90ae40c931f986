/*
 * Equippable armour worth 4 DEF. Each use toggles it: equipping unmarks every armour in the
 * inventory, marks this one, and sets the player's armour name to S.ARMOR and adef to 4.
 * Unequipping resets them to NOTHING and 0.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SFTDOTT.Items
{
    class ItemSteelArmor: Item
    {
        public ItemSteelArmor()
        {
            name = "Steel Armor";
            description = "Shiny, polished steel.\n" +
                            "Makes you feel much stronger.";
            setFonts(ItemManager.nfont, ItemManager.bfont).setEquipped(false).setIcon(ItemManager.itm_sarmor);
            canEquip = true;
            isArmor = true;
            adef = 4;
        }

        public override void OnUse(Game1 game, Player player, Inventory inv)
        {
            if (!equipped) game.c_tb = new Textbox("You put on your " + name + "!\n", game.genFont, game.spr_textbox);
            else game.c_tb = new Textbox("You take off your " + name + "!\n", game.genFont, game.spr_textbox);
            if (!equipped)
            {
                // Every armour slot is unmarked before this one is marked, leaving one equipped
                // armour.
                for (int i = 0; i < 24; i++)
                {
                    if (inv.itemSlots[i] != null)
                        if (inv.itemSlots[i].isArmor == isArmor) inv.itemSlots[i].equipped = false;
                }
                equipped = true;
                player.aname = "S.ARMOR";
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
