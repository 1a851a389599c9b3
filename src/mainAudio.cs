using UnityEngine;

public class mainAudio : MonoBehaviour 
{

	public float t;
	public AudioSource au;
	public float delay;
	public bool alreadyStarted;
	// Use this for initialization
	void Start () 
	{

		au.volume = 0;

	}
	
	// Update is called once per frame
	void Update () 
	{
		// Uses scaled time, so timeScale changes affect it.
		t = t + Time.deltaTime;

		// The music is muted until delay seconds pass, then plays at half volume.
		if (t>delay) 
		{
			au.volume = 0.5f;
		}	
	}
}
