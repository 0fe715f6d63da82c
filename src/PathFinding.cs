using System;
using UnityEngine;

/// <summary>
/// While enabled, finds the way to target each frame: a straight way on the ground, so its end
/// keeps this object's height. noPathFound is true while there is no target or it was destroyed.
/// </summary>
[Serializable]
public class PathFinding : MonoBehaviour {
	public Transform target;
	public bool noPathFound;
	public Vector3 pathEnd;

	public virtual void Update () {
		noPathFound = !target;
		if (!noPathFound) {
			pathEnd = target.position;
			pathEnd.y = transform.position.y;
		}
	}
	
}
