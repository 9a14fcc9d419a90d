// Stand-in for Photon PUN, the networking library: one process plays every client. Each client is an
// Engine.client number; a networked object's copy on another client is an object of that client with a
// PhotonView of the same viewID. RPC calls the [PunRPC] methods of the target copies, and
// PhotonNetwork.Serialize hands what each owner's copy writes in OnPhotonSerializeView to the other copies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient }

public enum ClientState { Disconnected, Joined }

[AttributeUsage(AttributeTargets.Method)]
public sealed class PunRPC : Attribute { }

public sealed class PhotonPlayer
{
	public readonly int ID;

	internal PhotonPlayer(int id) { ID = id; }

	/// <summary>The player of a client; client n is player n + 1.</summary>
	internal static PhotonPlayer Of(int client) => new PhotonPlayer(client + 1);
	internal int client => ID - 1;

	public static bool operator ==(PhotonPlayer a, PhotonPlayer b) => a?.ID == b?.ID;
	public static bool operator !=(PhotonPlayer a, PhotonPlayer b) => !(a == b);
	public override bool Equals(object o) => o is PhotonPlayer p && p.ID == ID;
	public override int GetHashCode() => ID;
}

public sealed class Room
{
	public int playerCount = 1;
}

public sealed class PhotonMessageInfo { }

public sealed class PhotonStream
{
	readonly List<object> data;
	int read;

	internal PhotonStream(bool write, List<object> data) { isWriting = write; this.data = data; }

	public bool isWriting { get; }

	public void SendNext(object value) => data.Add(value);
	public object ReceiveNext() => data[read++];
}

public class PhotonView : MonoBehaviour
{
	static int lastID;
	internal int ownerId, creatorId;

	public int viewID;

	void Awake()
	{
		if (viewID == 0)
			viewID = ++lastID;
	}

	/// <summary>A scene object belongs to the master client; otherwise to its owner.</summary>
	public bool isMine => ownerId == 0 ? PhotonNetwork.masterClient.client == gameObject.client : ownerId - 1 == gameObject.client;
	public PhotonPlayer owner => ownerId == 0 ? null : new PhotonPlayer(ownerId);
	public bool isSceneView => creatorId == 0;

	internal IEnumerable<PhotonView> Copies() => PhotonNetwork.Views().Where(v => v.viewID == viewID);

	public void TransferOwnership(PhotonPlayer newOwner)
	{
		foreach (var v in Copies())
			v.ownerId = newOwner.ID;
	}

	public static PhotonView Find(int viewID)
	{
		return PhotonNetwork.Views().FirstOrDefault(v => v.viewID == viewID && v.gameObject.client == Engine.client);
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		foreach (var v in Copies().ToList())
			if (target == PhotonTargets.All || (target == PhotonTargets.Others && v.gameObject.client != Engine.client) || (target == PhotonTargets.MasterClient && v.gameObject.client == PhotonNetwork.masterClient.client))
				v.Call(methodName, parameters);
	}

	public void RPC(string methodName, PhotonPlayer target, params object[] parameters)
	{
		foreach (var v in Copies().Where(v => target != null && v.gameObject.client == target.client).ToList())
			v.Call(methodName, parameters);
	}

	void Call(string methodName, object[] parameters)
	{
		foreach (var c in gameObject.components.ToList())
		{
			MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == methodName && x.IsDefined(typeof(PunRPC)) && x.GetParameters().Length == parameters.Length);
			if (m != null)
				PhotonNetwork.OnClient(gameObject.client, () => m.Invoke(c, parameters));
		}
	}
}

public static class PhotonNetwork
{
	static int lastID = 1000;

	public static PhotonPlayer masterClient = PhotonPlayer.Of(0);
	public static bool connected = true;
	public static ClientState connectionStateDetailed = ClientState.Joined;
	public static Room room = new Room();

	public static PhotonPlayer player => PhotonPlayer.Of(Engine.client);

	/// <summary>The host makes the current client the master, or another client when set false.</summary>
	public static bool isMasterClient
	{
		get => masterClient == player;
		set
		{
			if (value)
				masterClient = player;
			else if (isMasterClient)
				masterClient = PhotonPlayer.Of(Engine.client + 1);
		}
	}

	/// <summary>Back to one connected, joined client that is the master.</summary>
	public static void Reset()
	{
		masterClient = PhotonPlayer.Of(0);
		connected = true;
		connectionStateDetailed = ClientState.Joined;
		room = new Room();
	}

	public static void Disconnect()
	{
		connected = false;
		connectionStateDetailed = ClientState.Disconnected;
	}

	internal static IEnumerable<PhotonView> Views()
	{
		return Engine.objects.Where(g => !g.destroyed).SelectMany(g => g.components.OfType<PhotonView>()).ToList();
	}

	internal static void OnClient(int client, Action action)
	{
		int was = Engine.client;
		Engine.client = client;
		try
		{
			action();
		}
		finally
		{
			Engine.client = was;
		}
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		return Spawn(prefabName, position, rotation, player.ID);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		return Spawn(prefabName, position, rotation, 0);
	}

	static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int owner)
	{
		var prefab = Resources.Load(prefabName);
		if (prefab == null)
			throw new ArgumentException("PhotonNetwork.Instantiate: no prefab under Resources/" + prefabName);
		var go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView v in go.GetComponentsInChildren(typeof(PhotonView)))
		{
			v.viewID = ++lastID;
			v.ownerId = v.creatorId = owner;
		}
		return go;
	}

	/// <summary>Removes the object and its copies on every client.</summary>
	public static void Destroy(GameObject targetGo)
	{
		var view = targetGo.GetComponent<PhotonView>();
		if (view != null)
			foreach (var v in view.Copies())
				UnityEngine.Object.Destroy(v.gameObject);
		UnityEngine.Object.Destroy(targetGo);
	}

	/// <summary>
	/// One network tick: every view that its client owns writes through its scripts' OnPhotonSerializeView,
	/// and each other copy of that view reads the same stream.
	/// </summary>
	public static void Serialize()
	{
		foreach (var writer in Views().Where(v => v.isMine).ToList())
		{
			var data = new List<object>();
			Observe(writer, new PhotonStream(true, data));
			foreach (var reader in writer.Copies().Where(v => v != writer && !v.isMine).ToList())
				Observe(reader, new PhotonStream(false, data));
		}
	}

	static void Observe(PhotonView view, PhotonStream stream)
	{
		foreach (var c in view.gameObject.components.ToList())
		{
			MethodInfo m = c.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				OnClient(view.gameObject.client, () => m.Invoke(c, new object[] { stream, new PhotonMessageInfo() }));
		}
	}
}
