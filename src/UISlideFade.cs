/*
 * Slides and fades a UI panel through a single progress value between 0 and 1, moved each frame so
 * a full change takes global.fadeTimeUI seconds.
 */
using UnityEngine;
using UnityEngine.Events;

public class UISlideFade : MonoBehaviour
{
    [Header("UISlideFade")]
    public Vector2 moveAwayPos = new Vector2(1, 0);
    public float progress = 1;
    public GameObject counter;

    [Header("Debug")]
    public bool active;
    public RectTransform rect;
    Vector2 startPos;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
        startPos = rect.anchoredPosition;

        Set();
    }
    void Update()
    {
        // When a counter is set, the panel shows only while that object is inactive.
        if (counter != null) active = !counter.activeInHierarchy;

        if (active) progress = Mathf.Clamp(progress + Time.deltaTime / global.fadeTimeUI, 0, 1);
        else progress = Mathf.Clamp(progress - Time.deltaTime / global.fadeTimeUI, 0, 1);

        Set();
    }
    public void Set()
    {
        // At progress 0 the panel is shifted by its own size along moveAwayPos; for example, width
        // 200, moveAwayPos (1, 0) and progress 0.5 move it 100 left. Alpha follows progress and
        // needs a CanvasGroup.
        rect.anchoredPosition = startPos + new Vector2(moveAwayPos.x * (1 - progress) * -rect.sizeDelta.x, moveAwayPos.y * (1 - progress) * -rect.sizeDelta.y);
        rect.GetComponent<CanvasGroup>().alpha = progress;
    }
}
