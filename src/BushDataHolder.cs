using UnityEngine;

/// <summary>
/// Per-bush travel state kept by BushMover.
/// </summary>
public class BushDataHolder : MonoBehaviour {
	public int goal;
	public Vector3 offSet;
	public float timePassed;
}
