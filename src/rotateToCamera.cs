using UnityEngine;

/// <summary>
/// Also runs in the editor, so the facing is visible while editing.
/// </summary>
[ExecuteInEditMode]
public class rotateToCamera : MonoBehaviour 
{

	public GameObject cam;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt (cam.transform);
	}
}
