/*
 * Slides and fades a UI element over `global.fadeTimeUI` seconds. When `progress` is 1, the
 * element sits at its start position and is fully opaque. When it is 0, the element is shifted by
 * `moveAwayPos` times its own size and is transparent. If `counter` is set, the element shows only
 * while `counter` is inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISlideFade : MonoBehaviour
{
    public GameObject counter;

    [Header("UISlideFade")]
    public Vector2 moveAwayPos = new Vector2(1, 0);
    [Header("Debug")]
    public bool active;
    public RectTransform rect;
    Vector2 startPos;
    public float progress = 1;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
        // The position captured here is the fully shown position.
        startPos = rect.anchoredPosition;

        Set();
    }

    void Update ()
    {
        if (counter != null)
        {
            active = !counter.activeInHierarchy;
        }

        if (active)
        {
            progress = Mathf.Clamp(progress + Time.deltaTime / global.fadeTimeUI, 0, 1);
        }
        else
        {
            progress = Mathf.Clamp(progress - Time.deltaTime / global.fadeTimeUI, 0, 1);
        }

        Set();
    }

    public void Set()
    {
        // For example, with `moveAwayPos` (1,0), a width of 200 and progress 0.25, the x offset is
        // 1·0.75·-200 = -150.
        rect.anchoredPosition = startPos + new Vector2(moveAwayPos.x * (1 - progress) * -rect.sizeDelta.x, moveAwayPos.y * (1 - progress) * -rect.sizeDelta.y);
        // Requires a CanvasGroup on the same object.
        rect.GetComponent<CanvasGroup>().alpha = progress;
    }
}
