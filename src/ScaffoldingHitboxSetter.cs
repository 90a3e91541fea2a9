/*
 * Turns _myHitboxes on and off together with this component's enabled state.
 */
using UnityEngine;

public class ScaffoldingHitboxSetter : MonoBehaviour
{
    public GameObject _myHitboxes;

    private void OnEnable()
    {
        _myHitboxes.gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        _myHitboxes.gameObject.SetActive(false);
    }
}
