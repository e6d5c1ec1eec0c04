/*
 * Describes a crafting recipe: the item it creates and how many, weapon and armor material codes,
 * a category, the skill used and the level required. It also has four public lists. Component and
 * Number come from the caller in the second constructor, while Material and BaseMaterial start
 * empty in both constructors and must be filled afterwards.
 */
using System.Collections.Generic;

namespace Descension
{
    public class Recipe
    {
        private string _name;
        private int _itemCreated;
        private int _numItemsCreated;
        private int _weaponMaterial;
        private int _armorMaterial;
        private int _category;
        private int _skillUsed;
        private int _skillRequired;

        public List<int> Component;
        public List<bool> BaseMaterial;
        public List<bool> Material;
        public List<int> Number;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public int ItemCreated
        {
            get { return _itemCreated; }
            set { _itemCreated = value; }
        }
        public int NumItemsCreated
        {
            get { return _numItemsCreated; }
            set { _numItemsCreated = value; }
        }
        public int WeaponMaterial
        {
            get { return _weaponMaterial; }
            set { _weaponMaterial = value; }
        }
        public int ArmorMaterial
        {
            get { return _armorMaterial; }
            set { _armorMaterial = value; }
        }
        public int Category
        {
            get { return _category; }
            set { _category = value; }
        }
        public int SkillUsed
        {
            get { return _skillUsed; }
            set { _skillUsed = value; }
        }
        public int SkillRequired
        {
            get { return _skillRequired; }
            set { _skillRequired = value; }
        }

        public Recipe()
        {
            _name = Global.EMPTY_STRING;
            Component = new List<int>();
            Number = new List<int>();
            Material = new List<bool>();
            BaseMaterial = new List<bool>();
            // A value of -1 is the default for ItemCreated, WeaponMaterial and ArmorMaterial when
            // none is given.
            _itemCreated = -1;
            _numItemsCreated = 0;
            _weaponMaterial = -1;
            _armorMaterial = -1;
            _category = 0;
            // Skill 38 is the same default that HitLocation uses for its skill field.
            _skillUsed = 38;
            _skillRequired = 1;
        }

        public Recipe(string name, List<int> comp, List<int> num, int item, int num_items, int w_mat, int a_mat, int cat, int skill, int req)
        {
            _name = name;
            // The lists created here for Component and Number are replaced a few lines later, so
            // only Material and BaseMaterial keep fresh empty lists.
            Component = new List<int>();
            Number = new List<int>();
            Material = new List<bool>();
            BaseMaterial = new List<bool>();
            // The recipe shares the caller's comp and num lists rather than copying them. Later
            // changes to those lists show up here, and a null argument leaves the field null.
            Component = comp;
            Number = num;
            _itemCreated = item;
            _numItemsCreated = num_items;
            _weaponMaterial = w_mat;
            _armorMaterial = a_mat;
            _category = cat;
            _skillUsed = skill;
            _skillRequired = req;
        }
    }
}
