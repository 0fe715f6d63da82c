/*
 * A trigger sensor that holds the last tagged collider staying inside it, clears it on any exit,
 * and shows a red gizmo while one is held.
 */
using System;
using UnityEngine;

[Serializable]
public class AI_Sensor : MonoBehaviour {
	public GameObject triggeredObject;

	public virtual string GetTriggeredObjectTag () {
		if (!triggeredObject) {
			// Returns the literal text "null", so callers can compare tags without a null check.
			return "null";
		} else {
			return triggeredObject.tag;
		}
	}
	
	public virtual void OnTriggerStay (Collider other) {
		if (other.tag != "Untagged") {
			triggeredObject = other.gameObject;
		}
	}
	
	public virtual void OnTriggerExit (Collider other) {
		triggeredObject = null;
	}
	
	public virtual void OnDrawGizmos () {
		if (triggeredObject) {
			Gizmos.color = new Color(1,0,0,0.5f);
		} else {
			Gizmos.color = new Color(0,1,0,0.5f);
		}
		Gizmos.DrawCube(transform.position,collider.bounds.size);
	}
	
}
