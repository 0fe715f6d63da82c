/*
 * Drives an AI agent as a per-frame state machine over its actions array. Update chooses an action
 * type from the sensor's object, the distance to it and the remaining life. ManageAction then
 * either keeps the current action or switches to a new one, and SendMessage calls the method named
 * after the action type. Those handlers may call ManageAction again to chain into other actions.
 * Reaching attack range plays a kill sequence that ends in the game-over window with time frozen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AI_Controller : MonoBehaviour {
	public AI_Sensor viewTrigger;
	public PathFollowing pathFollower;
	public GameObject animatedObject;
	public string enemyTag;
	public GameObject followAlly;
	public bool enableRangedAttack = true;
	public bool enablePatrol = true;
	public float life = 100;
	/// <summary>
	/// Searched by GetActionByID; Start, Update and AI_Tuner use the results without null checks,
	/// so each requested type needs an entry.
	/// </summary>
	public AI_Action[] actions;
	public AudioSource as_player_dead;
	public AI_Action currentAction;
	float meleeAttackDistance = 2;
	float rangedAttackDistance = 20;
	float lifeCriticalPercent = 0.3f;
	float currentLife;
	/// <summary>
	/// Seconds left in the current action; ManageAction counts it down, and Attack and Heal reuse
	/// it as a cooldown.
	/// </summary>
	float timer;
	GameObject enemy;
	/// <summary>
	/// Serves as a sentinel and as a movable target: enemy == runAwayObject means no target, and
	/// Patrol and RunAway move it to set destinations.
	/// </summary>
	GameObject runAwayObject;
	bool is_gameover;
	bool is_kill_player;
	public GameObject Gameover_window;
	public GameObject play_window;
	public GameObject blood;

	public virtual void Start () {
		Time.timeScale = 1;
		// These replace the field defaults, so an attack starts within 0.8 units when ranged
		// attack is on, and within 0.6 otherwise.
		rangedAttackDistance = 0.8f;
		meleeAttackDistance = 0.6f;
		currentLife = life;
		runAwayObject = new GameObject();
		runAwayObject.name = gameObject.name + "_Runaway_Target";
		runAwayObject.transform.position = transform.position;
		enemy = runAwayObject;
		ManageAction(GetActionByID(AI_ActionTypes.Idle));
	}
	
	public virtual void EnablePathFollowing (bool isEnabled, GameObject pathTarget) {
		if (pathTarget) {
			pathFollower.pathFindingScript.target = pathTarget.transform;
		}
		pathFollower.enabled = isEnabled;
		pathFollower.pathFindingScript.enabled = isEnabled;
	}
	
	/// <summary>
	/// size takes z only when z exceeds x (otherwise it stays 0), then y if that is larger; the
	/// result is size / 2 plus the distance to the bounds center, e.g. z 4, x 2, y 3 at distance 5
	/// gives 4 - (2 - 5) = 7.
	/// </summary>
	public virtual float GetMaxLookingDistance (Collider collider) {
		float size = 0;
	if (collider.bounds.size.x < collider.bounds.size.z) {
		size = collider.bounds.size.z;
	}
	if (size < collider.bounds.size.y) {
		size = collider.bounds.size.y;
	}
	size -= size / 2 - Vector3.Distance(transform.position,collider.bounds.center);
	return size;
	}
	
	public virtual AI_Action GetActionByID (AI_ActionTypes actionID) {
	for (int i = 0; i < actions.Length; i += 1) {
		if (actions[i].actionType == actionID) {
			return actions[i];
		}
	}
	return null;
	}
	
	/// <summary>
	/// For the same action, the timer counts down and the handler is re-sent every frame; a
	/// finished non-looping clip zeroes the timer. A different action is refused while the timer
	/// runs unless its priority is strictly higher, e.g. priority 2 with 0.5 s left rejects
	/// priority 2 but accepts 3.
	/// </summary>
	public virtual void ManageAction (AI_Action action) {
		if (action == currentAction) {
			if (timer > 0) {
				timer -= Time.deltaTime;
				if (currentAction.animationClip) {
					if (!animatedObject.animation.isPlaying) {
						if (currentAction.loopAnimation) {
							animatedObject.animation.CrossFade(currentAction.animationClip.name);
						} else {
							timer = 0;
						}
					}
				}
			}
			SendMessage(action.actionType.ToString());
		} else {
			if (action.actionPriority <= currentAction.actionPriority && timer > 0) {
				return;
			}
			if (animatedObject.animation && action.animationClip) {
				animatedObject.animation.CrossFade(action.animationClip.name);
			}
			if (action.actionType.ToString() == "Attack") {
				if (!animatedObject.animation.isPlaying) {
					if (PlayerPrefs.GetInt("sound") == 1) {
						as_player_dead.Play();
					}
				}
			}
			// These are set before SendMessage so the handler reads the new action's customValue
			// and duration.
			currentAction = action;
			timer = currentAction.actionDuration;
			SendMessage(action.actionType.ToString());
		}
	}
	
	/// <summary>
	/// In scaled time, blood appears 0.6 s after the clip starts and the game-over window 1.4 s
	/// after, then time freezes.
	/// </summary>
	public virtual IEnumerator playanimation (AI_Action action) {
		animatedObject.animation.Play(action.animationClip.name);
		if (PlayerPrefs.GetInt("sound") == 1) {
			as_player_dead.Play();
		}
		yield return new WaitForSeconds(0.6f);
		blood.active = true;
		yield return new WaitForSeconds(0.8f);
		Time.timeScale = 0;
		is_kill_player = false;
		Gameover_window.active = true;
		play_window.active = false;
		Time.timeScale = 0;
	}
	
	public virtual void Update () {
		if (is_kill_player == true) {
			// x / magnitude is the sideways part of the unit direction to the enemy (-1 left to 1
			// right), so the agent turns up to 100 degrees a frame toward it, even after game
			// over.
			var localTarget = transform.InverseTransformPoint(enemy.transform.position);
			var y = localTarget.x / localTarget.magnitude;
			transform.Rotate(0,y * 100,0);
		}
		if (is_gameover == true) {
			return;
		}
		AI_ActionTypes action = currentAction.actionType;
	if (enemy == runAwayObject && viewTrigger.GetTriggeredObjectTag() == enemyTag) {
		enemy = viewTrigger.triggeredObject;
		EnablePathFollowing(true,enemy);
	}
	
	if (enemy != runAwayObject) {
		// Flee below life * lifeCriticalPercent, e.g. 100 * 0.3 = 30.
		if (currentLife < (life * lifeCriticalPercent)) {
			action = AI_ActionTypes.RunAway;
		} else if (enemy) {
				float distance = Vector3.Distance(enemy.transform.position,transform.position);
				if ((enableRangedAttack == true && distance <= rangedAttackDistance) || distance <= meleeAttackDistance) {
					Debug.Log("attack is");
					EnablePathFollowing(false,null);
					action = AI_ActionTypes.Attack;
					var localTarget = transform.InverseTransformPoint(enemy.transform.position);
					var y = localTarget.x / localTarget.magnitude;
					transform.Rotate(0,y * 10,0);
					StartCoroutine(playanimation(GetActionByID(AI_ActionTypes.Attack)));
					is_gameover = true;
					is_kill_player = true;
				} else {
					Debug.Log("move is");
					// Target out of range: chase it.
					action = AI_ActionTypes.Move;
				}
			} else {
				enemy = runAwayObject;
				pathFollower.pathFindingScript.target = runAwayObject.transform;
				EnablePathFollowing(false,null);
				ManageAction(GetActionByID(AI_ActionTypes.Idle));
			}
		}
		if (currentLife <= 0) {
			action = AI_ActionTypes.Die;
		}
		ManageAction(GetActionByID(action));
	}
	
	/// <summary>
	/// This runs through ManageAction, so the Follow, Patrol or Seek request is refused until
	/// Idle's duration ends unless its priority is higher.
	/// </summary>
	public virtual void Idle () {
		if (followAlly) {
			ManageAction(GetActionByID(AI_ActionTypes.Follow));
		} else if (enablePatrol) {
			ManageAction(GetActionByID(AI_ActionTypes.Patrol));
		} else {
			ManageAction(GetActionByID(AI_ActionTypes.Seek));
		}
	}
	
	public virtual IEnumerator Patrol () {
		if (pathFollower.enabled == false) {
			// The random point is flattened to the agent's height, so it lies at most customValue
			// away horizontally, e.g. within 5 units for 5.
			runAwayObject.transform.position = transform.position + UnityEngine.Random.onUnitSphere * currentAction.customValue;
			var runawaypos = runAwayObject.transform.position;
			runawaypos.y = transform.position.y;
			runAwayObject.transform.position = runawaypos;
			Debug.Log("patrol");
			EnablePathFollowing(true,runAwayObject);
			yield return typeof(WaitForEndOfFrame);
		} else if (Vector3.Distance(pathFollower.pathFindingScript.target.position,transform.position) < meleeAttackDistance) {
			Debug.Log("idles");
			EnablePathFollowing(false,null);
			enemy = runAwayObject;
			ManageAction(GetActionByID(AI_ActionTypes.Idle));
		}
		if (enemy != runAwayObject) {
			float distance = Vector3.Distance(enemy.transform.position,transform.position);
			if ((enableRangedAttack == true && distance <= rangedAttackDistance) || distance <= meleeAttackDistance) {
				EnablePathFollowing(false,null);
				ManageAction(GetActionByID(AI_ActionTypes.Attack));
			}
		}
	}
	
	public virtual void Follow () {
		EnablePathFollowing(true,followAlly);
		ManageAction(GetActionByID(AI_ActionTypes.Move));
		StartCoroutine(Patrol());
	}
	
	public virtual void Seek () {
		// customValue is the turning speed.
		transform.RotateAround(Vector3.up,Time.deltaTime * currentAction.customValue);
	}
	
	public virtual void Move () {
if (pathFollower.pathFindingScript.noPathFound) {
	enemy = runAwayObject;
	pathFollower.pathFindingScript.target = runAwayObject.transform;
	EnablePathFollowing(false,null);
	ManageAction(GetActionByID(AI_ActionTypes.Idle));
}
	}
	
	public virtual void Attack () {
		if (enemy == runAwayObject) {
			Debug.Log("!!!");
			if (followAlly) {
				ManageAction(GetActionByID(AI_ActionTypes.Follow));
			} else {
				pathFollower.pathFindingScript.target = runAwayObject.transform;
				ManageAction(GetActionByID(AI_ActionTypes.Idle));
			}
		} else if (Physics.Raycast(transform.position,enemy.transform.position - transform.position,rangedAttackDistance) == false) {
			var localTarget = transform.InverseTransformPoint(enemy.transform.position);
			var y = localTarget.x / localTarget.magnitude;
			transform.Rotate(0,y * 10,0);
			// The timer acts as a cooldown, e.g. damage 1 with duration 0.3 deals 1 every 0.3 s.
			if (timer <= 0) {
				enemy.BroadcastMessage("ApplyDamage",currentAction.customValue,SendMessageOptions.DontRequireReceiver);
				timer = currentAction.actionDuration;
			}
		} else {
		StartCoroutine(RunAway());
		}
	}
	
	public virtual IEnumerator RunAway () {
		Debug.Log("runaway");
		// A new flee point up to rangedAttackDistance * customValue away (0.8 * 2 = 1.6) is picked
		// when the enemy is within melee distance or no path is followed.
		if (Vector3.Distance(enemy.transform.position,transform.position) < meleeAttackDistance || pathFollower.enabled == false) {
			runAwayObject.transform.position = transform.position + UnityEngine.Random.onUnitSphere * rangedAttackDistance * currentAction.customValue;
			var runawaypos = runAwayObject.transform.position;
			runawaypos.y = transform.position.y;
			runAwayObject.transform.position = runawaypos;
			EnablePathFollowing(true,runAwayObject);
		}
		yield return typeof(WaitForEndOfFrame);
		if (Vector3.Distance(runAwayObject.transform.position,transform.position) < meleeAttackDistance) {
				enemy = runAwayObject;
				ManageAction(GetActionByID(AI_ActionTypes.Heal));
		}
	}
	
	public virtual void Heal () {
		// Each tick adds customValue, e.g. from 30 of 100 at 5 per tick, 14 ticks restore full
		// life.
		if (timer <= 0.1f) {
			currentLife += currentAction.customValue;
			timer = currentAction.actionDuration;
			if (currentLife >= life) {
				currentLife = life;
				enemy = runAwayObject;
				EnablePathFollowing(false,null);
				// A timer of -1 lets the Idle request pass ManageAction's priority gate.
				timer = -1;
				ManageAction(GetActionByID(AI_ActionTypes.Idle));
			}
		}
	}
	
	public virtual void Die () {
		EnablePathFollowing(false,null);
		gameObject.tag = string.Empty;
		Destroy(runAwayObject);
		Destroy(gameObject,currentAction.customValue);
	}
	
	/// <summary>
	/// Receives the ApplyDamage broadcast; life is not clamped, and Update treats 0 or less as
	/// death.
	/// </summary>
	public virtual void ApplyDamage (float amount) {
		currentLife -= amount;
	}
	
	public virtual void SetLifeCriticalPercent (float amount) {
		lifeCriticalPercent = amount;
	}
	
}
