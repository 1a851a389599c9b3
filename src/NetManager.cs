/*
 * Starts the NetworkManager as server, client or host, and keeps a client restarting until its own
 * ClientController appears. Each frame, it turns the replicated GameVars flags into scene actions.
 * ClientController.Start reparents itself under the Clients object made in Awake and fills
 * myClient, which ends the retry loop.
 */
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(NetworkManager))]
public class NetManager : MonoBehaviour
{
    public enum ConnectionType
    {
        Server, Client, Host
    }

    [Header("Режим подключения")]
    public ConnectionType mode = ConnectionType.Server;

    public string ip = "127.0.0.1"; //IP-адрес (если клиент)
    private float reconnectTime = 5.0f; //Время до переподключения (если клиент)


    public GameVars vars;

    [Header("Список клиентов")]
    public ClientController[] clients;
    public ClientController myClient;

    [Header("Игровой объект")]
    public GameObject myCube;

	public GameObject mainObject;
	public GameObject cam;
	public bool alreadyReseted;
	bool demoVar2Here=false;

    void Awake()
    {
        // Created in Awake, so the Clients child already exists when each ClientController looks
        // it up by name.
        GameObject clientsParent = new GameObject("Clients");
        clientsParent.transform.parent = transform;
    }

    void Start()
    {

        //В режиме мобильного устройства подключение по умолчанию - клиент
        if (Application.isMobilePlatform && mode == ConnectionType.Server) mode = ConnectionType.Client;

        //Устанавливаем дефолтный NetworkManager для всех клиентов
        NetworkManager.singleton = GetComponent<NetworkManager>();

        //Запускаем клиента, сервера или окружение в зависимости от вариантов
        if (mode == ConnectionType.Server)
            NetworkManager.singleton.StartServer();
        else if (mode == ConnectionType.Client)
        {
            NetworkManager.singleton.networkAddress = ip;
            NetworkManager.singleton.StartClient();
        }
        else if (mode == ConnectionType.Host)
            NetworkManager.singleton.StartHost();
    }

    void Update()
    {
		if (Input.GetKeyDown (KeyCode.Q)) 
		{
			alreadyReseted=false;
		}
        //Если мы клиент и не получили свой экземпляр от сервера, пытаемся переподключиться к серверу каждые 5 секунд
        if (myClient == null && mode == ConnectionType.Client)
        {
            // The countdown is only refilled after a restart, not when myClient arrives, so if
            // myClient later becomes null the wait resumes from wherever it stopped.
            reconnectTime -= Time.deltaTime;
            if(reconnectTime <= 0)
            {
                reconnectTime = 5.0f;
                NetworkManager.singleton.StopClient();
                NetworkManager.singleton.StartClient();
                Debug.Log("Попытка переподключения");
            }
        }

        //Получаем список всех клиентов
        clients = (ClientController[])FindObjectsOfType(typeof(ClientController));

		// This code only ever sets main.start to true and never clears it.
		if (vars.demoVar==true) 
		{
			mainObject.GetComponent<main>().start=true;
		}

		// demoVar2Here flips after each reset, so it holds the opposite of the last value handled.
		// With both false, the first frame resets the camera, and each later change of demoVar2
		// triggers one more reset.
		if (vars.demoVar2==demoVar2Here) 
		{
				cam.GetComponent<VRCamera>().ResetPosition();
				alreadyReseted=true;
				demoVar2Here=!demoVar2Here;
		}
    }

    void OnGUI()
    {
        GUILayout.Label("Mode: " + mode.ToString());
        GUILayout.Label("MaxConnections: " + NetworkServer.active);
        GUILayout.Label("My client: " + (myClient != null).ToString());
        GUILayout.Label("Clients count: " + clients.Length.ToString());
    }
}
