// The start, in the engine's place: builds the scene for Application.LoadLevel and runs a frame
// every 50 ms, taking at most one input line a frame.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The words Load was last given; Build reads them on every LoadLevel, so a scene rebuilt later
    /// keeps the same mode and ip.
    /// </summary>
    static string[] args = new string[0];

    public static void Main(string[] arguments)
    {
        Load(arguments);
        // Reading on a pool thread keeps frames running while nothing is typed; a new read starts
        // only after the last one has finished, so lines arrive in order, one a frame.
        var next = Task.Run(Console.ReadLine);
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (true)
        {
            Thread.Sleep(50);
            string line = "";
            if (next.IsCompleted)
            {
                // A null line means input has ended, and that ends the program.
                if ((line = next.Result) == null) return;
                next = Task.Run(Console.ReadLine);
            }
            // The time since the previous frame, sleep and frame work together, becomes this
            // frame's length.
            float seconds = (float)clock.Elapsed.TotalSeconds;
            clock.Restart();
            Frame(line, seconds);
        }
    }

    // Mode and ip as on the command line; builds the scene anew.
    public static void Load(params string[] arguments)
    {
        args = arguments;
        Application.isMobilePlatform = args.FirstOrDefault() == "Mobile";
        Application.sceneBuilder = Build;
        Application.LoadLevel(0);
    }

    // Applies one line of input words, runs one frame, then reports if asked.
    public static void Frame(string line, float seconds)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Words apply in order before the step, so they act on this frame; a "?" anywhere in the
        // line asks for the report after it.
        foreach (var word in words.Where(w => w != "?"))
        {
            // A bad word, such as an unknown key or object name or too few coordinates, throws and
            // is reported on its own; the rest of the line still applies.
            try { Apply(word); }
            catch (Exception) { Console.WriteLine("Unknown word: " + word); }
        }
        Engine.Step(seconds);
        if (!words.Contains("?")) return;
        // OnGUI goes to active objects only, over a copy of the list so that handlers may change
        // it; the listing that follows includes inactive objects too.
        foreach (var g in GameObject.all.ToArray()) if (g.activeSelf) g.SendMessage("OnGUI");
        foreach (var g in GameObject.all) Console.WriteLine(g);
    }

    static void Apply(string word)
    {
        int at = word.IndexOfAny(new[] { '@', '^' }), dot = word.IndexOf('.');
        if (at > 0)
        {
            // Invariant culture keeps "2.5" a decimal whatever the machine's locale.
            var v = word.Substring(at + 1).Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            var transform = GameObject.Find(word.Substring(0, at)).transform;
            if (word[at] == '@') transform.position = new(v[0], v[1], v[2]);
            else transform.localEulerAngles = new(v[0], v[1], v[2]);
        }
        else if (dot > 0) GameObject.Find(word.Substring(0, dot)).SendMessage(word.Substring(dot + 1));
        else if (word == "Mouse2") Input.mouseButtons.Add(2);
        else Input.keys.Add(Enum.Parse<KeyCode>(word));
    }

    static GameObject Make(string name, bool active = true)
    {
        var g = new GameObject(name);
        g.SetActive(active);
        return g;
    }

    static T Add<T>(string name) where T : Component => Make(name).AddComponent<T>();

    /// <summary>
    /// AddComponent runs Awake before the fields below are set, so components see these links only
    /// from Start, which runs on the first frame.
    /// </summary>
    static void Build()
    {
        var player = Make("Player", false);
        player.AddComponent<ClientController>();
        var vars = Add<GameVars>("GameVars");
        var net = Add<NetworkManager>("Network");
        net.playerPrefab = player;
        var nm = net.gameObject.AddComponent<NetManager>();
        // A first word that names no ConnectionType, such as Mobile, leaves the mode NetManager
        // starts with.
        if (Enum.TryParse(args.FirstOrDefault(), out NetManager.ConnectionType mode)) nm.mode = mode;
        if (args.Length > 1) nm.ip = args[1];
        nm.vars = vars;

        var m = Add<main>("Main");
        (m.an1, m.an2, m.an3, m.an4) = (Add<Animator>("Anim1"), Add<Animator>("Anim2"), Add<Animator>("Anim3"), Add<Animator>("Anim4"));
        m.manPlane = Add<MediaPlayerCtrl>("ManPlane").gameObject;
        m.delay = 10;
        m.au = Add<AudioSource>("Music");
        m.au.enabled = false;
        m.parts = Make("Parts", false);
        m.counter = Add<Text>("Counter").gameObject;
        m.auTick = Add<AudioSource>("Tick");
        var music = Add<mainAudio>("Ambient");
        music.au = music.gameObject.AddComponent<AudioSource>();
        music.delay = 10;

        var cam1 = Add<Camera>("Camera");
        var cam = cam1.gameObject;
        cam.AddComponent<VRCamera>();
        cam.AddComponent<cu>().distances = new float[32];
        (nm.mainObject, nm.cam) = (m.gameObject, cam);
        var cam2 = Make("PhoneCamera", false).AddComponent<Camera>();
        var menu = Add<MenuScr>("Menu");
        (menu.cam1, menu.cam2, menu.buttonPhone, menu.buttonGlasses) = (cam, cam2.gameObject, Make("ButtonPhone"), Make("ButtonGlasses", false));

        var city = Add<CullingTrigger>("CityTrigger");
        (city.cam1, city.cam2, city.hideGorod, city.unHideGorod, city.big_gorod) = (cam1, cam2, ~(1 << 10), -1, Make("BigCity"));
        var particles = Add<destroyParticles>("ParticlesTrigger");
        (particles.gorod1, particles.gorod2, particles.particles) = (Make("City1"), Make("City2"), Make("Particles"));

        Add<TextMesh>("Speedometer").gameObject.AddComponent<SpeedText>().arrow = Make("Arrow");
        Add<rotateToCamera>("Billboard").cam = cam;
        var spinner = Add<speenSound>("Spinner");
        spinner.auS = spinner.gameObject.AddComponent<AudioSource>();
        Add<sphere>("Sphere").myCamera = cam;
    }
}
