/*
 * Once start is set, runs a countdown that ticks a sound each whole second. At or near delay, it
 * starts the animators, particles, a media player and an audio source. Holding the middle mouse
 * button speeds time up fifteenfold.
 */
using UnityEngine;
using UnityEngine.UI;

public class main : MonoBehaviour 
{
	public Animator an1;
	public Animator an2;
	public Animator an3;
	public Animator an4;
	public GameObject manPlane;
	public float delay;
	public float t;
	public AudioSource au;
	public GameObject parts;
	public bool start;
	public GameObject counter;
	public int tIntNow;
	public int tInt;
	public AudioSource auTick;
	// Use this for initialization
	void Start () {
	
		an1.speed = 0;
		an2.speed = 0;
		an4.speed = 0;

	}
	
	// Update is called once per frame
	void Update () 
	{

		if (Input.GetMouseButton (2)) 
		{
			Time.timeScale = 15;
		}
		else 
		{
			Time.timeScale = 1;
		}
		if (start) 
		{
			t = t + Time.deltaTime;
			if(t>delay)
			{
				an1.speed = 1;
				an2.speed = 1;
				an4.speed = 1;
				parts.SetActive (true);
				counter.SetActive (false);
			}
			else
			{
				// With delay 10 and t 2.3, floor(7.2) gives 7; the tick plays when this whole
				// number changes, while the text rounds 7.7 up to 8.
				tIntNow = (int)Mathf.Floor(delay-t-0.5f);
				if(tInt!=tIntNow)
				{
					auTick.Play();
					tInt=tIntNow;
				}
				counter.GetComponent<Text>().text=(delay-t).ToString("0");

			}
			
			if(t>delay-3.5f)
			{
				manPlane.GetComponent<MediaPlayerCtrl>().Play();
			}
			
			if(t>delay-2.5f)
			{
				
				au.enabled = true;
			}
		}
	}
}
