using UnityEngine;

/// <summary>
/// Applies per-layer cull distances to this object's camera at startup.
/// </summary>
public class cu : MonoBehaviour 
{

	public float[] distances;

	// Use this for initialization
	void Start () {

		Camera cam = GetComponent<Camera>();
		// Layer 10 culls beyond 15 units; distances needs at least 11 entries.
		distances[10] = 15f;
		cam.layerCullDistances = distances;



	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
