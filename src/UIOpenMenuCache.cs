/*
 * Records the currently open menu, object and unlock panels and their highlight images, so
 * whichever button is clicked next can close them; menu buttons reach one shared instance through
 * their UI root.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOpenMenuCache : MonoBehaviour
{
    public GameObject _uiOpenMenuCache;
    public GameObject _uiOpenObjectCache;
    public GameObject _uiOpenUnlockCache;

    public GameObject _uiOpenMenuCacheFactory;
    public GameObject _uiOpenObjectCacheFactory;

    public Image _uiOpenMenuSelectionCache;
    public Image _uiObjectSelectionCache;

    /// <summary>
    /// Each entry is null-checked, so this works before anything was opened; references are not
    /// cleared, so later calls hide the same objects again.
    /// </summary>
    public void TurnOffObjectsAndImages()
    {
        if(_uiOpenMenuCache != null)
        {
            _uiOpenMenuCache.gameObject.SetActive(false);
        }

        if(_uiOpenObjectCache != null)
        {
            _uiOpenObjectCache.gameObject.SetActive(false);
        }

        if (_uiOpenUnlockCache != null)
        {
            _uiOpenUnlockCache.gameObject.SetActive(false);
        }

        if (_uiOpenMenuSelectionCache != null)
        {
            _uiOpenMenuSelectionCache.enabled = false;
        }

        if (_uiObjectSelectionCache != null)
        {
            _uiObjectSelectionCache.enabled = false;
        }
    }

    /// <summary>
    /// Clears only the object highlight, leaving every panel as it is.
    /// </summary>
    public void TurnOffOpenObjectSelection()
    {
        if (_uiObjectSelectionCache != null)
        {
            _uiObjectSelectionCache.enabled = false;
        }
    }
}
