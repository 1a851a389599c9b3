/*
 * Sets an audio source's volume to the distance moved in each fixed step divided by five, so
 * moving 1 unit per step gives 0.2.
 */
using UnityEngine;

public class speenSound : MonoBehaviour 
{

	public AudioSource auS;
	public Vector3 lastPosition;
	public float speed;
	// Use this for initialization
	void Start () {
	
	}
	void FixedUpdate()
	{
		speed = (transform.position-lastPosition).magnitude;
		lastPosition = transform.position;
		auS.volume=speed/5;
	}

}
