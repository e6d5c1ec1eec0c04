using System.IO;
using Xunit;
using Descension;

namespace Descension.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainMenuLoadsEveryStartUpFile()
        {
            Startup.Run();

            Assert.Equal("Stonesense", AbilityController.ability_list[11].Name);
            Assert.False(string.IsNullOrEmpty(SpellController.spell_list[0].Name));
            Assert.Equal((int)Global.ITEM_TYPE.WEAPON, InventoryController.item_list[1].Type);
            Assert.True(InventoryController.weapon_material_d.ContainsKey("Bronze "));
            Assert.True(CraftingController.num_recipes > 0);
            Assert.False(string.IsNullOrEmpty(RaceList.races[39].Name));
            Assert.True(CreatureController.num_creatures > 1);
            Assert.NotEmpty(ItemGenerator.loot_table_1);
            Assert.True(World.player.Player);
            Assert.True(World.player.LevelTable[1] > 0);
            Assert.True(File.Exists("Data/Temp/item_list.txt"));
        }
    }
}
