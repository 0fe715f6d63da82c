using System;
using UnityEngine;

[Serializable]
public class PathFollowing : MonoBehaviour {
	public PathFinding pathFindingScript;
	AI_Controller AIController;

	public virtual void Start () {
		AIController = (AI_Controller)gameObject.GetComponent(typeof(AI_Controller));
	}
	
	/// <summary>
	/// Walks the found way, not past its end, at the Move action's customValue per second.
	/// </summary>
	public virtual void Update () {
		if (!pathFindingScript.noPathFound) {
			float speed = AIController.GetActionByID(AI_ActionTypes.Move).customValue;
			transform.position = Vector3.MoveTowards(transform.position,pathFindingScript.pathEnd,speed * Time.deltaTime);
		}
	}
	
}
