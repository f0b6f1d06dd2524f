/*
 * Makes clicks on an Image register only where its sprite texture has nonzero alpha. Start derives
 * a texture-pixels-per-rect-unit scale from whichever texture side is longer, plus a centering
 * offset on the shorter axis. IsRaycastLocationValid maps the screen point through that offset and
 * scale to a pixel and tests its alpha. Start must run before any raycast.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class AlphaMaskRayCast : MonoBehaviour, ICanvasRaycastFilter
{
    private Sprite _sprite;
    private RectTransform rectTransform;
    private float Percentage;
    private float CorrectieX;
    private float CorrectieY;

    // Start is called before the first frame update
    void Start()
    {
        _sprite = GetComponent<Image>().sprite;
        rectTransform = (RectTransform)transform;

        // Example: a 200x100 texture in a 100x100 rect gives Percentage 2 and CorrectieY
        // round((100-50)/2) = 25.
        if (_sprite.texture.width > _sprite.texture.height)
        {
            Percentage = (float)_sprite.texture.width / rectTransform.rect.width;
            CorrectieY = Mathf.RoundToInt((rectTransform.rect.height - _sprite.texture.height / Percentage) / 2);
        }
        else
        {
            Percentage = (float)_sprite.texture.height / rectTransform.rect.height;
            CorrectieX = Mathf.RoundToInt((rectTransform.rect.width - _sprite.texture.width / Percentage) / 2);
        }
    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        Vector2 localPos;

        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, sp, eventCamera, out localPos);

        // Adding width times pivot moves the origin from the pivot to the rect's bottom-left
        // corner.
        int Ax = Mathf.RoundToInt(((rectTransform.rect.width * rectTransform.pivot.x) + localPos.x - CorrectieX) * Percentage);
        int Ay = Mathf.RoundToInt(((rectTransform.rect.height * rectTransform.pivot.y) + localPos.y - CorrectieY) * Percentage);

        try
        {
            return _sprite.texture.GetPixel(Ax, Ay).a > 0;
        }
        catch (UnityException e)
        {
            Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'" + e);
            // Removes this filter after the first failure so the error is logged once.
            Destroy(this);
            return false;
        }
    }

}
