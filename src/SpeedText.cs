using UnityEngine;

[ExecuteInEditMode]
public class SpeedText : MonoBehaviour 
{

	public GameObject arrow;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{

		float minZ = -28;
		float maxZ = 210;

		// Euler angles come back in 0 to 360. Values above 270 are shifted negative so the -28
		// stop reads as -28, not 332.
		float angle = arrow.transform.localEulerAngles.z;

		if ( angle>270) 
		{
			angle = angle - 360;
		}

		// The arrow maps linearly onto 0 to 300 Mbit/s. For example, z = 91 gives (91 + 28) / 238
		// = 0.5, which shows 150.0.
		float t = (angle-minZ)/(maxZ-minZ);

		GetComponent<TextMesh> ().text = (Mathf.Lerp (0,300,t)).ToString("0.0")+"\nMбит/c";


	}
}
