/*
 * Shows a shared tooltip panel when the pointer enters this object and sets its text from the
 * object's name: for FireShot, FireBomb, Lightning and Meteor it gives a description once the
 * Character's lvl reaches 3, 8, 5 or 10, and otherwise the level needed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EventTriggerScript : EventTrigger {
	private Text tooltip;
	private GameObject tooltippanel;
	private Character cha;
	private GameObject parent;
	private string parent_name;
	public void Start(){

		// Panel and Character both come from the object named soldier, so it must be active when
		// Start runs; the text is the panel's first child.
		tooltippanel = (GameObject.Find ("soldier").GetComponent(typeof(script2)) as script2).tooltippanel;
		tooltip = tooltippanel.transform.GetChild(0).GetComponent<Text> ();
		cha = GameObject.Find ("soldier").GetComponent(typeof(Character)) as Character;
		// Read once, so renaming the object later changes nothing.
		parent_name = name;
	}
	public override void OnPointerEnter(PointerEventData data)
	{
		tooltippanel.SetActive (true);
		if (parent_name == "FireShot") {
			if (cha.lvl >= 3) {
				tooltip.text = "Shoot a fireball , which follows your target. even through obstacles. Click to upgrade.";
			} else {
				tooltip.text = "Fireshot available at Lvl. 3";
			}
		}
		if (parent_name == "FireBomb") {
			if (cha.lvl >= 8) {
				tooltip.text = "A Fire Bomb will fall on your target. Click to upgrade.";
			} else {
				tooltip.text = "Firebomb available at Lvl. 8";
			}
		}
		if (parent_name == "Lightning") {
			if (cha.lvl >= 5) {
				tooltip.text = "A Lightning Strike will hit your target and enemies nearby. Click to upgrade.";
			} else {
				tooltip.text = "Lightning available at Lvl. 5";
			}
		}
		if (parent_name == "Meteor") {
			if (cha.lvl >= 10) {
				tooltip.text = "A meteor storm will damage all enemys in vicinity of you target. A higher skill lvl means more meteors.";
			} else {
				tooltip.text = "Meteor available at Lvl. 10";
			}
		}
	}
}
