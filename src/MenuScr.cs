/*
 * Switches between two cameras and their matching buttons from UI callbacks, and reloads the
 * current scene on Restart.
 */
using UnityEngine;

public class MenuScr : MonoBehaviour 
{


	public GameObject cam1;
	public GameObject cam2;
	public bool trigger;
	public GameObject buttonPhone;
	public GameObject buttonGlasses;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Shows cam2 and the glasses button; ButtonGlasses reverses exactly these four steps.
	/// </summary>
	public void ButtonPhone()
	{
		cam1.SetActive (false);
		cam2.SetActive (true);
		buttonPhone.SetActive (false);
		buttonGlasses.SetActive (true);
	}

	public void ButtonGlasses()
	{
		cam2.SetActive (false);
		cam1.SetActive (true);
		buttonGlasses.SetActive (false);
		buttonPhone.SetActive (true);
	}

	public void Restart()
	{
		Application.LoadLevel(Application.loadedLevel);
	}

}
