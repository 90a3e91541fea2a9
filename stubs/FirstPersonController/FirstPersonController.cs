// Stands in for Standard Assets' FirstPersonController (namespace
// UnityStandardAssets.Characters.FirstPerson) with the fields the game's scripts added to it and
// use: the player's container and inventory panels, and whether the player rides a train.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : MonoBehaviour
    {
        public GameObject _containerPanel;
        public GameObject _inventoryPanel;
        public bool _onTrain;
    }
}
