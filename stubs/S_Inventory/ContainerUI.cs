// Stands in for S_Inventory's ContainerUI (an outside inventory asset): the panel that shows the
// open container's items, and the hint that tells the player a container can be opened.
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
