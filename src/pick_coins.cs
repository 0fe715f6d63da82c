/*
 * The player's trigger handler: candies bump the GUI coin counter and keys mark the key as picked,
 * and both are destroyed. Touching the treasure box asks the GUI to check completion, and sounds
 * play only when the sound preference is 1.
 */
using System;
using UnityEngine;

[Serializable]
public class pick_coins : MonoBehaviour {
	public AudioSource audio_candy;
	public AudioSource audio_key;

	public virtual void Start () {
	}
	
	public virtual void Update () {
	}
	
	public virtual void OnTriggerEnter (Collider other) {
		if (other.gameObject.tag == "Candy") {
			GameObject.Find("GUI").SendMessage("coins_increment");
			if (PlayerPrefs.GetInt("sound") == 1) {
				audio_candy.Play();
			}
			Destroy(other.gameObject);
		}
		if (other.gameObject.tag == "Treasure_box") {
			GameObject.Find("GUI").SendMessage("check_box");
		}
		if (other.gameObject.tag == "key") {
			GameObject.Find("GUI").SendMessage("key_pick_up");
			if (PlayerPrefs.GetInt("sound") == 1) {
				audio_key.Play();
			}
			Destroy(other.gameObject);
		}
	}
	
}
