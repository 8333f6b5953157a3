/*
 * Sets this RectTransform's height to fit its active children, using the grid or vertical layout
 * group on the same object. Awake caches the transform, layout and vertical spacing, so it must
 * run before ResizeHeight. Disabling the object deactivates every direct child.
 */
using UnityEngine;
using UnityEngine.UI;
public class ResizeHeightTranfrom : MonoBehaviour
{
    VerticalLayoutGroup vertical;
    GridLayoutGroup gridLayout;
    float spacingVertical;
    RectTransform rect;
    void Awake()
    {
        rect= GetComponent<RectTransform>();
        vertical = GetComponent<VerticalLayoutGroup>();

        if (vertical != null)
        {
            spacingVertical = vertical.spacing;
        }
        gridLayout = GetComponent<GridLayoutGroup>();
        if(gridLayout != null)
        {
            spacingVertical = gridLayout.spacing.y;
            constraintCount = gridLayout.constraintCount;
        }
        
    }

    public void OnDisable()
    {
        // Deactivated children are left out of ResizeHeight's count until they are reactivated.
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }
    
    /// <summary>
    /// Copied from the grid in Awake but only read in the non-grid branch, where it stays 1.
    /// </summary>
    int constraintCount = 1;

    public void ResizeHeight()
    {
        float height = 0f;
        if (gridLayout != null)
        {
            int childCount = 0;
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                    childCount++;
            }
            // For example, 7 active children with 3 per row give ceil(7/3) = 3 rows.
            int rowCount = Mathf.CeilToInt((float)childCount / gridLayout.constraintCount);
            // Spacing is added once per row, so 3 rows of 100 with spacing 10 and padding 5 and 5
            // give 340.
            height = rowCount * gridLayout.cellSize.y + (rowCount * spacingVertical) + gridLayout.padding.top + gridLayout.padding.bottom;
        }
        else
        {
            int childCount = 0;
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    childCount++;
                    // With constraintCount 1, each active child adds its own height plus spacing.
                    if(childCount == constraintCount)
                    {
                        childCount = 0;
                        height += child.GetComponent<RectTransform>().rect.height + spacingVertical;
                    }
                }
            }
        }

        Vector2 size = rect.sizeDelta;
        size.y = height;
        rect.sizeDelta = size;
    }
    public Vector2 GetAnchorPosition()
    {
        return rect.anchoredPosition;
    }
    public Vector2 GetSizeDetail()
    {
        return rect.sizeDelta;
    }
}
