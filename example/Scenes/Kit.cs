using System.Linq;
using UnityEngine;

/// <summary>
/// The scene builders, one public static method a scene (its name in lower case is the scene's
/// name), and what they share: objects, blank placeholder art and silent clips.
/// </summary>
public static partial class Scenes
{
    /// <summary>--generated: the maze scene builds its maze with MZAlgLine instead of the saved one.</summary>
    public static bool generated;

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component { return go.GetComponent<T>() ?? go.AddComponent<T>(); }

    /// <summary>A blank placeholder sprite with its own name, pivot at its centre.</summary>
    static Sprite Blank(string name, int width = 64, int height = 64, float alpha = 1, float pixelsPerUnit = 100)
    {
        Texture2D texture = new Texture2D(width, height) { name = name };
        texture.SetPixels(Enumerable.Repeat(new Color(1, 1, 1, alpha), width * height).ToArray());
        return Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
    }

    static Sprite[] Blanks(string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => Blank(name + i)).ToArray();
    }

    /// <summary>A silent clip that lasts the given seconds.</summary>
    static AudioClip Clip(string name, float seconds = 1)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static SpriteRenderer SpriteObj(string name, Transform parent, float x = 0, float y = 0, Sprite sprite = null)
    {
        SpriteRenderer sr = Obj(name, parent, x, y).AddComponent<SpriteRenderer>();
        sr.sprite = sprite ?? Blank(name);
        return sr;
    }

    static Camera MainCamera(string tag = "MainCamera", float size = 5)
    {
        GameObject go = Obj("Main Camera", null, 0, 0, -10);
        go.tag = tag;
        Camera cam = go.AddComponent<Camera>();
        cam.orthographicSize = size;
        return cam;
    }
}
