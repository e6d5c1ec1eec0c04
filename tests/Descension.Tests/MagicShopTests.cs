using System.Linq;
using Xunit;

namespace Descension.Tests
{
    public class MagicShopTests
    {
        /// <summary>
        /// Space buys only the topmost item of a tile, so each scroll in the sage's shop needs a
        /// tile of its own, and each scroll must scribe the spell it is named after and carry the
        /// skill of that spell's school.
        /// </summary>
        [Fact]
        public void MagicShopSellsEachScrollOnItsOwnTileAndEachTeachesItsNamedSpell()
        {
            Startup.Run();
            if (!Map.d.ContainsKey("shop sign magic"))
                Map.Initialize();
            Map.npcs.Clear();
            Map.ground_items.Clear();
            int[,] tiles = new int[256, 256];
            int[,] layers = new int[256, 256];
            MapGenerator.BuildShop(3, 10, 10, 8, 9, 4, ref tiles, ref layers);

            var scrolls = Map.ground_items.Where(i => InventoryController.item_list[i.BaseItem].Type == (int)Global.ITEM_TYPE.SCROLL).ToList();
            Assert.Equal(21, scrolls.Count);
            Assert.Equal(scrolls.Count, scrolls.Select(s => (s.X, s.Y)).Distinct().Count());
            foreach (Item s in scrolls)
            {
                ItemBase scroll = InventoryController.item_list[s.BaseItem];
                Assert.Equal(scroll.Name, "Scroll of " + SpellController.spell_list[scroll.Stat[5]].Name);
                Assert.Equal(SpellController.spell_list[scroll.Stat[5]].School + 23, scroll.Skill);
            }
        }
    }
}
