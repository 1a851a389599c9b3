/*
 * Holds two boolean flags that the server toggles with Space and R, and replicates them to
 * clients. Each Network property setter first runs the matching hook locally when a host client is
 * active, then marks its dirty bit. OnSerialize writes the values, and OnDeserialize reads them
 * back in the same order. For delta updates, OnDeserialize passes the values through the hooks,
 * which assign them again through the properties.
 */
using UnityEngine;
using UnityEngine.Networking;

public class GameVars : NetworkBehaviour
{
    private NetManager nm;
    [SyncVar(hook = "OnDemoVarChange")]
    public bool demoVar = false;
	[SyncVar(hook = "OnDemoVar2Change")]
	public bool demoVar2 = false;

	public bool NetworkdemoVar
	{
		get { return demoVar; }
		set
		{
			// The guard stops the hook, which assigns this same property, from re-entering this
			// branch.
			if (NetworkServer.localClientActive && !syncVarHookGuard)
			{
				syncVarHookGuard = true;
				OnDemoVarChange(value);
				syncVarHookGuard = false;
			}
			// Bit 1u marks demoVar as dirty; OnSerialize and OnDeserialize test the same mask, as
			// they test 2u for demoVar2.
			SetSyncVar(value, ref demoVar, 1u);
		}
	}

	public bool NetworkdemoVar2
	{
		get { return demoVar2; }
		set
		{
			if (NetworkServer.localClientActive && !syncVarHookGuard)
			{
				syncVarHookGuard = true;
				OnDemoVar2Change(value);
				syncVarHookGuard = false;
			}
			SetSyncVar(value, ref demoVar2, 2u);
		}
	}

	public void OnDemoVarChange(bool result)
	{
		Debug.Log("DemoVar changed");
		NetworkdemoVar = result;
	}

	public void OnDemoVar2Change(bool result2)
	{
		Debug.Log("DemoVar2 changed");
		NetworkdemoVar2 = result2; 
	}

    void Start()
    {
        nm = (NetManager)FindObjectOfType(typeof(NetManager)); 
    }

    void Update()
    {
        if(isServer && Input.GetKeyDown(KeyCode.Space))
		{
			NetworkdemoVar = !demoVar;
		}
		if(isServer && Input.GetKeyDown(KeyCode.R))
		{
			NetworkdemoVar2 = !demoVar2;
		}
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(demoVar);
            writer.Write(demoVar2);
            return true;
        }

        // The dirty mask is written once, before the first changed value; with mask 2, the stream
        // holds packed 2 and then demoVar2.
        bool bitsWritten = false;
        if ((syncVarDirtyBits & 1u) != 0u)
        {
            if (!bitsWritten)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                bitsWritten = true;
            }
            writer.Write(demoVar);
        }
        if ((syncVarDirtyBits & 2u) != 0u)
        {
            if (!bitsWritten)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                bitsWritten = true;
            }
            writer.Write(demoVar2);
        }
        if (!bitsWritten)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return bitsWritten;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            demoVar = reader.ReadBoolean();
            demoVar2 = reader.ReadBoolean();
            return;
        }

        // Values follow the mask in bit order, so demoVar is read before demoVar2.
        uint dirtyBits = reader.ReadPackedUInt32();
        if ((dirtyBits & 1) != 0)
        {
            OnDemoVarChange(reader.ReadBoolean());
        }
        if ((dirtyBits & 2) != 0)
        {
            OnDemoVar2Change(reader.ReadBoolean());
        }
    }
}
