// Stands in for S_Inventory's InventoryManager (an outside inventory asset): the player's own item
// slots, the key and way a container is opened, and the saving of items and currencies through
// SaveGamePro, which it loads back when it wakes.
using System.Collections.Generic;
using UnityEngine;

namespace S_Inventory
{
    public class InventoryManager : MonoBehaviour
    {
        /// <summary>
        /// How the player opens a container: holding the action key in range, or clicking it.
        /// </summary>
        public enum PickupTypes
        {
            Keyboard,
            Mouse
        }

        public KeyCode ActionKey;
        public PickupTypes PickupType = PickupTypes.Keyboard;
        /// <summary>
        /// The player's items; the first ones are the slots the skill bar uses.
        /// </summary>
        public Item[] Slots = new Item[20];
        public List<int> Currencies = new List<int>();
        /// <summary>
        /// Every item type, one prefab each: what saved slots are filled back with.
        /// </summary>
        public List<Item> ItemTypes = new List<Item>();

        // What the last save holds replaces the starting items and currencies.
        void Awake()
        {
            ItemSlots.Load(Slots, transform, "Inventory", ItemTypes);
            Currencies = SaveGamePro.SaveGame.LoadListIfExists<int>("InventoryCurrencies") ?? Currencies;
        }

        /// <summary>
        /// Stores the item if all of it fits, starting at the given slot; otherwise it stays where
        /// it is.
        /// </summary>
        public void AddItemToSlot(Transform item, int slot)
        {
            ItemSlots.Add(Slots, transform, item.GetComponent<Item>(), slot);
        }

        public void SaveItemsSaveGamePro()
        {
            ItemSlots.Save(Slots, "Inventory");
        }

        public void SaveCurrenciesSaveGamePro()
        {
            SaveGamePro.SaveGame.Save(Currencies, "InventoryCurrencies");
        }
    }
}
