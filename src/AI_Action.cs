/*
 * Serializable data for one AI behaviour: its type, priority, duration, animation and one tuning
 * value.
 */
using System;
using UnityEngine;

[Serializable]
public class AI_Action  {
	public string Caption;
	public AI_ActionTypes actionType;
	public int actionPriority;
	public float actionDuration;
	public AnimationClip animationClip;
	public bool loopAnimation;
	public float customValue;
}
