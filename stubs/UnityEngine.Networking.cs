// Stand-in for the engine's UNet networking: NetworkBehaviour state sync and a NetworkManager that
// carries it over loopback TCP. Called members only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine.Networking;

public class SyncVarAttribute : Attribute { public string hook; }

public class NetworkWriter : BinaryWriter
{
    public NetworkWriter() : base(new MemoryStream()) { }
    public void WritePackedUInt32(uint value) => Write7BitEncodedInt((int)value);
    public byte[] ToArray() => ((MemoryStream)OutStream).ToArray();
}

public class NetworkReader : BinaryReader
{
    public NetworkReader(byte[] buffer) : base(new MemoryStream(buffer)) { }
    public uint ReadPackedUInt32() => (uint)Read7BitEncodedInt();
}

public static class NetworkServer
{
    public static bool active, localClientActive;
}

public class NetworkBehaviour : MonoBehaviour
{
    public bool isServer => NetworkServer.active;
    public bool isLocalPlayer;
    public uint netId;
    protected internal uint syncVarDirtyBits;
    protected bool syncVarHookGuard;

    protected void SetSyncVar<T>(T value, ref T field, uint dirtyBit)
    {
        if (Equals(value, field)) return;
        field = value;
        syncVarDirtyBits |= dirtyBit;
    }

    public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;
    public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
}

// A message: target name ("" spawns the local player), initial flag, bytes.
public class NetworkManager : MonoBehaviour
{
    /// <summary>
    /// Never assigned in this stub; UNet's NetworkManager sets it when it awakes.
    /// </summary>
    public static NetworkManager singleton;
    public string networkAddress = "localhost";
    public int networkPort = 7777;
    public GameObject playerPrefab;
    static TcpListener listener;
    static List<(TcpClient tcp, GameObject player)> connections = new();
    static TcpClient client;
    static uint nextNetId = 1;

    public void StartServer()
    {
        if (listener == null) (listener = new TcpListener(IPAddress.Loopback, networkPort)).Start();
        networkPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        NetworkServer.active = true;
    }

    public void StartHost()
    {
        StartServer();
        NetworkServer.localClientActive = true;
        Spawn(nextNetId++, true);
    }

    public void StopClient() => client?.Close();

    public void StartClient()
    {
        client = new TcpClient();
        // Connects at once and blocks, and a refused connection just leaves no client; UNet's
        // StartClient returns a NetworkClient that connects in the background.
        try { client.Connect(networkAddress, networkPort); } catch (SocketException) { client = null; }
    }

    GameObject Spawn(uint id, bool local)
    {
        var b = Instantiate(playerPrefab).GetComponent<NetworkBehaviour>();
        (b.netId, b.isLocalPlayer) = (id, local);
        return b.gameObject;
    }

    static void Send(TcpClient tcp, string target, bool initial, NetworkWriter data)
    {
        var bytes = data.ToArray();
        var w = new BinaryWriter(tcp.GetStream());
        w.Write(target);
        w.Write(initial);
        w.Write(bytes.Length);
        w.Write(bytes);
    }

    static NetworkWriter Serialize(NetworkBehaviour b, bool initial)
    {
        var w = new NetworkWriter();
        b.OnSerialize(w, initial);
        return w;
    }

    void Update()
    {
        if (listener != null) ServerUpdate();
        while (client?.Available > 0)
        {
            var r = new BinaryReader(client.GetStream());
            string target = r.ReadString();
            bool initial = r.ReadBoolean();
            var data = new NetworkReader(r.ReadBytes(r.ReadInt32()));
            if (target == "") Spawn(data.ReadPackedUInt32(), true);
            else GameObject.Find(target)?.GetComponent<NetworkBehaviour>()?.OnDeserialize(data, initial);
        }
    }

    void ServerUpdate()
    {
        var scene = FindObjectsOfType(typeof(NetworkBehaviour)).Cast<NetworkBehaviour>().Where(b => b.netId == 0).ToArray();
        while (listener.Pending())
        {
            var tcp = listener.AcceptTcpClient();
            var id = new NetworkWriter();
            id.WritePackedUInt32(nextNetId);
            connections.Add((tcp, Spawn(nextNetId++, false)));
            Send(tcp, "", true, id);
            foreach (var b in scene) Send(tcp, b.name, true, Serialize(b, true));
        }
        foreach (var b in scene.Where(b => b.syncVarDirtyBits != 0))
        {
            var w = Serialize(b, false);
            foreach (var c in connections.ToArray())
                try { Send(c.tcp, b.name, false, w); }
                catch (IOException) { connections.Remove(c); c.tcp.Close(); Destroy(c.player); }
            b.syncVarDirtyBits = 0;
        }
    }
}
