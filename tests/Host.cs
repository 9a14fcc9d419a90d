using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh scene for each test: the engine, the network and the player list start empty.</summary>
public abstract class Host
{
	protected Host()
	{
		Engine.Reset(1);
		PhotonNetwork.Reset();
		Player_Info.users_info.Clear();
		Prefab.clipLength = 1;
	}

	/// <summary>Runs frames, each followed by a network tick, until the condition holds.</summary>
	protected static void RunUntil(Func<bool> condition, float seconds = 60)
	{
		for (float t = 0; t < seconds && !condition(); t += Engine.step)
			Step();
		Assert.True(condition(), "not reached within " + seconds + " s");
	}

	protected static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += Engine.step)
			Step();
	}

	protected static void Step()
	{
		Engine.Step();
		PhotonNetwork.Serialize();
	}

	/// <summary>The monster's copy in a second client's scene, with the master's viewID.</summary>
	protected static GameObject ClientCopy(GameObject master, Type type) => OnClient(() =>
	{
		Scene.Build();
		var copy = Scene.Monster(type, Vector3.zero);
		copy.GetComponent<PhotonView>().viewID = master.GetComponent<PhotonView>().viewID;
		return copy;
	});

	/// <summary>What f finds or makes in client 1's scene.</summary>
	protected static T OnClient<T>(Func<T> f)
	{
		Engine.client = 1;
		try
		{
			return f();
		}
		finally
		{
			Engine.client = 0;
		}
	}

	/// <summary>A recorder on the current client's camera shake object.</summary>
	protected static Heard CameraShake() => GameObject.FindWithTag("CameraShake").AddComponent<Heard>();

	/// <summary>The script's state by name, for tests shared by monsters with like states.</summary>
	protected static string State(Component script) => Scene.State(script).ToString();

	/// <summary>A public field of the script, for tests shared by monsters of different types.</summary>
	protected static object Field(Component script, string name) => script.GetType().GetField(name).GetValue(script);

	/// <summary>The clip the object's AudioSource holds.</summary>
	protected static string Sound(Component c) => c.GetComponent<AudioSource>().clip?.name;
	protected static string Sound(GameObject go) => go.GetComponent<AudioSource>().clip?.name;

	/// <summary>Whether the clip plays on each object (a monster and its copy).</summary>
	protected static bool Playing(string clip, params GameObject[] objects) => objects.All(o => o.GetComponent<Animation>().IsPlaying(clip));

	/// <summary>The copy stands within distance of the master and faces its way.</summary>
	protected static void Mirrors(GameObject copy, GameObject master, float distance = 0.5f)
	{
		Assert.True((copy.transform.position - master.transform.position).magnitude < distance);
		Assert.True((copy.transform.forward - master.transform.forward).magnitude < 0.1f);
	}

	/// <summary>The signed yaw, in degrees, from the object's facing to the point: negative on its left.</summary>
	protected static float Yaw(GameObject go, Vector3 point)
	{
		Vector3 relative = go.transform.InverseTransformPoint(point);
		return Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
	}

	/// <summary>Puts the object at the distance from the monster, on its left, 37 degrees off its facing.</summary>
	protected static void OnItsLeft(GameObject go, GameObject monster, float distance)
	{
		go.transform.position = monster.transform.position + monster.transform.TransformDirection(new Vector3(-0.6f, 0, 0.8f) * distance);
	}

	/// <summary>
	/// The chasing monster goes into the state when the player is put on its left within the distance,
	/// facing the player, and faces it again on that state's first frame with the player put on its left once more.
	/// </summary>
	protected static void FacesOnItsLeft(Component beast, GameObject player, float distance = 0.6f, string state = "Attack")
	{
		GameObject monster = beast.gameObject;
		RunUntil(() => State(beast) == "Chasing");
		OnItsLeft(player, monster, distance);
		Step();
		Assert.Equal(state, State(beast));
		Assert.InRange(Yaw(monster, player.transform.position), -1, 1);

		OnItsLeft(player, monster, distance);
		Step();
		Assert.InRange(Yaw(monster, player.transform.position), -1, 1);
	}

	/// <summary>The same for a new monster of the type, 12 units from the player; returns its script.</summary>
	protected static Component FacesOnItsLeft(Type type, float distance = 0.6f)
	{
		GameObject player = Scene.Build();
		Component beast = Scene.Monster(type, new Vector3(0, 0, 12)).GetComponent(type);
		FacesOnItsLeft(beast, player, distance);
		return beast;
	}

	/// <summary>A hit of damage, capped at 27, leaves the monster and its copy 73 and the copy bleeds; three of next follow.</summary>
	protected static void HitToDeath(GameObject monster, Component copied, float damage, float next)
	{
		monster.SendMessage("Damage", damage);
		Assert.Equal(73, Scene.Health(monster.GetComponent(copied.GetType())));
		Step();
		Assert.Equal(73, Scene.Health(copied));
		Assert.NotNull(OnClient(() => GameObject.Find("BloodEffect(Clone)")));
		for (int hit = 0; hit < 3; hit++)
			monster.SendMessage("Damage", next);
	}

	protected static void NoErrors() => Assert.DoesNotContain(Engine.logs, l => l.StartsWith("Error"));
}

/// <summary>Stands for the game's receivers of the scripts' messages: logs each one heard, as "name" or "name value".</summary>
public class Heard : MonoBehaviour
{
	public readonly List<string> log = new List<string>();
	readonly Dictionary<string, object> last = new Dictionary<string, object>();

	public int Count(string message) => log.Count(m => m == message || m.StartsWith(message + " "));

	/// <summary>The value the message last came with.</summary>
	public object Last(string message) => last.GetValueOrDefault(message);

	void Add(string message, object value = null)
	{
		log.Add(value == null ? message : message + " " + value);
		last[message] = value;
	}

	void Start_Shake() => Add(nameof(Start_Shake));
	void Set_Shake(bool on) => Add(nameof(Set_Shake), on);
	void Death_Boss() => Add(nameof(Death_Boss));
	void Death_Kingkong() => Add(nameof(Death_Kingkong));
	void Last_Damage() => Add(nameof(Last_Damage));
	void Set_GameOver(bool over) => Add(nameof(Set_GameOver), over);
	void Mission_Accomplished() => Add(nameof(Mission_Accomplished));
	void Move_Scene(string scene) => Add(nameof(Move_Scene), scene);
	void Hunt(int type) => Add(nameof(Hunt), type);
	void _TriggerExit() => Add(nameof(_TriggerExit));
	void Set_HP(float hp) => Add(nameof(Set_HP), hp);
	void Set_Hunter(GameObject hunter) => Add(nameof(Set_Hunter), hunter.name);
	void Set_Destroy() => Add(nameof(Set_Destroy));
}
