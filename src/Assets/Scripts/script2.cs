/*
 * Handles login and click-to-walk for the Character on the object named "soldier". It also offers
 * helpers that other code calls to show panels, write enemy HP, refresh slot texts and switch
 * camera modes. Start caches that Character, and Update depends on it. Until a nickname is stored,
 * Update only waits for Return with non-empty chat text; it then saves the text, refreshes four
 * skills and the slots. After login, with click_ground set, a left click that lands on "Ground"
 * walks the character there.
 */
using UnityEngine;
using UnityEngine.UI;

public class script2 : MonoBehaviour
{
    public string nickname = "";
    public bool testing_phase;
    public bool keys_swapped;
    public bool beethoven;
    public bool tiger_enemy_paid;
    public bool mobile;
    public bool click_ground;
    public int star_counter;
    public float invisible;
    public int speed_boost;
    public int gun_boost;
    public int skill_boost;
    public int satoshis_paid;
    public int apple_inventory;
    public int banana_inventory;
    public int kiwi_inventory;
    public int minotaur_counter;
    public int spider_counter;
    public InputField friend_field;
    public Penguin enemy_selected;
    public GameObject enemy_field;
    public GameObject tooltippanel;
    public GameObject satoshi;
    public Text minotaur_display;
    public AudioSource m_MyAudioSource;
    public Item skill_upgrade_item;
    public GameObject new_lvl_qr;
    public GameObject cage;
    private Character cha;

    void Start()
    {
        // Looked up only once, so an active object named soldier holding a Character must exist
        // when Start runs, because Find skips inactive objects.
        cha = GameObject.Find("soldier").GetComponent(typeof(Character)) as Character;
    }

    void Update()
    {
        // An empty nickname means nobody has logged in yet, and the return below skips all click
        // handling until login succeeds.
        if (nickname == "")
        {
            if (Input.GetKeyDown(KeyCode.Return) && cha.chat_name.text != "")
            {
                nickname = cha.chat_name.text;
                cha.fireshot_skill.update_skill_after_login();
                cha.lightning_skill.update_skill_after_login();
                cha.firebomb_skill.update_skill_after_login();
                cha.meteor_skill.update_skill_after_login();
                update_slots();
            }
            return;
        }

        if (click_ground && Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // Only the nearest collider within 1000 units counts, so a click whose ray meets
            // another object first does not move the character.
            if (Physics.Raycast(ray, out hit, 1000) && hit.transform.gameObject.name == "Ground")
            {
                cha.walk_toward_point(hit.point);
            }
        }
    }

    public void character_died()
    {
        cha.gameoverpanel.SetActive(true);
    }

    public void displayNewLvlQR()
    {
        new_lvl_qr.SetActive(true);
    }

    public void displayCage()
    {
        cage.SetActive(true);
    }

    public void update_enemy_hp()
    {
        // Unity's bool conversion is false both for null and for a destroyed enemy, so in either
        // case the old text stays as it was.
        if (enemy_selected)
        {
            // For example, type Spider, lvl 3, hp 40 and hp_max 50 give "Spider Lvl3" and "HP:
            // 40/50" on two lines in the first child's Text.
            enemy_field.transform.GetChild(0).GetComponent<Text>().text = enemy_selected.type + " Lvl" + enemy_selected.lvl + "\nHP: " + enemy_selected.hp + "/" + enemy_selected.hp_max;
        }
    }

    public void update_slots()
    {
        Item[] items = (Item[])FindObjectsOfType(typeof(Item));

        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].name == "hp1") items[i].text.text = "" + cha.hp1;
            if (items[i].name == "hp2") items[i].text.text = "" + cha.hp2;
            if (items[i].name == "hp3") items[i].text.text = "" + cha.hp3;
            if (items[i].name == "mp1") items[i].text.text = "" + cha.mp1;
            if (items[i].name == "mp2") items[i].text.text = "" + cha.mp2;
            if (items[i].name == "mp3") items[i].text.text = "" + cha.mp3;
        }
    }

    public void outside_first_person()
    {
        set_camera(1, false);
    }

    public void outside_normal_view()
    {
        set_camera(2, false);
    }

    public void outside_free_camera()
    {
        set_camera(3, true);
    }

    /// <summary>
    /// Settings 1 to 3 come from the three outside_ methods, and only the free camera mode sets
    /// free to true.
    /// </summary>
    void set_camera(int setting, bool free)
    {
        MainCamera main_camera = Camera.main.GetComponent(typeof(MainCamera)) as MainCamera;
        main_camera.camera_setting = setting;
        main_camera.free_camera = free;
    }
}
