using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The start: builds the level as the editor's scene would hold it and plays it on the engine
// stand-in's frames. Standard input gives the player's route, one "x z" point a line.
var route = Console.In.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries)
	.Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray())
	.Select(p => new Vector3(p[0], 0, p[1])).ToList();
// Play returns once time stops or 35 s have passed. The gizmos are then drawn once on the final
// scene, after all movement.
new Level().Play(route);
// As the editor's scene view would, once.
foreach (var o in Engine.objects.ToArray()) o.SendMessage("OnDrawGizmos", null, SendMessageOptions.DontRequireReceiver);
// GetInt gives 0 for a key never set, so a route that never completes the level prints 0 for both
// keys.
Console.WriteLine("LevelStars1 = " + PlayerPrefs.GetInt("LevelStars1"));
Console.WriteLine("Total_unlock_levels = " + PlayerPrefs.GetInt("Total_unlock_levels"));

/// <summary>One level in code: the GUI, candies, the key, the box, the player and three enemies.</summary>
public class Level {
	/// <summary>
	/// At 2 units a second and 0.02 s a frame, the player moves at most 0.04 units per frame.
	/// </summary>
	public const float FrameSeconds = 0.02f, PlayerSpeed = 2;
	public gamecontroll gui;
	public GameObject player, blood;
	public AI_Controller guard, patroller, follower;
	AudioSource deadSound;

	public Level () {
		Part<Camera>("Main Camera").transform.position = new Vector3(0, 10, -10);
		gui = Part<gamecontroll>("GUI");
		gui.total_time = 30;
		gui.total_coins = 4;
		gui.gui_time_bar = Part<GUITexture>("Time bar");
		gui.text_coins = Part<GUIText>("Coins");
		gui.text_percentage = Part<GUIText>("Time left");
		gui.gui_stars = Part<GUITexture>("Stars");
		// Index n holds the n-stars texture, from 0 to 3, and the stars result picks by that
		// index.
		gui.tex_Stars = Enumerable.Range(0, 4).Select(n => new Texture2D { name = n + " stars" }).ToArray();
		gui.gui_key = Part<GUITexture>("Key icon");
		gui.tex_key = new Texture2D { name = "key" };
		gui.as_Door_Open = Part<AudioSource>("Door sound");
		gui.tex_pickallcoins = Part<Animation>("Pick up all hint").gameObject;
		gui.Game_Play_window = new GameObject("Play window");
		// Both end windows start hidden, and the game shows one of them when it ends.
		gui.gameover_window = new GameObject("Game over window") { active = false };
		gui.Game_completed = new GameObject("Completed window") { active = false };
		// Four candies, matching total_coins above; the coin text and star share count against
		// that total.
		foreach (var (x, z) in new[] { (1.5f, 0f), (2.5f, 0f), (-2f, 2f), (2f, 2.5f) }) Pickup("Candy", x, z);
		Pickup("key", 3.2f, 0);
		var box = Pickup("Treasure_box", 4.5f, 0);
		// The tag stays Treasure_box for pick-up checks, while the console lines show this name.
		box.name = "Box";
		box.AddComponent<Animation>();
		player = new GameObject("Player") { tag = "Player" };
		player.AddComponent<Collider>();
		var pick = player.AddComponent<pick_coins>();
		pick.audio_candy = Part<AudioSource>("Candy sound");
		pick.audio_key = Part<AudioSource>("Key sound");
		// Pick-up sounds play only while this is 1.
		PlayerPrefs.SetInt("sound", 1);
		blood = new GameObject("Blood") { active = false };
		deadSound = Part<AudioSource>("Dead sound");
		guard = Enemy("Guard", new Vector3(0, 0, 5), false, null);
		patroller = Enemy("Patroller", new Vector3(-6, 0, -6), true, null);
		// The patroller must exist before this line, because the follower takes its object as the
		// ally.
		follower = Enemy("Follower", new Vector3(-8, 0, -6), true, patroller.gameObject);
	}

	/// <summary>
	/// Every call makes a new object under that name, so each part is its own object.
	/// </summary>
	static T Part<T> (string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

	static GameObject Pickup (string tag, float x, float z) {
		var pickup = new GameObject(tag) { tag = tag };
		pickup.transform.position = new Vector3(x, 0, z);
		pickup.AddComponent<Collider>().isTrigger = true;
		return pickup;
	}

	AI_Controller Enemy (string name, Vector3 at, bool patrol, GameObject ally) {
		var enemy = new GameObject(name);
		enemy.transform.position = at;
		var tuner = enemy.AddComponent<AI_Tuner>();
		tuner.attackObjectsWithTag = "Player";
		tuner.enablePatrol = patrol;
		tuner.allyToFollow = ally;
		tuner.movementSpeed = 1;
		tuner.patrolDistance = 2;
		var ai = enemy.AddComponent<AI_Controller>();
		var view = enemy.AddComponent<Collider>();
		view.isTrigger = true;
		// The enemy's view is this 3 by 2 by 3 trigger box around it.
		view.size = new Vector3(3, 2, 3);
		ai.viewTrigger = enemy.AddComponent<AI_Sensor>();
		var finder = enemy.AddComponent<PathFinding>();
		ai.pathFollower = enemy.AddComponent<PathFollowing>();
		ai.pathFollower.pathFindingScript = finder;
		// Both start disabled, and the controller turns them on when it needs a path.
		finder.enabled = ai.pathFollower.enabled = false;
		ai.animatedObject = new GameObject(name + " model");
		ai.animatedObject.AddComponent<Animation>();
		ai.as_player_dead = deadSound;
		ai.Gameover_window = gui.gameover_window;
		ai.play_window = gui.Game_Play_window;
		ai.blood = blood;
		// The idle-time actions share one priority; Idle, Attack and Heal take their durations from the tuner.
		ai.actions = Enum.GetValues<AI_ActionTypes>().Select(type => new AI_Action {
			Caption = type.ToString(), actionType = type, animationClip = new AnimationClip { name = type.ToString() },
			actionPriority = type switch { AI_ActionTypes.Heal => 2, AI_ActionTypes.RunAway => 3, AI_ActionTypes.Attack => 4, AI_ActionTypes.Die => 5, _ => 1 },
			actionDuration = type == AI_ActionTypes.RunAway ? 1 : 0,
		}).ToArray();
		var label = Part<AI_StateVisualizing>(name + " label");
		label.transform.position = at + Vector3.up * 2;
		label.AIController = ai;
		label.text = label.gameObject.AddComponent<TextMesh>();
		return ai;
	}

	/// <summary>
	/// Walks the player to each point in turn at PlayerSpeed, one frame after another, until time
	/// stops or runs well past total_time.
	/// </summary>
	public void Play (List<Vector3> route) {
		// With total_time 30 this gives at most 35 s, or 1750 frames. Game over and completion set
		// timeScale to 0, which ends the loop early.
		for (float t = 0; t < gui.total_time + 5 && Time.timeScale > 0; t += FrameSeconds) {
			if (route.Count > 0) {
				player.transform.position = Vector3.MoveTowards(player.transform.position, route[0], PlayerSpeed * FrameSeconds);
				// An exact comparison is enough here, because MoveTowards returns the target
				// itself once it is within one step.
				if (Vector3.Distance(player.transform.position, route[0]) == 0) route.RemoveAt(0);
			}
			Engine.Frame(FrameSeconds);
		}
	}
}
