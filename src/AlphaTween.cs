/*
 * Setters that change an Image's alpha and a RectTransform's anchored Y.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaTween : MonoBehaviour
{
    private RectTransform rect;
    private Image image;

    void Awake()
    {
        image = GetComponent<Image>();
        rect = GetComponent<RectTransform>();
    }

    public void UpdateAlpha(float a)
    {
        if (image != null)
        {
            // Overwrites any tint with white, keeping only the given alpha.
            image.color = new Color(1, 1, 1, a);
        }
    }

    public void TweenY(float y)
    {
        if (rect != null)
        {
            // The Vector3 becomes a Vector2, so z is dropped.
            rect.anchoredPosition = new Vector3(rect.anchoredPosition.x, y, 0);
        }
    }
}
