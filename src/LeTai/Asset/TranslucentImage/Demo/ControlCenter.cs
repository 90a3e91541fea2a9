/*
 * Keeps a draggable panel on screen vertically. Drag moves it by the pointer's vertical delta, and
 * Update then clamps its anchored y so that the handle stays reachable.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace LeTai.Asset.TranslucentImage.Demo
{
public class ControlCenter : MonoBehaviour
{
    public RectTransform handle;
    RectTransform rt;

    void Start()
    {
        rt = GetComponent<RectTransform>();
    }

    void Update()
    {
        // Clamping is skipped while the handle has zero height.
        if (Mathf.Approximately(handle.rect.height, 0))
        {
            return;
        }

        // For example, with a panel 400 tall and a handle 50 tall, y is held within [-150, 199],
        // and x is left unchanged.
        rt.anchoredPosition = new Vector2(
            rt.anchoredPosition.x,
            Mathf.Clamp(
                rt.anchoredPosition.y,
                -rt.rect.height / 2
                + handle.rect.height,
                +rt.rect.height / 2
                - 1));
    }

    public void Drag(BaseEventData baseEventData)
    {
        var pointerEventData = (PointerEventData)baseEventData;
        rt.position = new Vector2(rt.position.x, rt.position.y + pointerEventData.delta.y);
    }
}
}
