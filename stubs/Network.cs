// Stand-in for Unity's legacy networking (UnityEngine): one process and no sockets. The other phone is played
// here: the host calls Opponent and OpponentLeaves, and its moves arrive as Misca RPCs on its car.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RPCMode { Others }

	public enum MasterServerEvent { RegistrationSucceeded, HostListReceived }

	public class NetworkPlayer { }

	public class HostData
	{
		public string gameName;
	}

	public class NetworkView : Behaviour
	{
		internal NetworkPlayer owner = Network.me;
		public bool isMine => owner == Network.me;

		// RPCs to Others go to the other phone, which needs none of ours to play
		public void RPC(string name, RPCMode mode, params object[] args) { }
	}

	public static class Network
	{
		public static bool isServer, isClient;
		internal static readonly NetworkPlayer me = new NetworkPlayer(), other = new NetworkPlayer();
		static string opponent;
		static Transform prefab, car;
		static float x, z;

		public static void InitializeServer(int connections, int listenPort, bool useNat)
		{
			isServer = true;
			Host.Later("OnServerInitialized");
		}

		public static bool HavePublicAddress() => false;

		public static void Connect(HostData host)
		{
			isClient = true;
			Host.Later("OnConnectedToServer");
			Join(3.55f);
		}

		public static void Disconnect()
		{
			isServer = isClient = false;
			opponent = null;
			MasterServer.hosts.Clear();
		}

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) => Object.Instantiate(prefab, position, rotation);

		public static void DestroyPlayerObjects(NetworkPlayer player)
		{
			foreach (NetworkView v in Host.objects.Select(g => g.GetComponent<NetworkView>()).Where(v => v != null && v.owner == player).ToArray())
				Object.Destroy(v.gameObject);
		}

		public static void RemoveRPCs(NetworkPlayer player) { }

		// a second phone named name, driving a copy of car: it joins this phone's game, or hosts one to be found
		public static void Opponent(string name, Transform car)
		{
			opponent = name;
			prefab = car;
			if (isServer)
			{
				Host.Later("OnPlayerConnected");
				Join(-3.55f);
			}
			else
				MasterServer.hosts.Add(new HostData { gameName = name });
		}

		public static void OpponentLeaves()
		{
			if (isServer && opponent != null)
				Host.Later("OnPlayerDisconnected", other);
			opponent = null;
		}

		static void Join(float lane)
		{
			x = lane;
			z = 0;
			car = (Transform)Object.Instantiate(prefab, new Vector3(x, 0, 0), Quaternion.Euler(0, 180, 0));
			car.GetComponent<NetworkView>().owner = other;
			Host.Later("EnemyName", opponent);
		}

		// the other phone drives ahead at 10 m/s
		internal static void Drive()
		{
			if (opponent == null || car == null)
				return;
			z += 10 * Time.deltaTime;
			Host.Send(car.gameObject, "Misca", x, z);
		}
	}

	public static class MasterServer
	{
		internal static List<HostData> hosts = new List<HostData>();
		public static void RequestHostList(string gameTypeName) => Host.Later("OnMasterServerEvent", MasterServerEvent.HostListReceived);
		public static HostData[] PollHostList() => hosts.ToArray();
		// the other phone finds this game as Network.isServer
		public static void RegisterHost(string gameTypeName, string gameName) { }
	}
}
