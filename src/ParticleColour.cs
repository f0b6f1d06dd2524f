using UnityEngine;

public class ParticleColour : MonoBehaviour {

    ParticleSystem ps;
    public Color32 particleColour;

	// Use this for initialization
	void Start () {
        ps = GetComponent<ParticleSystem>();
        // Using material gives this renderer its own copy, so only this system's colour changes.
        ps.GetComponent<Renderer>().material.SetColor("_EmisColor",particleColour);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
