// Stand-in for the VR SDK's camera component: no head tracking; ResetPosition recenters its object.
using UnityEngine;

public class VRCamera : MonoBehaviour
{
    public void ResetPosition()
    {
        transform.position = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;
    }
}
