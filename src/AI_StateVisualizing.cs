/*
 * A billboard label that faces the main camera and shows the controller's current action type.
 */
using System;
using UnityEngine;

[Serializable]
public class AI_StateVisualizing : MonoBehaviour {
	public AI_Controller AIController;
	public TextMesh text;

	public virtual void Update () {
		transform.LookAt(Camera.mainCamera.transform);
		text.text = AIController.currentAction.actionType.ToString();
	}
	
}
