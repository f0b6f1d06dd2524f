/*
 * Holds one static flag, which keeps its value across scene loads.
 */
using UnityEngine;

public class MagicgardenLoadIntro : MonoBehaviour {
	public static bool dontShowIntro;
}
