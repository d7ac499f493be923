/*
 * When the application quits, writes the player's state to Resources/save.txt as newline-separated
 * text, with a SHA-256 hex digest of that text plus a fixed suffix on the first line. Start caches
 * components that OnApplicationQuit reads, found by the scene object names "soldier", "MyTiger",
 * "FireShot", "Lightning" and "FireBomb". No file is written when the nickname has fewer than
 * three characters.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

public class Quit : MonoBehaviour {

	private Character cha; 
	private MyTiger mytiger;
	private script2 scri;
	private Item fireshot, lightning, firebomb, meteor;

	void Start()
	{		
		cha = GameObject.Find ("soldier").GetComponent (typeof(Character)) as Character;
		mytiger = GameObject.Find ("MyTiger").GetComponent (typeof(MyTiger)) as MyTiger;
		scri = GameObject.Find ("soldier").GetComponent (typeof(script2)) as script2;

		fireshot = GameObject.Find ("FireShot").GetComponent (typeof(Item)) as Item;
		lightning = GameObject.Find ("Lightning").GetComponent (typeof(Item)) as Item;
		firebomb = GameObject.Find ("FireBomb").GetComponent (typeof(Item)) as Item;
	}
	
	// Update is called once per frame
	void Update () 
	{		
	}
	void OnApplicationQuit() {

		if (scri.nickname.Length < 3) 
		{
			return;
		}
		
		// The first data line is "2", and each later field follows a newline. The field order is
		// the file layout.
		string data = "2"; //version
		data+= "\n";
		data+= scri.nickname;
		data+= "\n";
		data+= cha.exp;
		data+= "\n";
		data+= cha.hp;
		data+= "\n";
		data+= cha.mp;
		data+= "\n";
		data+= scri.apple_inventory;
		data+= "\n";
		data+= scri.banana_inventory;
		data+= "\n";
		data+= scri.kiwi_inventory;

		data+= "\n";
		data+= cha.hp1;
		data+= "\n";
		data+= cha.hp2;
		data+= "\n";
		data+= cha.hp3;
		data+= "\n";
		data+= cha.mp1;
		data+= "\n";
		data+= cha.mp2;
		data+= "\n";
		data+= cha.mp3;

		// The tiger's free flag is stored as "1" or "0".
		if (mytiger.free) {
			data += "\n1";
		}
		else {
			data += "\n0";
		}	
		
		data+= "\n";
		data+= scri.speed_boost;
		data+= "\n";
		data+= scri.gun_boost;
		data+= "\n";
		data+= scri.skill_boost;
		data+= "\n";
		data+= fireshot.skill_lvl;
		data+= "\n";
		data+= lightning.skill_lvl;
		data+= "\n";
		data+= firebomb.skill_lvl;

		data+= "\n";
		data+= 1;

		data+= "\n";
		data+= scri.satoshis_paid;

		// The suffix joins the data only for hashing and is not written to the file.
		string key= data+"YOUR_SAVE_SALT";
		
		SHA256CryptoServiceProvider x = new SHA256CryptoServiceProvider();
		UTF8Encoding objUtf8 = new UTF8Encoding();
		byte[] tt=x.ComputeHash(objUtf8.GetBytes(key));
		
		
		string encoded="";
		// Each byte becomes two lowercase hex digits. For example, byte 10 gives "a", padded to
		// "0a". The 32-byte hash yields 64 characters.
		for (int i = 0; i < tt.Length; i++)
			encoded+= Convert.ToString(tt[i], 16).PadLeft(2, '0');
		
		Debug.Log (encoded);

		// The digest line comes before the data lines.
		string f = (encoded);
		f += "\n";
		f += data;

		// Replaces any earlier save file.
		System.IO.File.WriteAllText (Application.dataPath + "/Resources/save.txt", f);
	}

}
