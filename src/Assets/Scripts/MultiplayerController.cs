/*
 * Runs a two-player race over Unity's legacy networking and master server. Play asks for hosts of
 * typeName. OnMasterServerEvent then connects to the first host or starts a two-connection server
 * and registers it. The host spawns at x 3.55 and the client at -3.55. Both send their names
 * through the EnemyName RPC, and the host's car is freed when the client joins. MultiplayerEnd
 * shows the result once. ReloadPlay sets a flag so Controller.Start restarts matchmaking after the
 * scene reloads.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerController : MonoBehaviour
{
    private const string typeName = "CrossyCarGame153";
    private HostData[] hostList;

    public Controller controller;

    public GameObject waitingPanel;

    public GameObject panel;
    public GameObject mainPanel;
    public Text message;
    public Text you;
    public Text enemy;
    public Text against;

    public Settings settings;

    bool alreadyEnded;

    string enemyName;

    Transform player;

    public void Play()
    {
        waitingPanel.SetActive(true);
        MasterServer.RequestHostList(typeName);
    }

    public void ReloadPlay()
    {
        Controller.multiplayerReload = true;
        UnityEngine.Application.LoadLevel("Game");
    }


    void OnPlayerDisconnected(NetworkPlayer player)
    {
        print("Player is leaving. Destroying their objects");
        Network.DestroyPlayerObjects(player);
        Network.RemoveRPCs(player);
    }

    public void LeaveMulti()
    {
        Network.Disconnect();
        UnityEngine.Application.LoadLevel("Game");
        Player.multiplayer = false;
    }

    void OnServerInitialized()
    {
        SpawnPlayer(3.55f);

        // No client is connected yet at this point, so OnPlayerConnected sends the name again.
        GetComponent<NetworkView>().RPC("EnemyName", RPCMode.Others, Data.s.name);
    }

    public void SpawnPlayer(float x)
    {
        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            Destroy(GameObject.FindGameObjectWithTag("Player"));
        }

        // Network.Instantiate creates the car on every peer. The x argument picks this player's
        // lane.
        player = Network.Instantiate(controller.cars[Data.s.selected], new Vector3(x, 0, 0), Quaternion.Euler(0, 180, 0), 0) as Transform;

        if (Data.s.sound)
        {
            player.GetComponent<AudioSource>().enabled = true;
        }

        CameraFollow.player = player;

        Transform c = Instantiate(controller.sscamera, new Vector3(-7.35f, 15.54f, 18.37f), Quaternion.Euler(27, 144, 0f)) as Transform;
        c.parent = player;
        controller.sscam = c.GetComponent<Camera>();
        c.gameObject.SetActive(false);

        Player.multiplayer = true;
    }

    void OnMasterServerEvent(MasterServerEvent msEvent)
    {
        // Events are ignored once this peer hosts or is connected, so a later master server event
        // does not start a second server or connection.
        if (Network.isServer || Network.isClient)
            return;

        if (msEvent == MasterServerEvent.HostListReceived)
        {
            hostList = MasterServer.PollHostList();
        }

        if (hostList.Length == 0)
        {
            Debug.Log("Nu am gasit server,Facem server");

            // Allows 2 connections on port 25000 and uses NAT when there is no public address.
            Network.InitializeServer(2, 25000, !Network.HavePublicAddress());
            MasterServer.RegisterHost(typeName, "GameName");
        }
        else
        {
            Debug.Log("Am gasit servere, ne conectam la primul");
            Network.Connect(hostList[0]);
        }
    }

    void OnConnectedToServer()
    {

        SpawnPlayer(-3.55f);
        // The client can move at once because the host is already waiting. Its lane matches the
        // spawn x.
        player.GetComponent<Player>().canMove = true;
        player.GetComponent<Player>().lane = -3.55f;

        waitingPanel.SetActive(false);

        GetComponent<NetworkView>().RPC("EnemyName", RPCMode.Others, Data.s.name);

    }

    void OnPlayerConnected()
    {
        waitingPanel.SetActive(false);
        // The host's car stays still until a client arrives.
        player.GetComponent<Player>().canMove = true;

        GetComponent<NetworkView>().RPC("EnemyName", RPCMode.Others, Data.s.name);
    }

    public void MultiplayerEnd(bool won)
    {
        if (alreadyEnded)
            return;
        alreadyEnded = true;

        // Setting looseCalled makes Controller.Lose return early after a match ends.
        GetComponent<Controller>().looseCalled = true;
        player.GetComponent<Player>().enabled = false;
        panel.SetActive(true);

        if (won)
        {
            message.text = "Winner!";
            message.color = new Color(0, 1, 0.1f, 1);
        }
        else
        {
            message.text = "Loser!";
            message.color = new Color(1, 0, 0, 1);
        }

        // Both distances are truncated to whole metres. The rival's distance is read from the
        // object tagged MultiplayerCar.
        you.text =  Data.s.name+" " + (int)player.transform.position.z + "m";
        enemy.text =  enemyName + " " + (int)GameObject.FindGameObjectWithTag("MultiplayerCar").transform.position.z + "m";
    }

    /// <summary>
    /// The remote peer calls this. It stores the name used in the result text.
    /// </summary>
    [RPC]
    public void EnemyName(string s)
    {
        enemyName = s;
        against.gameObject.SetActive(true);
        against.text = "Playing against " + enemyName;
    }

}
