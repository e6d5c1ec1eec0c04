/*
 * Builds a list of Global.RECIPE_LIST_SIZE empty recipes and fills them from a text file with one
 * field per line. Initialize has to run before LoadRecipeList, because the loader reads exactly as
 * many records as the list already holds.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace Descension
{
    public static class CraftingController
    {
        /// <summary>
        /// Counts the records whose name line differs from Global.EMPTY_STRING, so it can be
        /// smaller than Recipes.Count when the file holds blank slots.
        /// </summary>
        public static int num_recipes = 0;
        public static List<Recipe> Recipes;
        public static void Initialize()
        {
            // create new recipe list
            Recipes = new List<Recipe>();

            // fill recipe list with new recipes
            for (int i = 0; i < Global.RECIPE_LIST_SIZE; i++)
            {
                Recipes.Add(new Recipe());
            }

            // load the recipe list
            LoadRecipeList();
        }
        public static void LoadRecipeList()
        {
            // A parse failure, such as a non-numeric or non-boolean line, or a missing file, stops
            // loading at that record and shows a dialog. Recipes read before that point keep their
            // values.
            try
            {
                using (StreamReader reader = new StreamReader(@"Data/recipes.txt"))
                {
                    for (int recipe = 0; recipe < Recipes.Count; recipe++)
                    {
                        Recipes[recipe].Name = reader.ReadLine();
                        if (Recipes[recipe].Name != Global.EMPTY_STRING) num_recipes++;
                        Recipes[recipe].ItemCreated = Convert.ToInt32(reader.ReadLine());
                        Recipes[recipe].NumItemsCreated = Convert.ToInt32(reader.ReadLine());
                        Recipes[recipe].ArmorMaterial = Convert.ToInt32(reader.ReadLine());
                        Recipes[recipe].WeaponMaterial = Convert.ToInt32(reader.ReadLine());
                        Recipes[recipe].Category = Convert.ToInt32(reader.ReadLine());
                        Recipes[recipe].SkillUsed = Convert.ToInt32(reader.ReadLine());
                        Recipes[recipe].SkillRequired = Convert.ToInt32(reader.ReadLine());

                        // Each component takes four lines, filling Component, Number, Material and
                        // BaseMaterial at the same index. A count of 2 therefore consumes 8 lines.
                        int num = Convert.ToInt32(reader.ReadLine());
                        for (int component = 0; component < num; component++)
                        {
                            Recipes[recipe].Component.Add(Convert.ToInt32(reader.ReadLine()));
                            Recipes[recipe].Number.Add(Convert.ToInt32(reader.ReadLine()));
                            Recipes[recipe].Material.Add(Convert.ToBoolean(reader.ReadLine()));
                            Recipes[recipe].BaseMaterial.Add(Convert.ToBoolean(reader.ReadLine()));
                        }

                        // Skips the separator line between records. Without it in the file, every
                        // later field would be read one line off.
                        reader.ReadLine();
                    }
                    reader.Close();
                }
            }
            catch (Exception e) { MessageBox.Show(e.Message + " - Cannot Load Ability List File."); }
        }
    }
}
