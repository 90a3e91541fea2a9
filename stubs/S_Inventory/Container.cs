// Stands in for S_Inventory's Container (an outside inventory asset) with the members the game
// added to it: a box of item slots that robots, machines, transfer tubes and the player fill and
// empty, that offers itself to goal managers as a drop-off, whose panel the player opens and
// closes, and whose items are saved through SaveGamePro and loaded back when it is put back.
using System.Collections.Generic;
using UnityEngine;

namespace S_Inventory
{
    public class Container : MonoBehaviour
    {
        public Item[] Slots = new Item[12];
        /// <summary>
        /// Farthest the player may stand from the container to use it.
        /// </summary>
        public float MinDistance = 3f;
        public InventoryManager InvManager;
        public ContainerUI Panel;
        public AudioClip OpenContainer;
        public AudioClip CloseContainer;
        /// <summary>
        /// Whether the panel's "open" hint is shown for this container.
        /// </summary>
        public bool ShowInfo;

        /// <summary>
        /// A single-item container takes only items named _singleItemType.
        /// </summary>
        public bool _singleItemContainer;
        public string _singleItemType = string.Empty;
        /// <summary>
        /// Goal managers that robots ask for a place to deliver to.
        /// </summary>
        public List<GoalManager> _bringToManagers = new List<GoalManager>();
        /// <summary>
        /// The item types the container is offered for to robots that ask by type, at priority 2.
        /// </summary>
        public List<string> _bringToItemTypes = new List<string>();

        // A container the SaveLoader put back gets the items saved under its id.
        void Start()
        {
            SaveReport report = GetComponent<SaveReport>();
            if (report != null)
            {
                ItemSlots.Load(Slots, transform, "Container" + report._identifier, InvManager.ItemTypes);
            }
            AddBringTos();
        }

        public void AddItem(Transform item, int slot)
        {
            AddItemBool(item, slot);
        }

        /// <summary>
        /// Stores the item if all of it fits, starting at the given slot; false leaves the item
        /// where it is.
        /// </summary>
        public bool AddItemBool(Transform item, int slot = 0)
        {
            Item theItem = item.GetComponent<Item>();
            if (_singleItemContainer && theItem.Name != _singleItemType)
            {
                return false;
            }

            return ItemSlots.Add(Slots, transform, theItem, slot);
        }

        /// <summary>
        /// Takes up to amount of the item type and reports what was taken, by type; nothing taken
        /// gives an empty dictionary.
        /// </summary>
        public Dictionary<string, int> RobotRemoveItem(string itemType, int amount)
        {
            Dictionary<string, int> removed = new Dictionary<string, int>();
            int count = ItemSlots.Remove(Slots, itemType, amount);
            if (count > 0)
            {
                removed.Add(itemType, count);
            }

            return removed;
        }

        public void DestroyItemAmount(string itemType, int amount)
        {
            ItemSlots.Remove(Slots, itemType, amount);
        }

        public int GetTotalItemCount()
        {
            return ItemSlots.Total(Slots);
        }

        /// <summary>
        /// Closes the panel if it shows this container, otherwise shows this container in it.
        /// </summary>
        public void TriggerContainer()
        {
            if (Panel.ActiveContainer == this)
            {
                Panel.Close();
            }
            else
            {
                Panel.Open(this);
            }
        }

        /// <summary>
        /// Makes this the player's selected container. With mouse pickup it opens at once; with
        /// keyboard pickup the player opens it with the action key while in range.
        /// </summary>
        public void ContainerActivateFromPlayer()
        {
            Camera.main.transform.parent.GetComponent<PlayerPerspective>()._selectedContainer = this;

            if (InvManager.PickupType == InventoryManager.PickupTypes.Mouse && Panel.ActiveContainer == null)
            {
                TriggerContainer();
            }
        }

        public void SaveItemsSaveGamePro(int identifier)
        {
            ItemSlots.Save(Slots, "Container" + identifier);
        }

        public void AddBringTos()
        {
            foreach (GoalManager manager in _bringToManagers)
            {
                manager.AddBringTo(gameObject);
                foreach (string itemType in _bringToItemTypes)
                {
                    manager.AddBringToTypePriority(gameObject, itemType, 2);
                }
            }
        }

        /// <summary>
        /// Adds the worth of everything stored to this rocket's cargo value, destroys the items and
        /// withdraws the container from its goal managers until AddBringTos offers it again.
        /// </summary>
        public void RocketAccumulateValueAndDestroy()
        {
            Rocket rocket = GetComponent<Rocket>();
            for (int i = 0; i < Slots.Length; i++)
            {
                if (Slots[i] != null)
                {
                    rocket._cargoValue += Slots[i]._value * Slots[i].Amount;
                    Destroy(Slots[i].gameObject);
                    Slots[i] = null;
                }
            }

            foreach (GoalManager manager in _bringToManagers)
            {
                manager._bringTo.Remove(transform.GetInstanceID());
                foreach (string itemType in _bringToItemTypes)
                {
                    manager.RemoveBringToTypePriority(gameObject, itemType, 2);
                }
            }
        }
    }
}
