/*
 * Drives the program's scene the way typed input would, through Program.Load and Program.Frame,
 * and checks objects, console output and loopback networking. Each test reloads the scene in one
 * mode, which clears every object, and then feeds frames of input words with chosen lengths in
 * seconds. Output captures what a frame writes to the console. Network tests open real loopback
 * sockets, and Dispose closes the client after each test.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneTests : IDisposable
{
    // The start's scene after its first frame, on port 0: servers take a free port, viewers are refused.
    static NetManager Load(string mode)
    {
        Program.Load(mode);
        // LoadLevel clears only the object list, so statics a previous test changed, such as the
        // host flag StartHost sets, must be reset here.
        NetworkServer.localClientActive = false;
        Time.timeScale = 1;
        Find("Network").GetComponent<NetworkManager>().networkPort = 0;
        Frame();
        return Find("Network").GetComponent<NetManager>();
    }

    /// <summary>
    /// Closes the static client socket so that the next test's server does not see a connection
    /// left over from this one.
    /// </summary>
    public void Dispose() => NetworkManager.singleton.StopClient();

    static GameObject Find(string name) => GameObject.Find(name);
    static void Frame(string line = "", float seconds = 0.1f) => Program.Frame(line, seconds);

    static string Output(Action action)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        action();
        Console.SetOut(console);
        return output.ToString();
    }

    [Fact]
    public void ServerSendsTheCountdownToAViewerAndListsItsPlayers()
    {
        Load("Server");
        NetworkManager.singleton.StartClient();
        // Three empty frames give the server time to accept the connection and send its first
        // messages before Space is pressed.
        Frame(); Frame(); Frame();
        Assert.Contains("DemoVar changed", Output(() => { Frame("Space"); Frame(); Frame(); }));
        Assert.True(Find("Main").GetComponent<main>().start);
        var gui = Output(() => Frame("?"));
        Assert.Contains("MaxConnections: True", gui);
        Assert.Contains("Clients count: 2", gui);
        Assert.Contains("My client: True", gui);
    }

    [Fact]
    public void ViewerRetriesEveryFiveSecondsUntilItsPlayerArrives()
    {
        var net = Load("Client");
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        NetworkManager.singleton.networkPort = ((IPEndPoint)silent.LocalEndpoint).Port;
        // Each five-second frame makes one connection attempt, which the silent listener accepts
        // but never answers.
        Frame("", 5f);
        var first = silent.AcceptTcpClient();
        Frame("", 5f);
        // The viewer never writes to this connection, so a read-ready poll means it closed the
        // first attempt before retrying.
        Assert.True(first.Client.Poll(1000000, SelectMode.SelectRead));
        silent.Stop();
        NetworkManager.singleton.StartServer();
        // Twelve one-second frames span more than one five-second period, yet the retry message
        // must appear once, because retrying stops when the player arrives.
        var log = Output(() => { for (int i = 0; i < 12; i++) Frame("", 1f); });
        Assert.Single(Regex.Matches(log, "Попытка переподключения"));
        Assert.Equal("Clients", net.myClient.transform.parent.name);
        Assert.Equal("Client " + net.myClient.netId, net.myClient.name);
    }

    [Fact]
    public void HostHasItsOwnPlayerAndRunsTheHookLocally()
    {
        var net = Load("Host");
        Frame();
        Assert.Equal("Clients", net.myClient.transform.parent.name);
        Assert.Contains("DemoVar changed", Output(() => Frame("Space")));
    }

    [Fact]
    public void MobileServerBecomesClient()
    {
        // Load sets isMobilePlatform from this first word, and the word parses to no
        // ConnectionType, so Build leaves the mode as NetManager sets it.
        var net = Load("Mobile");
        Assert.Equal(NetManager.ConnectionType.Client, net.mode);
    }

    [Fact]
    public void GameVarsCarriesDirtyFlagsAndInitialState()
    {
        Load("Server");
        var server = Find("GameVars").GetComponent<GameVars>();
        // A second GameVars is reached only through Carry, which moves the bytes by hand with no
        // socket involved.
        var viewer = new GameObject("Viewer").AddComponent<GameVars>();
        void Carry(GameVars to, bool initial)
        {
            var writer = new NetworkWriter();
            server.OnSerialize(writer, initial);
            to.OnDeserialize(new NetworkReader(writer.ToArray()), initial);
        }
        server.NetworkdemoVar2 = true;
        // With initial false only dirty fields travel, so demoVar keeps its default false while
        // demoVar2 arrives true.
        Carry(viewer, false);
        Assert.Equal((false, true), (viewer.demoVar, viewer.demoVar2));
        server.NetworkdemoVar = true;
        server.NetworkdemoVar2 = false;
        Carry(viewer, false);
        Assert.Equal((true, false), (viewer.demoVar, viewer.demoVar2));
        var late = new GameObject("Late").AddComponent<GameVars>();
        // An initial carry writes every field whatever the dirty bits, which is how a late joiner
        // gets the whole state.
        Carry(late, true);
        Assert.Equal((true, false), (late.demoVar, late.demoVar2));
    }

    [Fact]
    public void EachRToggleRecentersTheCameraOnceAndQClearsTheFlag()
    {
        var net = Load("Server");
        // The camera moves and Q clears the flag in the same frame; the next R recenters it and
        // sets the flag.
        Frame("Camera@1,2,3 Q");
        Frame();
        Assert.False(net.alreadyReseted);
        Assert.Equal(new Vector3(1, 2, 3), Find("Camera").transform.position);
        Frame("R");
        Assert.True(net.alreadyReseted);
        Assert.Equal(Vector3.zero, Find("Camera").transform.position);
        Frame("Camera@1,2,3");
        // The camera moved again after the flag was set, and this R still brings it back to zero.
        Frame("R");
        Assert.Equal(Vector3.zero, Find("Camera").transform.position);
    }

    [Fact]
    public void CountdownTicksPlaysVideoAndMusicBeforeZeroThenRunsTheAnimators()
    {
        Load("Server");
        var m = Find("Main").GetComponent<main>();
        // Build gave the countdown a delay of 10, so after one second of it the counter reads 9.
        Frame("Space", 1f);
        Assert.Equal("9", Find("Counter").GetComponent<Text>().text);
        for (int i = 0; i < 6; i++) Frame("", 1f);
        Assert.True(Find("ManPlane").GetComponent<MediaPlayerCtrl>().playing);
        Assert.False(m.au.enabled);
        Frame("", 1f);
        Assert.True(m.au.enabled);
        // Eight one-second frames in all, one tick each, give 8 plays; the music turned on only in
        // the eighth.
        Assert.Equal(8, m.auTick.plays);
        Frame("Mouse2");
        Frame("Mouse2");
        Frame();
        Assert.Equal(1f, m.an4.speed);
        Assert.True(m.parts.activeSelf);
        Assert.False(m.counter.activeSelf);
    }

    [Fact]
    public void MusicIsMutedUntilItsDelay()
    {
        Load("Server");
        var music = Find("Ambient").GetComponent<AudioSource>();
        // Nine seconds is still short of the delay of 10, while eleven seconds gives a volume of
        // 0.5.
        Frame("", 9f);
        Assert.Equal(0f, music.volume);
        Frame("", 2f);
        Assert.Equal(0.5f, music.volume);
    }

    [Fact]
    public void MenuSwapsCamerasAndButtonsAndRestartReloads()
    {
        Load("Server");
        // "Menu.ButtonPhone" calls ButtonPhone on the Menu object; Find skips inactive objects, so
        // a null here means deactivated.
        Frame("Menu.ButtonPhone");
        Assert.Null(Find("Camera"));
        Assert.NotNull(Find("PhoneCamera"));
        Assert.Null(Find("ButtonPhone"));
        Assert.NotNull(Find("ButtonGlasses"));
        Frame("Menu.ButtonGlasses");
        Assert.NotNull(Find("Camera"));
        Assert.Null(Find("ButtonGlasses"));
        Frame("Space Menu.ButtonPhone");
        // Restart reloads the level, so main.start returns to false and the glasses camera is
        // active again.
        Frame("Menu.Restart");
        Assert.False(Find("Main").GetComponent<main>().start);
        Assert.NotNull(Find("Camera"));
    }

    [Fact]
    public void CityLayersStayHiddenUntilTheTriggerIsEntered()
    {
        Load("Server");
        var trigger = Find("CityTrigger").GetComponent<CullingTrigger>();
        Assert.Equal((~(1 << 10), ~(1 << 10)), (trigger.cam1.cullingMask, trigger.cam2.cullingMask));
        Frame("CityTrigger.OnTriggerEnter");
        Assert.Equal((-1, -1), (trigger.cam1.cullingMask, trigger.cam2.cullingMask));
    }

    [Fact]
    public void TriggerDestroysParticlesAndShowsBothCities()
    {
        Load("Server");
        Assert.Null(Find("City1"));
        Assert.NotNull(Find("Particles"));
        Frame("ParticlesTrigger.OnTriggerEnter");
        Assert.NotNull(Find("City2"));
        Assert.Null(Find("Particles"));
    }

    [Fact]
    public void CameraCullsLayerTenBeyondFifteenUnits()
    {
        Load("Server");
        Assert.Equal(15f, Find("Camera").GetComponent<Camera>().layerCullDistances[10]);
    }

    [Fact]
    public void SpeedometerMapsTheArrowAngleIncludingTheWrappedStop()
    {
        Load("Server");
        // The z angle 91 reads as 150.0; 332, past the wrap, reads as the stop at 0.0.
        Frame("Arrow^0,0,91");
        Assert.Equal("150.0\nMбит/c", Find("Speedometer").GetComponent<TextMesh>().text);
        Frame("Arrow^0,0,332");
        Assert.Equal("0.0\nMбит/c", Find("Speedometer").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void BillboardFacesTheCamera()
    {
        Load("Server");
        Frame("Camera@10,0,0");
        // From the origin, a camera 10 units along x lies at yaw atan2(10, 0), which is 90
        // degrees.
        Assert.Equal(90f, Find("Billboard").transform.localEulerAngles.y, 3);
    }

    [Fact]
    public void SpinVolumeIsTheDistancePerStepOverFive()
    {
        Load("Server");
        // One step of 2.5 units from the origin, over five, gives 0.5.
        Frame("Spinner@2.5,0,0");
        Assert.Equal(0.5f, Find("Spinner").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void SphereFollowsTheCameraPosition()
    {
        Load("Server");
        Frame("Camera@1,2,3");
        Assert.Equal(new Vector3(1, 2, 3), Find("Sphere").transform.position);
    }
}
