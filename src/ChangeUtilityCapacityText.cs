/*
 * Each frame, shows the used and maximum network capacity of the object loaded in _myLoader. When
 * usage exceeds capacity, it turns both labels light red and swaps in the red background.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeUtilityCapacityText : MonoBehaviour {

    public Image _backgroundImage;
    public Sprite _redSprite;
    public Sprite _darkSprite;

    public UIAcceptedResourcesLoader _myLoader;
    public Text _textElement;
    public Text _capacityText;


    void Update() {

        if (_myLoader != null) {
            if (_myLoader._myLoadedGO != null) {

                // The supplier is looked up on the loaded object's root; if the root has none, the
                // next line throws.
                UtilityCapacitySupplier capacitySupply = _myLoader._myLoadedGO.transform.root.GetComponent<UtilityCapacitySupplier>();

                _textElement.text = capacitySupply._currentUsedNetworkCapacity.ToString() + " / " + capacitySupply._currentMaxNetworkCapacity.ToString();

                // Equal values count as within capacity: 10 / 10 stays white, while 12 / 10 turns
                // light red.
                if (capacitySupply._currentUsedNetworkCapacity <= capacitySupply._currentMaxNetworkCapacity) {
                    _textElement.color = Color.white;
                    _capacityText.color = _textElement.color;
                    _backgroundImage.sprite = _darkSprite;
                } else {
                    _textElement.color = new Color(1F, 0.5F, 0.5F);
                    _capacityText.color = _textElement.color;
                    _backgroundImage.sprite = _redSprite;
                }
            }
        }

    }
}
