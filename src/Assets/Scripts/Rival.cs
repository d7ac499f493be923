/*
 * An enemy, built on Penguin, that turns toward the soldier and shoots once per second. It loses
 * HP from bullet hits, and from touching the soldier while the star counter is positive. Its two
 * HP labels and the script2 enemy panel are refreshed after each hit it survives.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Security.Cryptography;

public class Rival : Penguin {

	public GameObject soldier;
	public GameObject dummy_bullet;

	public Text text1;
	public Text text2;

	private float shoot_counter;


	void Start()
	{
		dummy = false;

		// While dummy_check is set, this instance becomes a dummy, clears the flag and skips all
		// setup. Its Update then does nothing.
		if (dummy_check) {
			dummy = true;
			dummy_check=false;
			return;
		}

		if (dummy) {
			return;
		}

		cha = GameObject.Find ("soldier").GetComponent (typeof(Character)) as Character;
		script2_ = GameObject.Find("soldier").GetComponent(typeof(script2)) as script2;

		got_shot = new float[2];
		got_shot [0] = 0;
		got_shot [1] = 0;

		free = true;

		// The rival takes its level from the soldier's character.
		lvl= cha.lvl;

		text1.text = type + " " + "Lvl" + lvl + "\n" + "HP: " + hp + "/" + hp_max;
		text2.text = type + " " + "Lvl" + lvl + "\n" + "HP: " + hp + "/" + hp_max;
	}

	// Update is called once per frame
	void Update () {
		if (dummy) {
			return;
		}

		transform.LookAt (soldier.transform);

		shoot_counter += Time.deltaTime;
		// The timer resets to zero, not minus one, so leftover time past one second is dropped.
		if (shoot_counter >= 1.0f) {
			shoot_counter = 0;
			shoot ();
		}
	}

	/// <summary>
	/// Sets which_one and rival on the scene object named "Bullet", then spawns a copy of
	/// dummy_bullet.
	/// </summary>
	void shoot()
	{
		(GameObject.Find ("Bullet").GetComponent (typeof(Bullet)) as Bullet).which_one = 1;
		(GameObject.Find ("Bullet").GetComponent (typeof(Bullet)) as Bullet).rival = this.gameObject;
		Instantiate (dummy_bullet);
	}

	void OnCollisionEnter(Collision col)
	{
		// Name matching also catches clones, such as "Bullet(Clone)". Each one is destroyed and
		// deals 1 damage.
		if (col.gameObject.name.Contains("Bullet")) {
			Destroy(col.gameObject);
			damage(1);

		}
		if (col.gameObject.name.Contains("soldier")) {
			if(script2_.star_counter>0)
			{
				damage(5);
			}
		}
	}
	
	/// <summary>
	/// A multiplier of exactly 0.99 counts as 1. The int cast truncates, so 1.5 deals 1 and 0.5
	/// deals 0. Returns true once hp is at or below zero.
	/// </summary>
	public bool damage(float attack, float multiplier)
	{
		if (multiplier == 0.99f)
			multiplier = 1f;
				
		damage ((int)multiplier);		
		
		Debug.Log("TigerDMG: "+multiplier);		
		
		if (hp <= 0) {

			return true;
		}
		return false;
	}
	
	
	public void damage(int dmg)
	{		
		
		hp-=dmg;		
		
		// At zero HP the rival is destroyed, and the enemy panel is hidden if it was selected.
		// Otherwise both labels show the new HP.
		if (hp <= 0) {

			Destroy (gameObject);
			if(script2_.enemy_selected== this){
				script2_.enemy_field.SetActive(false);
			}
		}
		else{
			text1.text = type + " "+"Lvl" + lvl + "\n" + "HP: " + hp + "/" + hp_max;
			text2.text = type + " "+"Lvl" + lvl + "\n" + "HP: " + hp + "/" + hp_max;
			
			script2_.update_enemy_hp();	
		}
		
	}	
	
}
