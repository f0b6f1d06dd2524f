// Stand-in for the NGUI plugin (not the real plugin): the widgets the scripts touch, each holding
// only its value. NGUI's event delivery (OnPress, OnClick) is the host's part.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UIPanel : MonoBehaviour
{
}

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
}

public class UIDragScrollView : MonoBehaviour
{
}
