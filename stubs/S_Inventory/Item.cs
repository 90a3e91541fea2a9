// Stands in for S_Inventory's Item (an outside inventory asset): the component that makes an
// object an inventory item, with its name, its amount and how many make a full stack.
using UnityEngine;

namespace S_Inventory
{
    public class Item : MonoBehaviour
    {
        /// <summary>
        /// The item type; containers stack and remove items by it.
        /// </summary>
        public string Name = string.Empty;
        public int Amount = 1;
        /// <summary>
        /// Most of this item one slot can hold.
        /// </summary>
        public int MaxAmount = 1;

        /// <summary>
        /// Worth of one unit when a rocket sells its cargo.
        /// </summary>
        public int _value;

        // Seed traits handed on to the plant grown from it
        public float _growthRate = 1f;
        public float _mutationhRate;
    }
}
