/*
 * Runs the level HUD and its end conditions: a countdown bar and percentage from elapsed time, a
 * coin counter and the treasure-box check. pick_coins reaches it through SendMessage on the GUI
 * object. Running out of time shows the game-over window. Opening the box with the key turns the
 * coin ratio into 0 to 3 stars, stores the best star count and the unlocked level count in
 * PlayerPrefs, and freezes time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class gamecontroll : MonoBehaviour {
	public int Level_no = 1;
	[NonSerialized]
	public static int slevel_no;
	public int total_time = 60;
	public int total_coins = 60;
	public int percentage;
	public float bar_width;
	public GUITexture gui_time_bar;
	public GUIText text_coins;
	public GUIText text_percentage;
	public float times;
	public int coins_get;
	public GUITexture gui_stars;
	public Texture2D[] tex_Stars;
	public GameObject gameover_window;
	public GameObject Game_completed;
	public GameObject Game_Play_window;
	public AudioSource as_Door_Open;
	public GameObject tex_pickallcoins;
	bool is_key_pick;
	public GUITexture gui_key;
	public Texture2D tex_key;

	public virtual void Start () {
		slevel_no = Level_no;
		gui_time_bar.pixelInset = new Rect(Screen.width / 11.2676f,Screen.height / 1.1034f,Screen.width / 5.5172f,Screen.height / 16);
		coins_get = 0;
		text_coins.text = coins_get + "/" + total_coins;
	}
	
	public virtual void Update () {
		times += Time.deltaTime;
		// This is the elapsed share as an integer, e.g. 30 s of 60 gives 50, so the bar is drawn
		// at half width and the text shows 50%.
		percentage = (int)(times * 100 / total_time);
		gui_time_bar.pixelInset = new Rect(Screen.width / 11.2676f,Screen.height / 1.1034f,Screen.width / 5.5172f * (100 - percentage) / 100,Screen.height / 16);
		text_percentage.text = (100 - percentage) + "%";
		if (100 - percentage <= 0) {
			gameover_window.active = true;
			Game_Play_window.active = false;
			Time.timeScale = 0;
		}
	}
	
	public virtual void coins_increment () {
		coins_get += 1;
		text_coins.text = coins_get + "/" + total_coins;
	}
	
	
	public virtual IEnumerator check_box () {
	int total_stars = 0;
	int current_level_star;
	int total_level_unlock;
		if (is_key_pick == true) {
			GameObject.Find("Box").animation.Play("open_box");
			if (PlayerPrefs.GetInt("sound") == 1) {
				as_Door_Open.Play();
			}
			// Integer division truncates, e.g. 47 of 60 coins gives 4700 / 60 = 78, which earns 2
			// stars; tex_Stars needs indices 0 to 3.
			int percentage_c = coins_get * 100 / total_coins;
			yield return new WaitForSeconds(1);
			if (percentage_c >= 80) {
				total_stars = 3;
			} else if (percentage_c >= 50 && percentage_c < 80) {
				total_stars = 2;
			} else if (percentage_c >= 30 && percentage_c < 50) {
				total_stars = 1;
			} else if (percentage_c < 30) {
				total_stars = 0;
			}
			gui_stars.texture = tex_Stars[total_stars];
			Game_completed.active = true;
			Game_Play_window.active = false;
			current_level_star = PlayerPrefs.GetInt("LevelStars" + slevel_no);
			if (total_stars > current_level_star) {
				PlayerPrefs.SetInt("LevelStars" + slevel_no,total_stars);
			}
			total_level_unlock = PlayerPrefs.GetInt("Total_unlock_levels");
			// The next level is unlocked only when this level is at or beyond the stored unlocked
			// count.
			if (slevel_no >= total_level_unlock) {
				PlayerPrefs.SetInt("Total_unlock_levels",slevel_no + 1);
			}
			Time.timeScale = 0;
		} else {
			tex_pickallcoins.animation.Play("pickupall thinks");
		}
	}
	
	public virtual void key_pick_up () {
		is_key_pick = true;
		gui_key.texture = tex_key;
	}
	
}
