using UnityEngine;

public class sphere : MonoBehaviour 
{
	public GameObject myCamera;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () {

		// Copies only the position, so the sphere stays centred on the camera without turning.
		transform.position = myCamera.transform.position;
	}
}
