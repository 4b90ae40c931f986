/*
 * Abstract base for battle enemies that holds stats, rewards, a drop item, a sprite and a
 * position. Each setter returns the same instance, so an enemy can be built in one chain such as
 * setName(...).setStats(...).setRewards(...). The virtual On* hooks are empty here and are what
 * subclasses override for battle events. An enemy built with no setters is named Nobody, with 20
 * HP, no MP, and 1 in attack, defence, gold and XP.
 */
using Microsoft.Xna.Framework.Graphics;
using SFTDOTT.Items;

namespace SFTDOTT
{
    // Abstract class for enemies to follow (For the Battle system)
    public abstract class Enemy
    {
        // TRAITS
        private Texture2D mySprite;
        public string name = "Nobody";
        public int gpheld = 1;
        public int xpheld = 1;
        public int atk = 1;
        public int def = 1;
        public int hpmax = 20;   // Max HP
        public int hp = 20;   // Current HP
        public int mpmax = 0;   // Max MP
        public int mp = 0;   // Current MP
        private Item dropItem = null;
        private int itemDropChance = 0;
        private int x = 0;
        private int y = 0;

        // Default constructor
        public Enemy()
        {
        }


        // FLUENT INTERFACE BEGINNING

        // Set Sprite
        public Enemy setSprite(Texture2D tex)
        {
            mySprite = tex;
            return this;
        }
        
        // Set Name
        public Enemy setName(string name)
        {
            this.name = name;
            return this;
        }

        // Set stats
        public Enemy setStats(int hp, int mp, int atk, int def)
        {
            // Maximum and current values are set together, so setStats(30, 5, 4, 2) gives hp =
            // hpmax = 30 and mp = mpmax = 5, meaning the enemy starts at full health.
            this.hpmax = this.hp = hp;
            this.mpmax = this.mp = mp;
            this.atk = atk;
            this.def = def;
            return this;
        }

        // Set rewards
        public Enemy setRewards(int gold, int xp, Item itm = null, int itmDropChance = 0)
        {
            this.gpheld = gold;
            this.xpheld = xp;
            // The item and its chance default to null and 0, so a call with only gold and XP
            // clears any drop set by an earlier call.
            this.dropItem = itm;
            this.itemDropChance = itmDropChance;
            return this;
        }

        // Set positions
        public Enemy setPos(int x, int y)
        {
            this.x = x;
            this.y = y;
            return this;
        }

        /// <summary>
        /// These bodies do nothing, so a subclass overrides only the events it reacts to.
        /// </summary>
        public virtual void OnBattleTurn() { }
        public virtual void OnDefeat() { }
        public virtual void OnWin() { }
        public virtual void OnHit() { }
        public virtual void OnDraw() { }
    }
}
