// Stands in for S_Inventory's ContainerUI (an outside inventory asset): the panel that shows the
// open container's items, takes the stack the player drags onto it (its store button here), and
// the hint that tells the player a container can be opened.
using UnityEngine;
using UnityEngine.UI;

namespace S_Inventory
{
    public class ContainerUI : MonoBehaviour
    {
        /// <summary>
        /// The container the panel shows; null while it is closed.
        /// </summary>
        public Container ActiveContainer;
        public GameObject ToggleInfo;
        /// <summary>
        /// Lists the open container's items, one slot a line.
        /// </summary>
        public Text ItemsText;
        /// <summary>
        /// The player's skill bar: its selected stack is what StoreSelectedItem moves.
        /// </summary>
        public SkillBar SkillBar;

        void Update()
        {
            if (ActiveContainer != null)
            {
                string list = string.Empty;
                foreach (Item item in ActiveContainer.Slots)
                {
                    if (item != null)
                    {
                        list += item.Name + " x" + item.Amount + "\n";
                    }
                }

                ItemsText.text = list;
            }
        }

        /// <summary>
        /// Moves the stack selected on the player's skill bar into the open container, as dragging
        /// it onto the panel does; a stack the container can't take whole stays with the player.
        /// </summary>
        public void StoreSelectedItem()
        {
            if (ActiveContainer == null || SkillBar._selectedItemTransform == null)
            {
                return;
            }

            Item[] slots = SkillBar._invManager.Slots;
            int slot = System.Array.IndexOf(slots, SkillBar._selectedItemTransform.GetComponent<Item>());
            if (ActiveContainer.AddItemBool(SkillBar._selectedItemTransform))
            {
                slots[slot] = null;
            }
        }

        public void ShowToggleInfo()
        {
            ToggleInfo.SetActive(true);
        }

        public void HideToggleInfo()
        {
            ToggleInfo.SetActive(false);
        }

        internal void Open(Container container)
        {
            ActiveContainer = container;
            gameObject.SetActive(true);
        }

        internal void Close()
        {
            ActiveContainer = null;
            gameObject.SetActive(false);
        }
    }
}
