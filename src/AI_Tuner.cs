/*
 * Copies inspector settings into an AI_Controller and into specific entries of its actions array,
 * mapping each setting to an action's customValue or actionDuration. Start finds a controller on
 * the same GameObject if none is assigned and applies the values once. Update reapplies them every
 * frame only when updateOnStartOnly is false, so inspector edits take effect live.
 */
using System;
using UnityEngine;

[Serializable]
public class AI_Tuner : MonoBehaviour {
	public bool updateOnStartOnly = true;
	public AI_Controller AIController;
	public float life = 100;
	public float lifeCriticalPercent = 0.3f;
	public GameObject allyToFollow;
	public float idleDuration = 1;
	public float movementSpeed = 3;
	public float seekingSpeed = 5;
	public bool enablePatrol = true;
	public float patrolDistance = 5;
	public string attackObjectsWithTag = "enemy";
	public bool enableRangedAttack = true;
	public float attackDamage = 1;
	public float attackSpeed = 0.3f;
	public float runawayRangeMultiplier = 2;
	public float healingSpeed = 1;
	public float healingLifeAmount = 5;
	public float delayBeforeDead = 1;

	public virtual void Start () {
		if (!AIController) {
			// This fallback looks only on this GameObject, and a missing controller is logged
			// rather than thrown.
			AIController = (AI_Controller)gameObject.GetComponent(typeof(AI_Controller));
		}
		if (AIController) {
			// This changes the flee threshold and the heal cap; currentLife is copied from life in
			// AI_Controller.Start, so it sets starting health only if this runs first.
			AIController.life = life;
			AIController.SetLifeCriticalPercent(lifeCriticalPercent);
	AIController.followAlly = allyToFollow;
			// Each GetActionByID result is used directly, so the controller needs Idle, Move,
			// Seek, Attack, RunAway, Heal, Die and Patrol entries.
			AIController.GetActionByID(AI_ActionTypes.Idle).actionDuration = idleDuration;
			AIController.GetActionByID(AI_ActionTypes.Move).customValue = movementSpeed;
			AIController.GetActionByID(AI_ActionTypes.Seek).customValue = seekingSpeed;
			AIController.enemyTag = attackObjectsWithTag;
			AIController.enableRangedAttack = enableRangedAttack;
			AIController.GetActionByID(AI_ActionTypes.Attack).customValue = attackDamage;
			// attackSpeed becomes the cooldown in seconds between hits, not a rate.
			AIController.GetActionByID(AI_ActionTypes.Attack).actionDuration = attackSpeed;
			AIController.GetActionByID(AI_ActionTypes.RunAway).customValue = runawayRangeMultiplier;
			AIController.GetActionByID(AI_ActionTypes.Heal).actionDuration = healingSpeed;
			AIController.GetActionByID(AI_ActionTypes.Heal).customValue = healingLifeAmount;
			AIController.GetActionByID(AI_ActionTypes.Die).customValue = delayBeforeDead;
			AIController.enablePatrol = enablePatrol;
			AIController.GetActionByID(AI_ActionTypes.Patrol).customValue = patrolDistance;
		} else {
			Debug.Log("Can't find AIController for " + gameObject.name);
		}
	}
	
	public virtual void Update () {
		// This mirrors Start, except that life is not reapplied.
		if (updateOnStartOnly == false) {
			if (AIController) {
				AIController.SetLifeCriticalPercent(lifeCriticalPercent);
				AIController.followAlly = allyToFollow;
				AIController.GetActionByID(AI_ActionTypes.Idle).actionDuration = idleDuration;
				AIController.GetActionByID(AI_ActionTypes.Move).customValue = movementSpeed;
				AIController.GetActionByID(AI_ActionTypes.Seek).customValue = seekingSpeed;
				AIController.enemyTag = attackObjectsWithTag;
				AIController.enableRangedAttack = enableRangedAttack;
				AIController.GetActionByID(AI_ActionTypes.Attack).customValue = attackDamage;
				AIController.GetActionByID(AI_ActionTypes.Attack).actionDuration = attackSpeed;
				AIController.GetActionByID(AI_ActionTypes.RunAway).customValue = runawayRangeMultiplier;
				AIController.GetActionByID(AI_ActionTypes.Heal).actionDuration = healingSpeed;
				AIController.GetActionByID(AI_ActionTypes.Heal).customValue = healingLifeAmount;
				AIController.GetActionByID(AI_ActionTypes.Die).customValue = delayBeforeDead;
				AIController.enablePatrol = enablePatrol;
				AIController.GetActionByID(AI_ActionTypes.Patrol).customValue = patrolDistance;
			} else {
				Debug.Log("Can't find AIController for " + gameObject.name);
			}
		}
	}
	
}
