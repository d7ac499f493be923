/*
 * Runs one usable entry, set up at Start from its name field: hp1 to hp3 and mp1 to mp3 get a
 * count and a 1.5 s cooldown, others a label, and Firebomb, Lightning and Fireshot also MP, range,
 * unlock level and attack values. item_used starts the cooldown, which skill_boost on the
 * soldier's script2 shortens for skills, and Update shrinks the blocker overlay over that time;
 * for skills with a damage_delay it also holds the Character's sc1_target and damages it once the
 * delay passes. display_skill, get_upgradable and skill_lvl_up drive an upgrade panel from
 * per-level tables.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item : MonoBehaviour {
	/// <summary>
	/// Hides the inherited name property, so every name check in this class reads this field, not
	/// the GameObject's name.
	/// </summary>
	public string name;
	/// <summary>
	/// -1 marks an entry with no count; Start writes a number into text only for 0 or more, so -1
	/// entries keep their label.
	/// </summary>
	public int quantity;
	public Text text;
	public float cooldown;
	/// <summary>
	/// Counts down in Update; is_ready is true once it reaches zero, and it keeps going negative
	/// while idle.
	/// </summary>
	private float cooldown_timer;
	public float time_to_use;
	public GameObject blocker;
	public GameObject lvl_blocker;
	/// <summary>
	/// Full blocker height, read at Start.
	/// </summary>
	private float y_value;
	/// <summary>
	/// Height taken off the blocker each Update, fixed from the frame time when item_used runs.
	/// </summary>
	private float per_frame;
	public int mp;
	public int minimum_lvl;
	public float max_distance;
	private float damage_counter;
	private float damage_delay;
	public float attack_power;
	float multiplier = 1;
	public int skill_lvl = 1;
	private Character cha;
	private script2 scri;
	public Penguin target;
	// Use this for initialization
	void Start () {
		cha = GameObject.Find ("soldier").GetComponent(typeof(Character)) as Character;
		scri = GameObject.Find ("soldier").GetComponent(typeof(script2)) as script2;
		quantity = 0;
		if (name == "hp1") {
			quantity = 0;
			cooldown = 1.5f;
		}
		if (name == "hp2") {
			quantity = 0;
			cooldown = 1.5f;
		}
		if (name == "hp3") {
			quantity = 0;
			cooldown = 1.5f;
		}
		if (name == "mp1") {
			quantity = 0;
			cooldown = 1.5f;
		}
		if (name == "mp2") {
			quantity = 0;
			cooldown = 1.5f;
		}
		if (name == "mp3") {
			quantity = 0;
			cooldown = 1.5f;
		}
		if (name == "explode") {
			quantity = -1;
			text.text = "Explode";
			mp = 5;
		}
		if (name == "fp") {
			quantity = -1;
			text.text = "First Person";
		}
		if (name == "nv") {
			quantity = -1;
			text.text = "Normal View";
		}
		if (name == "tc") {
			quantity = -1;
			text.text = "Tiger Camera";
		}
		if (name == "inventory") {
			quantity = -1;
			text.text = "Inventory";
		}
		// These values match level 1 of get_new_attack and get_new_mp, e.g. Firebomb 46 attack and
		// 32 MP.
		if (name == "Firebomb") {
			quantity = -1;
			text.text = "FireBomb";
			cooldown = 5f;
			time_to_use = 1.5f;
			mp = 32;
			minimum_lvl = 8;
			damage_delay = 0.8f;
			max_distance = 20;
			multiplier = 3;
			attack_power = 46;
		}
		if (name == "Lightning") {
			quantity = -1;
			text.text = "Lightning";
			cooldown = 2.4f;
			time_to_use = 1f;
			mp = 13;
			minimum_lvl = 5;
			damage_delay = 0.3f;
			max_distance = 20;
			multiplier = 2;
			attack_power = 16;
		}
		// Fireshot sets no damage_delay, so item_used never starts damage_counter and Update deals
		// it no damage.
		if (name == "Fireshot") {
			quantity = -1;
			text.text = "FireShot";
			cooldown = 2.8f;
			time_to_use = 1f;
			mp = 7;
			minimum_lvl = 3;
			max_distance = 30;
			multiplier = 1;
			attack_power = 14;
		}
		if (name == "Gun") {
			quantity = -1;
			text.text = "Gun";
			cooldown = 1f;
			time_to_use = 0.01f;
		}

		if (quantity == 0) {
			text.text = "0";
		} else if (quantity > 0) {
			text.text = "" + quantity;
		}
		if (blocker) {
			y_value = blocker.transform.localScale.y;
		}

		// Start only shows the lock; Update hides it once cha.lvl reaches minimum_lvl.
		if (minimum_lvl > cha.lvl && lvl_blocker) {
			lvl_blocker.SetActive (true);
		}
		target = null;
	}

	// Update is called once per frame
	void Update () {
		if (blocker == null) {
			return;
		}
		if (minimum_lvl > cha.lvl) {
			return;
		}

		if (lvl_blocker) {
			lvl_blocker.SetActive (false);
		}

		if (cooldown_timer > 0) {
			blocker.SetActive (true);
			// E.g. height 1, cooldown 2 s and a 0.02 s frame at use give 0.01 per frame, which
			// empties the overlay in about 100 steady frames.
			blocker.transform.localScale = blocker.transform.localScale - new Vector3 (0, per_frame, 0);
		} else {
			blocker.SetActive (false);
		}

		cooldown_timer -= Time.deltaTime;


		// item_used seeds damage_counter with one frame's time; it grows until it exceeds
		// damage_delay, then the held target takes one hit, e.g. Lightning lands about 0.3 s after
		// use.
		if (damage_counter > 0 && target) {
			if (damage_counter > damage_delay) {
				target.damage (cha.attack+attack_power,1);
				target = null;
				// Lightning also hits the Character's sc2_target and sc3_target with the same
				// attack value, passing 0.7 and 0.5 where the main target gets 1.
				if (name == "Lightning") {
					if (cha.sc2_target) {
						cha.sc2_target.damage (cha.attack +attack_power, 0.7f);
					}
					if (cha.sc3_target) {
						cha.sc3_target.damage (cha.attack + attack_power,0.5f);
					}			
				}
				damage_counter = 0;
			} else {
				damage_counter += Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// blocker is read without a check, so this must only be called on entries that have one.
	/// </summary>
	public void item_used(){
		// Resets the overlay to the full height stored at Start.
		blocker.transform.localScale = new Vector3 (blocker.transform.localScale.x, y_value, blocker.transform.localScale.z);
		cooldown_timer = cooldown;
		per_frame = (y_value * Time.deltaTime)/ cooldown;


		// Skills replace the cooldown set above by one scaled with skill_boost, from 0.8 at 1 down
		// to 0.2 at 7, e.g. Lightning's 2.4 s at boost 3 becomes 1.2 s; 0 or any other value keeps
		// the full cooldown.
		if (name == "Firebomb" || name == "Fireshot" || name == "Lightning" || name == "Meteor" ) {
			if (scri.skill_boost == 0) {
				cooldown_timer = cooldown;
				per_frame = (y_value * Time.deltaTime)/ cooldown;
			} else if (scri.skill_boost == 1) {
				cooldown_timer = cooldown*.8f;
				per_frame = (y_value * Time.deltaTime)/ (cooldown*.8f);
			} else if (scri.skill_boost == 2) {
				cooldown_timer = cooldown*.65f;
				per_frame = (y_value * Time.deltaTime)/ (cooldown*.65f);
			}else if (scri.skill_boost == 3) {
				cooldown_timer = cooldown*.5f;
				per_frame = (y_value * Time.deltaTime)/ (cooldown*.5f);
			}else if (scri.skill_boost == 4) {
				cooldown_timer = cooldown*.4f;
				per_frame = (y_value * Time.deltaTime)/ (cooldown*.4f);
			}else if (scri.skill_boost == 5) {
				cooldown_timer = cooldown*.32f;
				per_frame = (y_value * Time.deltaTime)/ (cooldown*.32f);
			}else if (scri.skill_boost == 6) {
				cooldown_timer = cooldown*.26f;
				per_frame = (y_value * Time.deltaTime)/ (cooldown*.26f);
			}else if (scri.skill_boost == 7) {
				cooldown_timer = cooldown*.2f;
				per_frame = (y_value * Time.deltaTime)/ (cooldown*.2f);
			}
			// The target is captured now, so a later change of sc1_target does not redirect the
			// delayed hit.
			target = cha.sc1_target;
		} 
		// One frame's time rather than zero, since Update treats a positive damage_counter as a
		// pending hit.
		if (damage_delay > 0) {
			damage_counter = Time.deltaTime;
		}
	}

	public bool is_ready(){
		if (cooldown_timer <= 0) {
			return true;
		}
		return false;
	}


	/// <summary>
	/// Fills the upgrade panel texts through GameObject.Find, which only finds active objects, and
	/// records this entry as scri.skill_upgrade_item.
	/// </summary>
	public void display_skill(){
		GameObject.Find ("SkillName").GetComponent <Text> ().text = name;
		GameObject.Find ("SkillLvl").GetComponent <Text> ().text = "Lvl: " + skill_lvl;

		GameObject.Find ("OldAtt").GetComponent <Text> ().text = "Attack: " + attack_power;
		GameObject.Find ("OldMP").GetComponent <Text> ().text = "MP: " + mp;
		GameObject.Find ("NewLvl").GetComponent <Text> ().text = "Lvl: " + (skill_lvl+1);
		GameObject.Find ("NewAtt").GetComponent <Text> ().text = "Attack: " + get_new_attack (skill_lvl+1);
		GameObject.Find ("NewMP").GetComponent <Text> ().text = "MP: " + get_new_mp (skill_lvl+1);
		scri.skill_upgrade_item = this;

		// The sign of the result picks the case: 0 means no further level, negative the character
		// level still needed, positive the cost shown.
		int upgradable_item = get_upgradable ();
		if (upgradable_item == 0) {
			GameObject.Find ("SkillUpgradeButton").GetComponent <Button> ().interactable = false;
			GameObject.Find ("SkillUpgradeText").GetComponent <Text> ().text = "Max lvl reached";
			return;
		}
		if (upgradable_item < 0) {
			upgradable_item = - upgradable_item;
			GameObject.Find ("SkillUpgradeButton").GetComponent <Button> ().interactable = false;
			GameObject.Find ("SkillUpgradeText").GetComponent <Text> ().text = "You need lvl " + upgradable_item;
			return;
		}

		GameObject.Find ("SkillUpgradeButton").GetComponent <Button> ().interactable = true;
		GameObject.Find ("SkillUpgradeText").GetComponent <Text> ().text = "Upgrade "+ upgradable_item + " Sat";
	}

	/// <summary>
	/// Table lookup by name and the given level, which hides the skill_lvl field; anything not
	/// listed gives 0, e.g. Firebomb at level 6.
	/// </summary>
	int get_new_attack(int skill_lvl){
		if (name == "Fireshot") {
			if (skill_lvl == 1) {
				return 14;
			}
			if (skill_lvl == 2) {
				return 33;
			}
			if (skill_lvl == 3) {
				return 54;
			}
			if (skill_lvl == 4) {
				return 79;
			}
			if (skill_lvl == 5) {
				return 106;
			}
			if (skill_lvl == 6) {
				return 189;
			}
		}
		if (name == "Lightning") {
			if (skill_lvl == 1) {
				return 16;
			}
			if (skill_lvl == 2) {
				return 27;
			}
			if (skill_lvl == 3) {
				return 48;
			}
			if (skill_lvl == 4) {
				return 70;
			}
			if (skill_lvl == 5) {
				return 101;
			}
			if (skill_lvl == 6) {
				return 178;
			}
		}
		if (name == "Firebomb") {
			if (skill_lvl == 1) {
				return 46;
			}
			if (skill_lvl == 2) {
				return 92;
			}
			if (skill_lvl == 3) {
				return 142;
			}
			if (skill_lvl == 4) {
				return 232;
			}
			if (skill_lvl == 5) {
				return 345;
			}
		}
		if (name == "Meteor") {
			if (skill_lvl == 1) {
				return 0;
			}
			if (skill_lvl == 2) {
				return 0;
			}
			if (skill_lvl == 3) {
				return 0;
			}
			return 0;
		}
		return 0;
	}

	/// <summary>
	/// Same shape as get_new_attack, e.g. Lightning at level 4 gives 59.
	/// </summary>
	int get_new_mp(int skill_lvl){
		if (name == "Fireshot") {
			if (skill_lvl == 1) {
				return 7;
			}
			if (skill_lvl == 2) {
				return 14;
			}
			if (skill_lvl == 3) {
				return 25;
			}
			if (skill_lvl == 4) {
				return 42;
			}
			if (skill_lvl == 5) {
				return 67;
			}
			if (skill_lvl == 6) {
				return 84;
			}
		}
		if (name == "Firebomb") {
			if (skill_lvl == 1) {
				return 32;
			}
			if (skill_lvl == 2) {
				return 56;
			}
			if (skill_lvl == 3) {
				return 78;
			}
			if (skill_lvl == 4) {
				return 103;
			}
			if (skill_lvl == 5) {
				return 127;
			}
		}
		if (name == "Lightning") {
			if (skill_lvl == 1) {
				return 13;
			}
			if (skill_lvl == 2) {
				return 22;
			}
			if (skill_lvl == 3) {
				return 37;
			}
			if (skill_lvl == 4) {
				return 59;
			}
			if (skill_lvl == 5) {
				return 79;
			}
			if (skill_lvl == 6) {
				return 100;
			}
		}
		if (name == "Meteor") {
			if (skill_lvl == 1) {
				return 80;
			}
			if (skill_lvl == 2) {
				return 116;
			}
			if (skill_lvl == 3) {
				return 138;
			}
			if (skill_lvl == 4) {
				return 162;
			}
		}
		return 0;
	}
	/// <summary>
	/// For the step from skill_lvl to the next, returns its cost if cha.lvl meets the step's level,
	/// else the negated level, and 0 when no step is listed; e.g. Fireshot at skill level 2 gives
	/// -9 at character level 7 and 230 at 9.
	/// </summary>
	public int get_upgradable(){
		if (name == "Fireshot") {
			if (skill_lvl == 1) {
				if (cha.lvl >= 6) {
					return 123;
				}else {
					return -6;
				}
			}
			if (skill_lvl == 2) {
				if (cha.lvl >= 9) {
					return 230;
				}else {
					return -9;
				}
			}
			if (skill_lvl == 3) {
				if (cha.lvl >= 11) {
					return 492;
				}else {
					return -11;
				}
			}
			if (skill_lvl == 4) {
				if (cha.lvl >= 15) {
					return 715;
				}else {
					return -15;
				}
			}
			if (skill_lvl == 5) {
				if (cha.lvl >= 20) {
					return 1239;
				}else {
					return -20;
				}
			}
		}
		if (name == "Lightning") {
			if (skill_lvl == 1) {
				if (cha.lvl >= 8) {
					return 253;
				}else {
					return -8;
				}
			}
			if (skill_lvl == 2) {
				if (cha.lvl >= 12) {
					return 619;
				}else {
					return -12;
				}
			}
			if (skill_lvl == 3) {
				if (cha.lvl >= 19) {
					return 1183;
				}else {
					return -19;
				}
			}
			if (skill_lvl == 4) {
				if (cha.lvl >= 21) {
					return 1593;
				}else {
					return -21;
				}
			}
			if (skill_lvl == 5) {
				if (cha.lvl >= 24) {
					return 2048;
				}else {
					return -24;
				}
			}
		}
		if (name == "Firebomb") {
			if (skill_lvl == 1) {
				if (cha.lvl >= 11) {
					return 328;
				}else {
					return -11;
				}
			}
			if (skill_lvl == 2) {
				if (cha.lvl >= 14) {
					return 632;
				}else {
					return -14;
				}
			}
			if (skill_lvl == 3) {
				if (cha.lvl >= 17) {
					return 948;
				}else {
					return -17;
				}
			}
			if (skill_lvl == 4) {
				if (cha.lvl >= 21) {
					return 1662;
				}else {
					return -21;
				}
			}
		}
		if (name == "Meteor") {
			if (skill_lvl == 1) {
				if (cha.lvl >= 14) {
					return 823;
				}else {
					return -14;
				}
			}
			if (skill_lvl == 2) {
				if (cha.lvl >= 18) {
					return 1943;
				}else {
					return -18;
				}
			}
			if (skill_lvl == 3) {
				if (cha.lvl >= 22) {
					return 3141;
				}else {
					return -22;
				}
			}
		}
		return 0;
	}
	/// <summary>
	/// Raises the level, reloads mp and attack_power from the tables, then redraws the panel for
	/// the new level.
	/// </summary>
	public void skill_lvl_up(){
		skill_lvl++;
		update_skill_after_login ();
		display_skill ();
	}
	/// <summary>
	/// Must follow any change to skill_lvl so both values match the tables.
	/// </summary>
	public void update_skill_after_login(){
		mp = get_new_mp (skill_lvl);
		attack_power = get_new_attack (skill_lvl);
	}
}
