// Stands in for S_Inventory's SkillBar (an outside inventory asset): the bar over the first slots
// of the player's inventory. A number key selects a slot, the selected item is what the player
// uses, and using it takes one from the slot. The selected slot is saved, and selected again when
// the bar wakes.
using UnityEngine;

namespace S_Inventory
{
    public class SkillBar : MonoBehaviour
    {
        public InventoryManager _invManager;
        /// <summary>
        /// How many inventory slots the bar shows, selected with the keys 1 upward (at most 9).
        /// </summary>
        public int _slotCount = 9;
        /// <summary>
        /// The highlight over the selected slot; its SelectionImageSlot holds the slot index.
        /// </summary>
        public Transform _selectionImage;

        // The selected slot's item name (empty when the slot is) and its object
        public string _selectedItem = string.Empty;
        public Transform _selectedItemTransform;

        // The slot selected at the last save is selected again.
        void Awake()
        {
            if (SaveGamePro.SaveGame.Exists("SkillBarSelectedSlot"))
            {
                _selectionImage.GetComponent<SelectionImageSlot>()._slot = SaveGamePro.SaveGame.Load<int>("SkillBarSelectedSlot");
            }
        }

        void Update()
        {
            for (int i = 0; i < _slotCount; i++)
            {
                if (Input.GetKeyDown(KeyCode.Alpha1 + i))
                {
                    _selectionImage.GetComponent<SelectionImageSlot>()._slot = i;
                }
            }

            ReadSelectedSlot();
        }

        /// <summary>
        /// Uses up one of the item in the slot; an emptied slot loses its item.
        /// </summary>
        public void ActivateSkillVar(int slot)
        {
            Item item = _invManager.Slots[slot];
            item.Amount--;
            if (item.Amount == 0)
            {
                Destroy(item.gameObject);
                _invManager.Slots[slot] = null;
            }

            ReadSelectedSlot();
        }

        public void SaveSkillBarSaveGamePro()
        {
            SaveGamePro.SaveGame.Save(_selectionImage.GetComponent<SelectionImageSlot>()._slot, "SkillBarSelectedSlot");
        }

        void ReadSelectedSlot()
        {
            Item item = _invManager.Slots[_selectionImage.GetComponent<SelectionImageSlot>()._slot];
            if (item != null)
            {
                _selectedItem = item.Name;
                _selectedItemTransform = item.transform;
            }
            else
            {
                _selectedItem = string.Empty;
                _selectedItemTransform = null;
            }
        }
    }
}
