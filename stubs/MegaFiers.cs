// Stand-in for the MegaFiers mesh deformer plugin (not the real plugin): plain components holding
// the values the scripts set; no mesh is deformed.
using UnityEngine;

public class MegaModifiers : MonoBehaviour
{
}

public class MegaBend : MonoBehaviour
{
    public float angle;
}

public class MegaStretch : MonoBehaviour
{
    public float amount;
}

public class MegaModifyObject : MegaModifiers
{
}

public class MegaBox3
{
}
