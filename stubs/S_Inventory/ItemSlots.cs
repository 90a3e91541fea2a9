// Stands in for the slot storage of S_Inventory (an outside inventory asset), shared by its
// Container and InventoryManager: items kept in a fixed number of slots, stacked up to MaxAmount.
using System.Collections.Generic;
using UnityEngine;

namespace S_Inventory
{
    internal static class ItemSlots
    {
        /// <summary>
        /// Stores the whole amount of the item or nothing. Stacks of the same name are topped up
        /// first, then what is left takes the first empty slot; both searches start at startSlot.
        /// A fully stacked item object is destroyed, a stored one is parented to the holder and
        /// hidden.
        /// </summary>
        internal static bool Add(Item[] slots, Transform holder, Item item, int startSlot)
        {
            int room = 0;
            int emptySlot = -1;
            for (int n = 0; n < slots.Length; n++)
            {
                int i = (startSlot + n) % slots.Length;
                if (slots[i] == null)
                {
                    if (emptySlot == -1)
                    {
                        emptySlot = i;
                    }
                }
                else if (slots[i].Name == item.Name && slots[i].Amount < slots[i].MaxAmount)
                {
                    room += slots[i].MaxAmount - slots[i].Amount;
                }
            }

            if (room < item.Amount && emptySlot == -1)
            {
                return false;
            }

            for (int n = 0; n < slots.Length && item.Amount > 0; n++)
            {
                Item stack = slots[(startSlot + n) % slots.Length];
                if (stack != null && stack.Name == item.Name && stack.Amount < stack.MaxAmount)
                {
                    int moved = Mathf.Min(stack.MaxAmount - stack.Amount, item.Amount);
                    stack.Amount += moved;
                    item.Amount -= moved;
                }
            }

            if (item.Amount == 0)
            {
                Object.Destroy(item.gameObject);
            }
            else
            {
                slots[emptySlot] = item;
                item.transform.SetParent(holder);
                item.gameObject.SetActive(false);
            }

            return true;
        }

        /// <summary>
        /// Takes up to amount of the named item out of the slots, first slot first, and returns
        /// how many were taken. Emptied stacks are destroyed.
        /// </summary>
        internal static int Remove(Item[] slots, string itemName, int amount)
        {
            int removed = 0;
            for (int i = 0; i < slots.Length && removed < amount; i++)
            {
                if (slots[i] != null && slots[i].Name == itemName)
                {
                    int taken = Mathf.Min(slots[i].Amount, amount - removed);
                    slots[i].Amount -= taken;
                    removed += taken;
                    if (slots[i].Amount == 0)
                    {
                        Object.Destroy(slots[i].gameObject);
                        slots[i] = null;
                    }
                }
            }

            return removed;
        }

        internal static int Total(Item[] slots)
        {
            int total = 0;
            foreach (Item item in slots)
            {
                if (item != null)
                {
                    total += item.Amount;
                }
            }

            return total;
        }

        /// <summary>
        /// Writes the name and amount of every slot (an empty slot as "" and 0) under key +
        /// "_itemNames" and key + "_itemAmounts".
        /// </summary>
        internal static void Save(Item[] slots, string key)
        {
            string[] names = new string[slots.Length];
            int[] amounts = new int[slots.Length];
            for (int i = 0; i < slots.Length; i++)
            {
                names[i] = slots[i] != null ? slots[i].Name : string.Empty;
                amounts[i] = slots[i] != null ? slots[i].Amount : 0;
            }

            SaveGamePro.SaveGame.Save(names, key + "_itemNames");
            SaveGamePro.SaveGame.Save(amounts, key + "_itemAmounts");
        }

        /// <summary>
        /// Puts back what Save wrote under key, if anything: each saved slot gets a copy of the item
        /// type of that name with the saved amount, parented to the holder and hidden; the items
        /// held before are destroyed. A name no item type carries is left out.
        /// </summary>
        internal static void Load(Item[] slots, Transform holder, string key, List<Item> itemTypes)
        {
            string[] names = SaveGamePro.SaveGame.LoadArrayIfExists<string>(key + "_itemNames");
            int[] amounts = SaveGamePro.SaveGame.LoadArrayIfExists<int>(key + "_itemAmounts");
            if (names == null || amounts == null)
            {
                return;
            }

            Item[] held = (Item[])slots.Clone();
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i] = null;
                Item template = i < names.Length && names[i] != string.Empty ? itemTypes.Find(t => t.Name == names[i]) : null;
                if (template != null)
                {
                    slots[i] = Object.Instantiate(template.gameObject, holder).GetComponent<Item>();
                    slots[i].name = template.name;
                    slots[i].Amount = amounts[i];
                    slots[i].gameObject.SetActive(false);
                }
            }

            foreach (Item item in held)
            {
                if (item != null)
                {
                    Object.Destroy(item.gameObject);
                }
            }
        }
    }
}
