using UnityEngine;

public class CullingTrigger : MonoBehaviour
{
    public LayerMask unHideGorod;
    public LayerMask hideGorod;
    public Camera cam1;
    public Camera cam2;
    public GameObject big_gorod;
    // Start is called before the first frame update
    void Start()
    {
        // City stays culled until the trigger fires.
        cam1.cullingMask = hideGorod;
        cam2.cullingMask = hideGorod;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Any collider entering shows the city on both cameras; nothing hides it again.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        print("YOU ENTER THE TRIGGER");
        cam1.cullingMask = unHideGorod;
        cam2.cullingMask = unHideGorod;
    }
}
