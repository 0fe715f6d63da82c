using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EnemyTests : LevelTest {
	/// <summary>Runs the frames and returns the enemy's actions in the order they came.</summary>
	static List<AI_ActionTypes> Watch (AI_Controller ai, float seconds) {
		// The first entry is the action held before any frame runs.
		var seen = new List<AI_ActionTypes> { ai.currentAction.actionType };
		for (float t = 0; t < seconds; t += Level.FrameSeconds) {
			Engine.Frame(Level.FrameSeconds);
			// The enemy turns false once it is removed after dying, and from then on its action
			// isn't read.
			if (ai && ai.currentAction.actionType != seen.Last()) seen.Add(ai.currentAction.actionType);
		}
		return seen;
	}

	/// <summary>
	/// This reads the private field by name, so renaming currentLife breaks the test.
	/// </summary>
	static float Life (AI_Controller ai) => (float)typeof(AI_Controller).GetField("currentLife", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ai);

	[Fact]
	public void AtRestTheySeekPatrolAndFollow () {
		var start = level.follower.transform.position;
		var far = Vector3.Distance(start, level.patroller.transform.position);
		Assert.Equal(AI_ActionTypes.Idle, level.guard.currentAction.actionType);
		var patrol = Watch(level.patroller, 6);
		Assert.Equal(AI_ActionTypes.Seek, level.guard.currentAction.actionType);
		// Only the first cycle is checked, since the later ones repeat it.
		Assert.Equal(new[] { AI_ActionTypes.Idle, AI_ActionTypes.Patrol, AI_ActionTypes.Idle }, patrol.Take(3));
		Assert.Equal(AI_ActionTypes.Move, level.follower.currentAction.actionType);
		Assert.True(Vector3.Distance(level.follower.transform.position, level.patroller.transform.position) < far - 1);
	}

	[Fact]
	public void TheGuardKillsAPlayerInReach () {
		// The guard stands at z 5, so z 4.3 is inside its 3-deep view box and within reach.
		PlayerAt(0, 4.3f, 2);
		Assert.Equal(AI_ActionTypes.Attack, level.guard.currentAction.actionType);
		Assert.True(Shown("Guard model: animation Attack played"));
		var shown = screen.ToString();
		Assert.True(shown.IndexOf("Blood shown") < shown.IndexOf("Game over window shown"));
		Assert.False(gui.Game_Play_window.active);
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void APlayerSeenFartherAwayIsChasedAndKilled () {
		Run(1.5f);
		PlayerAt(0, 3.6f, 0.3f);
		Assert.True(Shown("move is"));
		Assert.Equal(AI_ActionTypes.Move, level.guard.currentAction.actionType);
		Run(2);
		Assert.True(Shown("Game over window shown"));
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void HurtItRunsAwayHealsToFullThenIdles () {
		level.guard.ApplyDamage(80);
		// The player crosses the view for one frame and then moves far out of it.
		PlayerAt(0.4f, 5, Level.FrameSeconds);
		PlayerAt(4, -3, 0);
		var seen = Watch(level.guard, 20);
		Assert.Equal(new[] { AI_ActionTypes.RunAway, AI_ActionTypes.Heal, AI_ActionTypes.Idle }, seen.Take(3));
		Assert.Equal(100, Life(level.guard));
		Assert.NotEqual(new Vector3(0, 0, 5), level.guard.transform.position);
	}

	[Fact]
	public void AtZeroLifeItDiesAndIsRemovedAfterTheDelay () {
		level.guard.ApplyDamage(100);
		Run(0.5f);
		Assert.Equal(AI_ActionTypes.Die, level.guard.currentAction.actionType);
		Assert.Equal("", level.guard.tag);
		Assert.True(level.guard);
		// Removal falls between 0.5 s and 1.1 s after death.
		Run(0.6f);
		Assert.False(level.guard);
	}

	[Fact]
	public void OnlyAHigherPriorityReplacesARunningAction () {
		// Seek and Idle share priority 1, so Seek is refused. RunAway, at 3, replaces Idle.
		level.guard.ManageAction(level.guard.GetActionByID(AI_ActionTypes.Seek));
		Assert.Equal(AI_ActionTypes.Idle, level.guard.currentAction.actionType);
		level.guard.ManageAction(level.guard.GetActionByID(AI_ActionTypes.RunAway));
		Assert.Equal(AI_ActionTypes.RunAway, level.guard.currentAction.actionType);
	}

	[Fact]
	public void AttackDamagesAtMostOncePerDuration () {
		// The Player tag makes the guard treat the patroller as its target.
		level.patroller.tag = "Player";
		level.patroller.transform.position = new Vector3(0.5f, 0, 5);
		Run(Level.FrameSeconds);
		Assert.Equal(AI_ActionTypes.Attack, level.guard.currentAction.actionType);
		// 50 frames of 0.02 s make one second. Asking for Attack every frame still leaves 97 of
		// 100 life.
		for (int frame = 0; frame < 50; frame++) {
			Engine.Frame(Level.FrameSeconds);
			level.guard.ManageAction(level.guard.currentAction);
		}
		Assert.Equal(97, Life(level.patroller));
	}

	[Fact]
	public void TheTunerSetsTheActionsOnStartAndLiveOnlyWhenAsked () {
		var tuner = (AI_Tuner)level.guard.gameObject.GetComponent(typeof(AI_Tuner));
		// These come from the tuner: movementSpeed 1 for Move and patrolDistance 2 for Patrol.
		Assert.Equal(1, level.guard.GetActionByID(AI_ActionTypes.Move).customValue);
		Assert.Equal("Player", level.guard.enemyTag);
		Assert.Same(level.patroller.gameObject, level.follower.followAlly);
		tuner.patrolDistance = 7;
		Run(0.1f);
		// While updateOnStartOnly holds, a later change to the tuner has no effect.
		Assert.Equal(2, level.guard.GetActionByID(AI_ActionTypes.Patrol).customValue);
		tuner.updateOnStartOnly = false;
		tuner.life = 10;
		Run(0.1f);
		Assert.Equal(7, level.guard.GetActionByID(AI_ActionTypes.Patrol).customValue);
		// Even with live updates, the tuner's life value doesn't reach the controller.
		Assert.Equal(100, level.guard.life);
	}

	[Fact]
	public void ATunerWithoutAControllerSaysSo () {
		new GameObject("Rock").AddComponent<AI_Tuner>();
		Run(0.1f);
		Assert.True(Shown("Can't find AIController for Rock"));
	}

	[Fact]
	public void TheLabelFacesTheCameraAndShowsTheAction () {
		var label = GameObject.Find("Guard label");
		Assert.Equal("Idle", ((TextMesh)label.GetComponent(typeof(TextMesh))).text);
		var camera = label.transform.InverseTransformPoint(Camera.mainCamera.transform.position);
		// The camera lies on the label's forward axis, with x 0 to 3 places.
		Assert.Equal(0, camera.x, 3);
		Assert.True(camera.z > 0);
		Run(1.5f);
		Assert.True(Shown("Guard label: text Seek"));
	}

	[Fact]
	public void TheSensorKeepsATaggedColliderInsideUntilItLeaves () {
		var sensor = level.guard.viewTrigger;
		var rock = new GameObject("Rock");
		rock.transform.position = new Vector3(1, 0, 5);
		rock.AddComponent<Collider>();
		Run(0.1f);
		// The untagged rock doesn't count, and the sensor reports the text "null".
		Assert.Equal("null", sensor.GetTriggeredObjectTag());
		sensor.OnDrawGizmos();
		PlayerAt(0, 3.6f);
		Assert.Same(level.player, sensor.triggeredObject);
		sensor.OnDrawGizmos();
		PlayerAt(0, 0);
		Assert.Null(sensor.triggeredObject);
		var shown = screen.ToString();
		// The green box, drawn with nothing inside, must appear before the red one drawn with the
		// player inside.
		Assert.InRange(shown.IndexOf("(0, 0, 5), size (3, 2, 3), RGBA(0, 1, 0, 0.5)"), 0, shown.IndexOf("(0, 0, 4.88), size (3, 2, 3), RGBA(1, 0, 0, 0.5)"));
	}

	[Fact]
	public void MaxLookingDistanceIsHalfTheSizeBeyondTheCentre () {
		var tall = new GameObject("Tall").AddComponent<Collider>();
		tall.size = new Vector3(1, 4, 2);
		tall.transform.position = new Vector3(0, 0, 8);
		var wide = new GameObject("Wide").AddComponent<Collider>();
		wide.size = new Vector3(4, 1, 2);
		wide.transform.position = new Vector3(0, 0, 8);
		// The guard is 3 from the centre at z 8, plus half the y size: 3 + 2 = 5 and 3 + 0.5 =
		// 3.5.
		Assert.Equal(5, level.guard.GetMaxLookingDistance(tall));
		Assert.Equal(3.5f, level.guard.GetMaxLookingDistance(wide));
	}
}
