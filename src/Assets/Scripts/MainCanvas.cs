using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainCanvas : MonoBehaviour {
	public GameObject shield;
	/// <summary>
	/// Static, so it is shared by all MainCanvas instances and reachable without a reference.
	/// </summary>
	public static Text text_exp;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
