using UnityEngine;

public class destroyParticles : MonoBehaviour 
{

	public GameObject gorod1;
	public GameObject gorod2;
	public GameObject particles;
	// Use this for initialization
	void Start () {

		// Both objects stay hidden until something enters the trigger.
		gorod1.SetActive (false);
		gorod2.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		print("YOU ENTER THE TRIGGER");
		// The particles are removed and both objects are shown together.
		Destroy (particles);
		gorod1.SetActive (true);
		gorod2.SetActive (true);
	}
}
