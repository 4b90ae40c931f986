/*
 * Shared store of item icon textures and the two item fonts, kept in static fields so item
 * constructors can read them, for example ItemManager.itm_potion, without holding a reference to a
 * manager. LoadIcons fills every field from the items content folder and returns at once if
 * isLoaded is already set. Item constructors copy these fields when they run, so LoadIcons has to
 * finish before any item is built; static fields left unset are null. Several asset names differ
 * from their field names, as with the armour textures, so renaming an asset means editing the
 * matching Load line here.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using SFTDOTT.Items;

namespace SFTDOTT
{
    class ItemManager
    {
        // Item Icon Sprites- Load statically
        public static Texture2D itm_potion;         
        public static Texture2D itm_hipotion;
        public static Texture2D itm_essence;
        public static Texture2D itm_coffee;
        public static Texture2D itm_redbull;
        public static Texture2D itm_elixir;
        public static Texture2D itm_antidote;
        public static Texture2D itm_clothes;
        public static Texture2D itm_larmor;
        public static Texture2D itm_sarmor;
        public static Texture2D itm_parmor;
        public static Texture2D itm_marmor;
        public static Texture2D itm_oldsword;
        public static Texture2D itm_sword;
        public static Texture2D itm_longsword;
        public static Texture2D itm_broadsword;
        public static Texture2D itm_bastardsword;
        public static Texture2D itm_ragnarok;
        public static Texture2D itm_dress;
        public static Texture2D itm_skirt;
        public static Texture2D itm_miniskirt;
        public static Texture2D itm_swimsuit;
        public static Texture2D itm_lipstick;
        public static Texture2D itm_creditcard;
        public static Texture2D itm_spear;
        public static Texture2D itm_javelin;
        public static Texture2D itm_halberd;
        public static Texture2D itm_notsword;

        /// <summary>
        /// Fonts passed to each item through setFonts in its constructor.
        /// </summary>
        public static SpriteFont nfont;
        public static SpriteFont bfont;
        /// <summary>
        /// Static, so the guard is shared by every instance: after the first load, a call made from
        /// another ItemManager returns at once and the first fonts stay in place.
        /// </summary>
        public static bool isLoaded = false;
        public Texture2D[] Icons = new Texture2D[256];
        public ItemManager() { }         

        public void LoadIcons(ContentManager content, SpriteFont nfont, SpriteFont bfont)
        {
            // A repeat call returns before touching the fonts or textures.
            if (isLoaded) return;

            ItemManager.nfont = nfont;
            ItemManager.bfont = bfont;

            itm_potion = content.Load<Texture2D>("items/itm_potion");
            itm_hipotion = content.Load<Texture2D>("items/itm_hipotion");
            itm_essence = content.Load<Texture2D>("items/itm_essence");
            itm_coffee = content.Load<Texture2D>("items/itm_coffee");
            itm_redbull = content.Load<Texture2D>("items/itm_redbull");
            itm_elixir = content.Load<Texture2D>("items/itm_elixir");
            itm_antidote = content.Load<Texture2D>("items/itm_antidote");
            itm_clothes = content.Load<Texture2D>("items/itm_clothes");
            // The asset is leather_armor, not larmor; the steel, platinum and magic armour lines
            // follow the same pattern.
            itm_larmor = content.Load<Texture2D>("items/itm_leather_armor");
            itm_sarmor = content.Load<Texture2D>("items/itm_steel_armor");
            itm_parmor = content.Load<Texture2D>("items/itm_platinum_armor");
            itm_marmor = content.Load<Texture2D>("items/itm_magic_armor");
            itm_dress = content.Load<Texture2D>("items/itm_dress");
            itm_skirt = content.Load<Texture2D>("items/itm_skirt");
            itm_miniskirt = content.Load<Texture2D>("items/itm_miniskirt");
            itm_swimsuit = content.Load<Texture2D>("items/itm_swimsuit");
            itm_lipstick = content.Load<Texture2D>("items/itm_lipstick");
            itm_creditcard = content.Load<Texture2D>("items/itm_creditcard");
            itm_oldsword = content.Load<Texture2D>("items/itm_oldsword");
            itm_sword = content.Load<Texture2D>("items/itm_sword");
            itm_longsword = content.Load<Texture2D>("items/itm_longsword");
            itm_broadsword = content.Load<Texture2D>("items/itm_broadsword");
            itm_bastardsword = content.Load<Texture2D>("items/itm_bastardsword");
            itm_ragnarok = content.Load<Texture2D>("items/itm_ragnarok");
            itm_spear = content.Load<Texture2D>("items/itm_spear");
            itm_javelin = content.Load<Texture2D>("items/itm_javelin");
            itm_halberd = content.Load<Texture2D>("items/itm_halberd");
            // The field notsword loads the asset named itm_notasword.
            itm_notsword = content.Load<Texture2D>("items/itm_notasword");

            // Set only after every Load returns, so if one Load throws, the flag stays false and a
            // later call starts the whole load again.
            isLoaded = true;
        }
    }
}
