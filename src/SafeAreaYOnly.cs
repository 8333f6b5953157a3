/*
 * Keeps a panel pushed down from the top by an inset computed from Screen.safeArea, changing only
 * its Y position and leaving X as it is. Update recomputes the inset every frame and reapplies it
 * when it differs from the last one.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class SafeAreaYOnly : MonoBehaviour
{
    private RectTransform panel;
    private int lastInset;

    void Awake()
    {
        panel = GetComponent<RectTransform>();
        ApplySafeArea();
    }

    void Update()
    {
        int currentInset = GetTopInset();
        if (lastInset != currentInset)
        {
            ApplySafeArea();
        }
    }

    /// <summary>
    /// A positive safe-area y gives that y plus 30 pixels; otherwise the inset is the screen height
    /// left outside the safe area.
    /// </summary>
    private int GetTopInset()
    {
        Rect safe = Screen.safeArea;
        if (safe.y > 0)
        {
            return Mathf.RoundToInt(safe.y + 30);
        }
        else
        {
            return Mathf.RoundToInt(Screen.height - safe.height);
        }
    }

    private void ApplySafeArea()
    {
        lastInset = GetTopInset();

        // Chỉ thay đổi offset trên chiều dọc (Y)
        Vector2 anchoredPos = panel.anchoredPosition;

        anchoredPos.y = -lastInset;
        panel.anchoredPosition = anchoredPos;
    }
}
