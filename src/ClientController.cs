/*
 * Each networked client object, once started, moves under the manager's Clients object, is named
 * from its netId, and, if local, becomes the manager's myClient.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ClientController : NetworkBehaviour
{
    private NetManager nm;

    void Start()
    {
        nm = (NetManager)FindObjectOfType(typeof(NetManager));
        transform.parent = nm.transform.Find("Clients");
        name = "Client " + netId.ToString();

        if (isLocalPlayer)
            nm.myClient = this;
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll){return false;}
    public override void OnDeserialize(NetworkReader reader, bool initialState){}
}
