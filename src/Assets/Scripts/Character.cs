/*
 * Runs the player character: keyboard steering and auto-walking, health, mana and experience with
 * their UI bars, levelling, potion and skill use, and damage from enemies and bullets. Update is
 * the hub. It advances timers, regenerates stats and reads keys into flags, then turns those flags
 * into a per-frame step, moves Fireshot particles and steers auto-walks. use_item handles potions,
 * the gun and the skills. When a skill's target is too far away, use_item stores the item and a
 * stopping distance, and Update walks toward the target and calls use_item again on arrival.
 * Damage from get_damage, OnCollisionEnter and the web timer ends in update(), which reports death
 * to script2 only once per life, and one cooldown_timer gates the gun and every skill.
 */
using UnityEngine;
using UnityEngine.UI;
using DigitalRuby.LightningBolt; 

public class Character : MonoBehaviour
{
    public Camera camera;
    /// <summary>
    /// script2 on the soldier object supplies the nickname, the selected enemy, star and speed
    /// boost state, the input fields and death handling.
    /// </summary>
    script2 scri;
    MyTiger mytiger;
    public int exp;
    /// <summary>
    /// Experience total needed for the next level. Together with old_lvl_exp it bounds the span
    /// that the exp bar and text show, and lvl_up raises it at each level.
    /// </summary>
    int next_lvl_exp = 36;
    public int lvl;
    public int hp;
    public int hp_max;
    public int mp;
    public int mp_max;
    public float attack;
    public float defense; 
    public bool dead = false;
    public GameObject gameoverpanel;
    public GameObject object_;
    /// <summary>
    /// Full width in UI units of the hp, mp and exp bars. Each bar's width is this times value over
    /// maximum, so 10 of 25 hp gives 293 * 10 / 25 = 117.2.
    /// </summary>
    float player_stat_length = 293f;

    public Text text_hp;
    public Text text_mp;
    public Text text_exp;
    public Text text_lvl;
    public RectTransform hp_bar;
    public RectTransform mp_bar;
    public RectTransform exp_bar;

    /// <summary>
    /// Experience threshold of the current level, zero until the first level-up. It is subtracted
    /// so that the exp bar starts empty after each level.
    /// </summary>
    int old_lvl_exp;
    /// <summary>
    /// Primary target for skills and the gun. sc2_target and sc3_target hold the extra links of the
    /// Lightning chain found by search_second_target.
    /// </summary>
    public Penguin sc1_target;
    public Penguin sc2_target;
    public Penguin sc3_target;

    /// <summary>
    /// When set, Update turns toward sc1_target and tries the Gun every frame, so the fire rate
    /// depends only on the gun cooldown. Turning with a or d clears it.
    /// </summary>
    public bool double_click;

    public LightningBoltScript lightning_bolt; 
    public LightningBoltScript lightning_bolt2;
    public LightningBoltScript lightning_bolt3; 
    float player_stat_x;

    public GameObject lightning_start;
    public GameObject lightning_end;
    public GameObject dummy_bullet;

    /// <summary>
    /// Firebomb effect, moved above the target and replayed on each cast.
    /// </summary>
    public ParticleSystem particle1;

    /// <summary>
    /// Slot 0 is the template cloned for each Fireshot. Slots 1 to 19 hold the flying copies and
    /// are emptied when a copy hits or loses its target.
    /// </summary>
    public ParticleSystem[] fireshot_particle;

    public GameObject meteor_object;
    float timer;

    /// <summary>
    /// Seconds until the gun or any skill may be used again. It counts below zero without a floor,
    /// and only its sign is tested.
    /// </summary>
    float cooldown_timer;
    /// <summary>
    /// Counts down to the next regeneration tick in Update, then is reset to 5 seconds.
    /// </summary>
    float recovery_timer;

    public Rigidbody rb;
    /// <summary>
    /// Base distance moved per frame at 30 fps. Start replaces the inspector value with 0.25, and
    /// each level gained up to level 21 multiplies it by 1.05.
    /// </summary>
    public float speed = 15f;
    /// <summary>
    /// Speed actually applied this frame after the sprint, star and freeze adjustments. It is zero
    /// when the character is not walking.
    /// </summary>
    public float speed_ = 0.15f;
    private float offset;
    private bool s_pressed;
    private bool a_pressed;
    private bool d_pressed;
    private bool w_pressed;
    private bool auto_walk;
    private bool space_pressed;

    public Vector3 angle;

    /// <summary>
    /// Heading in degrees around the y axis, written to the transform every frame. Any code that
    /// rotates the character must also copy its y angle here, or the rotation is undone.
    /// </summary>
    public float turn;
    public InputField chat_field;
    public InputField chat_name;

    public int hp1;
    public int hp2;
    public int hp3;
    public int mp1;
    public int mp2;
    public int mp3;
    public int apples;
    public int bananas;
    public int kiwis;
    /// <summary>
    /// Point on the line to sc1_target where a skill auto-walk stops. It is re-aimed every frame as
    /// the target moves.
    /// </summary>
    Vector3 destination;
    /// <summary>
    /// Zero vector used as the marker for no destination, for both destination and
    /// destination_position. A point within 0.1 of the world origin therefore counts as no
    /// destination.
    /// </summary>
    Vector3 origin;
    /// <summary>
    /// Point chosen by walk_toward_point. Update ends that walk on arrival or on overshoot.
    /// </summary>
    Vector3 destination_position;
    /// <summary>
    /// Skill that is cast automatically once an auto-walk brings sc1_target within dist_to_enemy.
    /// </summary>
    Item last_item;
    Vector3 last_position;
    /// <summary>
    /// Range the current skill auto-walk must reach, or -1 when no such walk is running.
    /// </summary>
    float dist_to_enemy = -1f;

    public Item fireshot_skill;
    public Item lightning_skill;
    public Item firebomb_skill;
    public Item meteor_skill;

    public Text[] attributes_text;

    public float sound_volume = 1;
    public AudioClip fireball_sound;

    /// <summary>
    /// Seconds during which the character cannot walk. Turning still works while it runs.
    /// </summary>
    public float freeze_timer;
    public float freeze_monster_timer;
    /// <summary>
    /// Remaining seconds of a damage-over-time effect. Each whole second crossed costs a fifth of
    /// hp_max.
    /// </summary>
    public float web_attack_timer; 

    public bool holdPosition = false; 
    public bool autoShoot = false; 
    public bool invincible = false; 
    public bool MonsterNonAggressive = false; 

    /// <summary>
    /// Seconds since the last auto-shoot target check, wrapping back to zero at 5.
    /// </summary>
    float searchMonsterDelay = 0f; 

    /// <summary>
    /// Position captured when hold is switched on. Update pins the character to it.
    /// </summary>
    Vector3 holdPositionValue; 

    /// <summary>
    /// Indices into the monster array of up to ten candidates for attackClosestTarget. Its size
    /// matches that cap.
    /// </summary>
    private int[] index_array;
    private float particle1_timer = 0f; 
    private int spare_counter = 0;
    /// <summary>
    /// Makes displayCage run only once, at the first level of 6 or higher.
    /// </summary>
    private bool cage_displayed = false; 

    void Start()
    {
        // Components are looked up by object name, so the scene must contain soldier, MyTiger and
        // three LightningBolt objects. The bolts stay hidden until Lightning is cast.
        scri = GameObject.Find("soldier").GetComponent(typeof(script2)) as script2;
        mytiger = GameObject.Find("MyTiger").GetComponent(typeof(MyTiger)) as MyTiger;
        lightning_bolt = GameObject.Find("LightningBolt").GetComponent(typeof(LightningBoltScript)) as LightningBoltScript;
        lightning_bolt.gameObject.SetActive(false);
        lightning_bolt2 = GameObject.Find("LightningBolt2").GetComponent(typeof(LightningBoltScript)) as LightningBoltScript;
        lightning_bolt2.gameObject.SetActive(false);
        lightning_bolt3 = GameObject.Find("LightningBolt3").GetComponent(typeof(LightningBoltScript)) as LightningBoltScript;
        lightning_bolt3.gameObject.SetActive(false);
      
        // Starting stats overwrite any inspector values, and lvl_up scales from these.
        index_array = new int[10]; 
        attack = 12;
        defense = 15;
        hp_max = 25;
        hp = 25;
        mp_max = 20;
        mp = 20;
        text_hp.text = hp + " / " + hp_max;
        text_mp.text = mp + " / " + mp_max;
        angle.x = 0;
        angle.y = 0;
        angle.z = 0;
        lvl = 1;
        text_lvl.text = "Lvl: " + lvl;
        speed = 0.25f;
        player_stat_x = hp_bar.position.x;
        dead = false;
        
        // Both destinations start at the origin marker, meaning no auto-walk is pending.
        origin = new Vector3(0f, 0F, 0f);
        destination = new Vector3(0f, 0F, 0f);

        attributes_text[0].text = "Lvl: " + lvl;
        attributes_text[1].text = "HP Max: " + hp_max;
        attributes_text[2].text = "MP Max: " + mp_max;
        attributes_text[3].text = "Attack: " + attack;
        attributes_text[4].text = "Defense: " + defense;
    }

    /// <summary>
    /// Only objects whose name contains Bullet and whose Bullet.which_one is non-zero hurt the
    /// character. use_item tags the player's own gun shot with 0.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.name.Contains("Bullet"))
        {
            if (col.gameObject.GetComponent<Bullet>().which_one != 0)
            {
                // While script2's star_counter is positive, the bullet is destroyed without doing
                // damage.
                if (scri.star_counter > 0)
                {
                    Destroy(col.gameObject);
                    return; 
                }

                // Flat damage that grows with max health through integer division: hp_max 25 gives
                // 2 + 0 = 2, and hp_max 60 gives 2 + 2 = 4.
                int damage = 2 + hp_max / 30; 
                hp -= damage;

                // With invincibility on, a lethal hit leaves 1 hp instead, so update() never sees
                // zero.
                if (invincible && hp <= 0) 
                {
                    hp = 1; 
                }

                text_hp.text = hp + " / " + hp_max;
                hp_bar.sizeDelta = new Vector2(player_stat_length * hp / hp_max, 15);
                update();
                Destroy(col.gameObject);
            }
        }
    }

    /// <summary>
    /// Applies a melee hit from enemy, and does nothing while star_counter is positive. The damage
    /// shrinks as defense rises relative to the enemy's attack.
    /// </summary>
    public void get_damage(Penguin enemy)
    {
        if (scri.star_counter > 0)
        {
            return;
        }

        if (enemy)
        {
            // Damage is attack squared over attack plus defense, rounded up. Attack 12 against
            // defense 15 gives 144 / 27 = 5.33, so 6 hp, while attack 10 gives exactly 100 / 25 =
            // 4.
            double d = (double)(enemy.attack * enemy.attack) / (enemy.attack + defense);
            int damage = (int)d;

            if (d > damage)
            {
                damage++;
            }

            hp -= damage;

            if (invincible && hp <= 0) 
            {
                hp = 1; 
            }

            text_hp.text = hp + " / " + hp_max;
            hp_bar.sizeDelta = new Vector2(player_stat_length * hp / hp_max, 15);
        }
        // Runs even when enemy is null, so hp at or below zero still leads to death.
        update();
    }

    /// <summary>
    /// Clamps hp at zero. The first time hp reaches zero it sets dead and calls
    /// script2.character_died, and the dead flag blocks repeat calls until respawn clears it.
    /// </summary>
    public void update()
    {

        if (hp <= 0)
        {
            hp = 0; 

            if (dead)
            {
                return; 
            }

            dead = true;
            scri.character_died();
        }
    }

    /// <summary>
    /// Redraws all three bars and texts from the current values. The exp part shows progress within
    /// the current level: 50 exp between thresholds 36 and 108 reads 14/72.
    /// </summary>
    public void update_hp_mp_exp()
    {
        text_hp.text = hp + " / " + hp_max;
        hp_bar.sizeDelta = new Vector2(player_stat_length * hp / hp_max, 15);
        text_mp.text = mp + " / " + mp_max;
        mp_bar.sizeDelta = new Vector2(player_stat_length * mp / mp_max, 15);
        text_exp.text = exp - old_lvl_exp + "/" + (next_lvl_exp - old_lvl_exp);
        exp_bar.sizeDelta = new Vector2(player_stat_length * (exp - old_lvl_exp) / (next_lvl_exp - old_lvl_exp), 15);
    }

    void Update()
    {

        // Nothing runs, not even the timers, until scri.nickname holds text.
        if (scri.nickname == "")
        {
            return;
        }

        // Cooldown and recovery count down without a floor, and only their sign is checked below.
        timer += Time.deltaTime;
        cooldown_timer -= Time.deltaTime;
        recovery_timer -= Time.deltaTime;

        if (freeze_timer > 0)
        {
            freeze_timer -= Time.deltaTime;
        }

        if (freeze_monster_timer > 0)
        {
            freeze_monster_timer -= Time.deltaTime;
        }

        // In testing, the s key respawns the character. The check comes before the dead return, so
        // it also revives a dead character.
        if (scri.testing_phase)
        {
            if (Input.GetKeyUp("s"))
            {
                respawn();
            }
        }

        if (dead)  // stop all activity 
        {
            return;
        }

        // Every 5 seconds, regenerates a twentieth of each maximum through integer division.
        // hp_max 25 and mp_max 20 both give 1 point per tick.
        if (recovery_timer <= 0)
        {
            hp += hp_max / 20;

            if (hp > hp_max)
            {
                hp = hp_max;
            }

            mp += mp_max / 20;

            if (mp > mp_max)
            {
                mp = mp_max;
            }

            update_hp_mp_exp();
            recovery_timer = 5;
        }

        if (web_attack_timer > 0)
        {
            // Compares the whole-second parts before and after the decrement, so a tick fires each
            // time the timer crosses an integer. A timer starting at 3.2 ticks at 3, 2 and 1,
            // three hits in all. The step from 0.x to below zero truncates to 0 both times and
            // does not tick.
            int before = (int)web_attack_timer; 
            web_attack_timer -= Time.deltaTime;
            int after = (int)web_attack_timer;

            if (before > after)
            {
                hp -= hp_max / 5;

                // The web cannot kill: hp stops at 1 and the effect ends early.
                if (hp <= 1)
                {
                    hp = 1;
                    web_attack_timer = 0;
                }

                text_hp.text = hp + " / " + hp_max;
                hp_bar.sizeDelta = new Vector2(player_stat_length * hp / hp_max, 15);
                update();
            }
        }

        // Snaps back to the held spot before this frame's step, so each frame's movement is undone
        // on the next frame.
        if (holdPosition)
        {           
            transform.position = holdPositionValue; 
        }

        float step_z, step_x;
        // Keeps only the yaw, so tilts from physics do not build up.
        transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0));

        // Key presses and releases change flags only while neither the chat field nor script2's
        // friend field has focus.
        if (Input.GetKeyDown("w") || Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (chat_field.isFocused == false && scri.friend_field.isFocused == false)
            {
                w_pressed = true;
                GetComponent<Animator>().SetInteger("SoldierAnimState", 1);
            }
        }

        if (Input.GetKeyDown("a") || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            if (chat_field.isFocused == false && scri.friend_field.isFocused == false)
            {
                a_pressed = true;
            }
        }

        if (Input.GetKeyDown("d") || Input.GetKeyDown(KeyCode.RightArrow))
        {
            if (chat_field.isFocused == false && scri.friend_field.isFocused == false)
            {
                d_pressed = true;
            }
        }

        if (Input.GetKeyDown(KeyCode.Space) && chat_field.isFocused == false && scri.friend_field.isFocused == false)
        {
            space_pressed = true;
        }

        if (Input.GetKeyUp("w") || Input.GetKeyUp(KeyCode.UpArrow))
        {
            if (chat_field.isFocused == false && scri.friend_field.isFocused == false)
            {
                w_pressed = false;
                GetComponent<Animator>().SetInteger("SoldierAnimState", 0);
                // Releasing forward also cancels a walk started by walk_toward_point.
                destination_position = origin;
                auto_walk = false;
            }
        }

        if (Input.GetKeyUp("a") || Input.GetKeyUp(KeyCode.LeftArrow))
        {
            if (chat_field.isFocused == false && scri.friend_field.isFocused == false)
            {
                a_pressed = false;
            }
        }

        if (Input.GetKeyUp("d") || Input.GetKeyUp(KeyCode.RightArrow))
        {
            if (chat_field.isFocused == false && scri.friend_field.isFocused == false)
            {
                d_pressed = false;
            }
        }

        if (Input.GetKeyUp(KeyCode.Space))
        {
            if (chat_field.isFocused == false && scri.friend_field.isFocused == false)
            {
                space_pressed = false;
            }
        }

        offset = 0;
        // Walking comes from a held forward key or an auto-walk. Otherwise the step is zero.
        if (w_pressed || auto_walk)
        {
            speed_ = speed;
            // Sprint multiplies speed by a factor chosen by script2.speed_boost from 1 to 5: 1.3,
            // 1.55, 1.8, 2.37 or 3. Any other value leaves plain speed.
            if (space_pressed)
            {
                if (scri.speed_boost == 1)
                {
                    speed_ = speed * 1.3f;
                }
                if (scri.speed_boost == 2)
                {
                    speed_ = speed * 1.55f;
                }
                if (scri.speed_boost == 3)
                {
                    speed_ = speed * 1.8f;
                }
                if (scri.speed_boost == 4)
                {
                    speed_ = speed * 2.37f;
                }
                if (scri.speed_boost == 5)
                {
                    speed_ = speed * 3f;
                }
            }

            // Star time multiplies again by 1.8, on top of sprint, and freeze then overrides
            // everything with zero.
            if (scri.star_counter > 0)
            {
                speed_ *= 1.8f;
            }

            if (freeze_timer > 0)
            {
                speed_ = 0; // not going to walk when freezed 
            }
        }
        else
        {
            speed_ = 0;
        }

        // Turning runs at 3 * 30 = 90 degrees per second whatever the frame rate, and keys_swapped
        // mirrors a and d. Any turn cancels double_click auto-fire.
        if (a_pressed)
        {

            if (!scri.keys_swapped)
            {
                turn -= 3f * Time.deltaTime * 30f;
                angle.y = -3f * Time.deltaTime * 30;
            }
            else
            {
                turn += 3f * Time.deltaTime * 30f;
                angle.y = 3f * Time.deltaTime * 30;
            }

            double_click = false;
        }

        if (d_pressed)
        {
            if (!scri.keys_swapped)
            {
                turn += 3f * Time.deltaTime * 30f;
                angle.y = 3f * Time.deltaTime * 30;
            }
            else
            {
                turn -= 3f * Time.deltaTime * 30f;
                angle.y = -3f * Time.deltaTime * 30;
            }

            double_click = false;
        }

        transform.eulerAngles = new Vector3(0, turn, 0);

        // In testing, the j key sets exp to the threshold and adds 1. This forces exactly one
        // level-up, because the new threshold is higher.
        if (scri.testing_phase)
        {
            if (Input.GetKeyUp("j"))
            {
                exp = next_lvl_exp;
                update_exp(1);
            }
        }

        // Every 5 seconds with autoShoot on, picks a new target when there is none or when the
        // current one is more than 40 units away.
        if (searchMonsterDelay < 5f) {
            searchMonsterDelay += Time.deltaTime; 
        }
        else {
            searchMonsterDelay = 0f; 
            if (autoShoot) {
                if (sc1_target == null) {
                    attackClosestTarget(); 
                }
                else {
                    // monster might be far away 
                    float dist = Vector3.Distance(transform.position, sc1_target.transform.position);

                    if (dist > 40) {
                        attackClosestTarget(); 
                    }
                }
            }
        }

        // Steps along the heading with x = sin and z = cos of the yaw, scaled so that speed_ is
        // the distance per frame at 30 fps. A yaw of 90 moves speed_ along +x only.
        step_z = speed_ * Mathf.Cos(Mathf.PI * transform.rotation.eulerAngles.y / 180f) * Time.deltaTime * 30f;
        step_x = speed_ * Mathf.Sin(Mathf.PI * transform.rotation.eulerAngles.y / 180f) * Time.deltaTime * 30f;
        // last_position lets the point-walk check below detect overshoot.
        last_position = transform.position; // remember the current location before moving

        transform.position += new Vector3(step_x, 0, step_z);

        // Falling below y = -30 kills the character, using the same once-only dead flag as
        // update().
        if(transform.position.y < -30){
            if (dead)
            {
                return;
            }

            dead = true;
            hp = 0;
            update_hp_mp_exp();
            scri.character_died();
        }

        // Moves each flying Fireshot copy 0.8 units per 30-fps frame toward the Fireshot item's
        // target. Within 3 units the copy is removed and the target takes attack plus the item's
        // attack_power. If that target is gone, all copies are removed.
        for (int i = 1; i < 20; i++)
        {

            if (fireshot_skill.target == null)
            {
                if (fireshot_particle[i])
                {
                    Destroy(fireshot_particle[i].gameObject);
                    fireshot_particle[i] = null;
                }

                continue;
            }

            if (fireshot_particle[i])
            {
                float particle_z, particle_x;

                fireshot_particle[i].transform.LookAt(fireshot_skill.target.transform.position);
                particle_z = (float)(0.8 * Mathf.Cos(Mathf.PI * fireshot_particle[i].transform.rotation.eulerAngles.y / 180f) * Time.deltaTime * 30d);
                particle_x = (float)(0.8 * Mathf.Sin(Mathf.PI * fireshot_particle[i].transform.rotation.eulerAngles.y / 180f) * Time.deltaTime * 30d);

                fireshot_particle[i].transform.position += new Vector3(particle_x, 0, particle_z);

                // check if reached the target 
                if (Vector3.Distance(fireshot_particle[i].transform.position, fireshot_skill.target.transform.position) < 3)
                {
                    Destroy(fireshot_particle[i].gameObject);
                    fireshot_particle[i] = null;
                    fireshot_skill.target.damage(attack + fireshot_skill.attack_power, 1);
                }
            }
        }

        if (double_click)
        {
            if (sc1_target != null)
            {
                transform.LookAt(new Vector3(sc1_target.transform.position.x, transform.position.y, sc1_target.transform.position.z));
                angle = transform.rotation.eulerAngles;
                // Copies the facing into turn, because the heading is rewritten from turn every
                // frame and the LookAt would otherwise be lost.
                turn = transform.rotation.eulerAngles.y;
                GameObject gun_object = GameObject.Find("Gun");

                if (gun_object)
                {
                    use_item(gun_object.GetComponent(typeof(Item)) as Item);
                }
            }
        }

        // A point walk ends when a or d is held, when the character is farther away than on the
        // last frame (overshoot), or when it is within 0.4 units. The idle animation is set only
        // if forward is not held.
        if (Vector3.Distance(destination_position, origin) > 0.1f)
        {
            float current_to_destination; 
            float last_distance = Vector3.Distance(destination_position, last_position); 
            current_to_destination = Vector3.Distance(destination_position, transform.position); 

            // if a_pressed or d_pressed quit 
            if ((a_pressed || d_pressed) || (current_to_destination > last_distance))  
            {
                destination_position = origin;
                auto_walk = false; 

                if (!w_pressed)
                {
                    GetComponent<Animator>().SetInteger("SoldierAnimState", 0);
                }
            }
            else if (Vector3.Distance(destination_position, transform.position) < 0.4)
            {
                destination_position = origin;
                auto_walk = false;

                if (!w_pressed)
                {
                    GetComponent<Animator>().SetInteger("SoldierAnimState", 0);
                }
            }
        }

        // Skill walk: it stops if the target is gone or a or d is held. Otherwise it faces the
        // target, casts last_item once within dist_to_enemy, or re-aims the destination.
        if (Vector3.Distance(destination, origin) > 0.1f)
        {
            if (sc1_target == null || a_pressed || d_pressed)
            {
                dist_to_enemy = -1;
                destination = origin;
                auto_walk = false;

                if (!w_pressed)
                {
                    GetComponent<Animator>().SetInteger("SoldierAnimState", 0);
                }
            }
            else
            {
                transform.LookAt(new Vector3(sc1_target.transform.position.x, transform.position.y, sc1_target.transform.position.z));
                angle = transform.rotation.eulerAngles;
                turn = transform.rotation.eulerAngles.y;

                // check if close enough 
                if (close_enough(dist_to_enemy))
                {                   
                    dist_to_enemy = -1;
                    destination = origin;
                    auto_walk = false;

                    if (!w_pressed)
                    {
                        GetComponent<Animator>().SetInteger("SoldierAnimState", 0);
                    }

                    use_item(last_item);
                }
                else {
                    float distance = Vector3.Distance(transform.position, sc1_target.transform.position);

                    // get point the distance before melee 
                    float d = (1 - dist_to_enemy / distance);
                    // Keeps the stop point dist_to_enemy short of the moving target. A distance of
                    // 50 and a range of 20 give d = 0.6, a point 30 units along the line.
                    Vector3 diff = sc1_target.transform.position - transform.position;
                    diff *= d;
                    destination = transform.position + diff;
                }
            }
        }
    }

    /// <summary>
    /// Returns the character to (0, 3, 0) with zero velocity and rotation, full hp and mp, no keys
    /// held and no target, and hides the enemy panel and any RayCastObject. Music volume becomes
    /// 0.6 when script2.beethoven is set and 0.3 otherwise. Level, experience and stats are kept.
    /// </summary>
    public void respawn() {
        transform.position = new Vector3(0, 3f, 0);
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        rb.velocity = new Vector3(0f, 0f, 0f);
        rb.angularVelocity = new Vector3(0f, 0f, 0f);
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        turn = 0f;
        speed_ = speed;
        dead = false;
        hp = hp_max;
        mp = mp_max;
        w_pressed = a_pressed = s_pressed = d_pressed = space_pressed = auto_walk = false;
        GetComponent<Animator>().SetInteger("SoldierAnimState", 0);
        sc1_target = null;
        scri.enemy_field.SetActive(false);
        update_hp_mp_exp();

        // GameObject.Find returns only active objects, so this hides the object only while it is
        // shown.
        if (GameObject.Find("RayCastObject")) {
            GameObject.Find("RayCastObject").SetActive(false);
        }

        if (scri.beethoven)
        {
            scri.m_MyAudioSource.volume = 0.6f;
        }
        else
        {
            scri.m_MyAudioSource.volume = 0.3f;
        }
    }

    /// <summary>
    /// Adds experience, redraws the bar and levels up when the total reaches next_lvl_exp. lvl_up
    /// calls back with 0, so a large gain can chain several level-ups.
    /// </summary>
    public void update_exp(int exp_)
    {
        Debug.Log("EXP: " + exp_);
        exp += exp_;
        text_exp.text = exp - old_lvl_exp + "/" + (next_lvl_exp - old_lvl_exp);
        exp_bar.sizeDelta = new Vector2(player_stat_length * (exp - old_lvl_exp) / (next_lvl_exp - old_lvl_exp), 15);

        if (exp >= next_lvl_exp)
        {
            lvl_up();
        }        
    }

    /// <summary>
    /// Applies one level. Attack is multiplied by 1.15 and defense by 1.2, and speed by 1.05 while
    /// the old level is 20 or lower. It then raises the thresholds and maxima, refills hp and mp,
    /// updates the texts and notifies MyTiger and script2.
    /// </summary>
    private void lvl_up()
    {
        attack *= 1.15f;
        defense *= 1.2f;

        if (lvl <= 20)
        {
            speed *= 1.05f;
        }

        lvl++;
        mytiger.lvl_up(); 
        old_lvl_exp = next_lvl_exp;
        // The cast covers the whole sum before the times 3. Reaching level 2 adds (int)(3^3.5 *
        // 0.2 + 10 + 5) * 3 = (int)24.35 * 3 = 72, so the threshold goes from 36 to 108.
        next_lvl_exp += (int)(Mathf.Pow(lvl + 1, 3.5f) * 0.2 + 5 * lvl + 5) * 3;

        Debug.Log("Reached Lvl " + lvl + "  Next exp: " + next_lvl_exp);
        text_lvl.text = "Lvl:" + lvl;
        // From hp_max 25 this gives (int)33.25 = 33, and mp_max 20 gives (int)25.1 = 25.
        // Truncation keeps both values whole.
        hp_max = (int)(hp_max * 1.25 + 2);
        hp = hp_max;
        text_hp.text = hp + " / " + hp_max;
        hp_bar.sizeDelta = new Vector2(player_stat_length * hp / hp_max, 15);
        mp_max = (int)(mp_max * 1.255f);
        mp = mp_max;
        text_mp.text = mp + " / " + mp_max;
        mp_bar.sizeDelta = new Vector2(player_stat_length * mp / mp_max, 15);
        Debug.Log("Lvl Up " + speed);

        // script2 gets a call on reaching level 10. It gets another, guarded by cage_displayed, at
        // the first level of 6 or higher.
        if (lvl == 10)
        {
            scri.displayNewLvlQR();
        }

        if (lvl >= 6 && !cage_displayed)
        {
            scri.displayCage();
            cage_displayed = true;
        }

        attributes_text[0].text = "Lvl: " + lvl;
        attributes_text[1].text = "HP Max: " + hp_max;
        attributes_text[2].text = "MP Max: " + mp_max;
        attributes_text[3].text = "Attack: " + (int)attack;
        attributes_text[4].text = "Defense: " + (int)defense;
        // Rechecks with no added experience, so leftover exp can trigger the next level.
        update_exp(0);
    }

    /// <summary>
    /// Copies script2's selected enemy into sc1_target, then reports whether a target exists and
    /// the shared cooldown has run out. use_gun makes the same test on the existing sc1_target
    /// without copying.
    /// </summary>
    public bool use_fireball()
    {
        sc1_target = scri.enemy_selected;

        if (sc1_target == null)
        {
            return false;
        }

        if (cooldown_timer <= 0)
        {
            return true;
        }

        return false;
    }

    public bool use_gun()
    {
        if (sc1_target == null)
        {
            return false;
        }

        if (cooldown_timer <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the remaining count after a potion, -2 after the gun or a skill was handled (cast or
    /// walk started), and -1 otherwise. Fireshot differs: it returns -2 only when a copy is
    /// launched, and starting a walk or finding slots 1 to 19 all busy ends at -1.
    /// </summary>
    public int use_item(Item item)
    {
        // Potions need only item.is_ready and a stock above zero, not the cooldown. They restore
        // 10, 40 or 150 and are capped at the maximum.
        if (item.is_ready())
        {
            if (item.name == "hp1" && hp1 > 0)
            {
                hp1--;
                Debug.Log("hp1 " + hp1);
                hp += 10;

                if (hp > hp_max) hp = hp_max;
                item.item_used();
                update_hp_mp_exp();                
                return hp1;
            }

            if (item.name == "hp2" && hp2 > 0)
            {
                hp2--;
                Debug.Log("hp2 " + hp2);
                hp += 40;
                if (hp > hp_max) hp = hp_max;
                item.item_used();
                update_hp_mp_exp();                
                return hp2;
            }

            if (item.name == "hp3" && hp3 > 0)
            {
                hp3--;
                Debug.Log("hp3 " + hp3);
                hp += 150;

                if (hp > hp_max) hp = hp_max;
                item.item_used();
                update_hp_mp_exp();                
                return hp3;
            }

            if (item.name == "mp1" && mp1 > 0)
            {
                mp1--;
                Debug.Log("mp1 " + mp1);
                mp += 10;
                if (mp > mp_max) mp = mp_max;
                item.item_used();
                update_hp_mp_exp();                
                return mp1;
            }

            if (item.name == "mp2" && mp2 > 0)
            {
                mp2--;
                Debug.Log("mp2 " + mp2);
                mp += 40;
                if (mp > mp_max) mp = mp_max;
                item.item_used();
                update_hp_mp_exp();                
                return mp2;
            }

            if (item.name == "mp3" && mp3 > 0)
            {
                mp3--;
                Debug.Log("mp3 " + mp3);
                mp += 150;

                if (mp > mp_max) mp = mp_max;
                item.item_used();
                update_hp_mp_exp();                
                return mp3;
            }
        }

        // The gun and all skills share cooldown_timer and also need item.is_ready.
        if (cooldown_timer <= 0 && item.is_ready())
        {
            if (item.name == "Gun")
            {
                cooldown_timer = item.time_to_use;

                // Tags the scene object named Bullet with which_one 0. OnCollisionEnter takes no
                // damage from bullets tagged this way.
                Bullet bullet = GameObject.Find("Bullet").GetComponent(typeof(Bullet)) as Bullet;
                bullet.which_one = 0; 
                Instantiate(dummy_bullet);

                item.item_used();
                return -2;
            }

            // Every skill below needs a selected enemy, which becomes sc1_target.
            if (scri.enemy_selected == null)
            {
                return -1;
            }

            sc1_target = scri.enemy_selected;

            // A skill with too little mp falls through to -1. When the target is out of range, the
            // item is stored and an auto-walk starts, and Update casts it on arrival.
            if (item.name == "Firebomb" && mp >= item.mp)
            {
                if ((close_enough(item.max_distance)))
                {
                    particle1.transform.position = sc1_target.transform.position + new Vector3(0, 5f, 0);
                    particle1.Play();
                    ParticleSystem.EmissionModule em = particle1.emission;
                    AudioSource.PlayClipAtPoint(fireball_sound, camera.transform.position + new Vector3(0, 2.5f, 0));
                    em.enabled = true;

                    cooldown_timer = item.time_to_use;
                    item.item_used();
                    mp -= item.mp;
                    text_mp.text = mp + " / " + mp_max;
                    mp_bar.sizeDelta = new Vector2(player_stat_length * mp / mp_max, 15);
                    transform.LookAt(new Vector3(sc1_target.transform.position.x, transform.position.y, sc1_target.transform.position.z));
                    turn = transform.rotation.eulerAngles.y;
                }
                else
                {
                    dist_to_enemy = item.max_distance;
                    walk_toward_enemy(item.max_distance);
                    last_item = item;
                }

                return -2;
            }

            if (item.name == "Lightning" && mp >= item.mp)
            {
                // Lightning tests with > rather than close_enough's <, so at exactly max_distance
                // it casts while the other skills walk.
                if (Vector3.Distance(transform.position, sc1_target.transform.position) > item.max_distance)
                {
                    dist_to_enemy = item.max_distance;
                    walk_toward_enemy(item.max_distance);
                    last_item = item;
                }
                else
                {
                    // The first bolt goes to sc1_target, and search_second_target may chain bolts
                    // to two more monsters.
                    lightning_bolt.gameObject.SetActive(true);
                    lightning_bolt.EndObject = sc1_target.gameObject;

                    sc2_target = sc3_target = null;
                    search_second_target();

                    cooldown_timer = item.time_to_use;
                    item.item_used();
                    mp -= item.mp;
                    text_mp.text = mp + " / " + mp_max;
                    mp_bar.sizeDelta = new Vector2(player_stat_length * mp / mp_max, 15);
                }

                return -2;
            }

            if (item.name == "Meteor" && mp >= item.mp)
            {
                if ((close_enough(item.max_distance)))
                {
                    // Meteor spawns a fresh copy of meteor_object 5 units above the target.
                    GameObject meteor = Instantiate(meteor_object) as GameObject;
                    meteor.transform.position = sc1_target.transform.position + new Vector3(0, 5f, 0);
                    meteor.SetActive(true);

                    cooldown_timer = item.time_to_use;
                    item.item_used();
                    mp -= item.mp;
                    text_mp.text = mp + " / " + mp_max;
                    mp_bar.sizeDelta = new Vector2(player_stat_length * mp / mp_max, 15);
                }
                else
                {
                    dist_to_enemy = item.max_distance;
                    walk_toward_enemy(item.max_distance);
                    last_item = item;
                }

                return -2;
            }

            if (item.name == "Fireshot" && mp >= item.mp)
            {
                if ((close_enough(item.max_distance)))
                {                    
                    // Uses the first empty slot from 1 to 19, since slot 0 is the template.
                    for (int i = 1; i < 20; i++)
                    {
                        if (fireshot_particle[i] == null)
                        {
                            fireshot_particle[i] = Instantiate(fireshot_particle[0]) as ParticleSystem;
                            fireshot_particle[i].transform.position = new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z);
                            fireshot_particle[i].transform.LookAt(sc1_target.transform.position);
                            fireshot_particle[i].Play();

                            ParticleSystem.EmissionModule em = fireshot_particle[i].emission;
                            em.enabled = true;

                            cooldown_timer = item.time_to_use;
                            item.item_used();
                            mp -= item.mp;
                            text_mp.text = mp + " / " + mp_max;
                            mp_bar.sizeDelta = new Vector2(player_stat_length * mp / mp_max, 15);

                            return -2;
                        }
                    }
                }
                else
                {
                    dist_to_enemy = item.max_distance;
                    walk_toward_enemy(item.max_distance);
                    last_item = item;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns true when sc1_target is strictly closer than target_distance. With no target it logs
    /// and returns true.
    /// </summary>
    bool close_enough(float target_distance)
    {
        if (sc1_target == null)
        {
            Debug.Log("Error in Character.cs walk_towards_enemy(); sc1_target is null.");
            return true;
        }

        if (Vector3.Distance(transform.position, sc1_target.transform.position) < target_distance)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Starts an auto-walk to the point target_distance short of sc1_target, facing it, but only
    /// when the target is farther than that. A distance of 40 and a range of 10 put the stop point
    /// 30 units along the line. Update keeps re-aiming the point and casts on arrival.
    /// </summary>
    private void walk_toward_enemy(float target_distance)
    {
        if (sc1_target == null)
        {
            Debug.Log("Error in Character.cs walk_towards_enemy(); sc1_target is null.");
            return;
        }

        float distance = Vector3.Distance(transform.position, sc1_target.transform.position);

        if (distance > target_distance)
        {
            float d = (1 - target_distance / distance);
            Vector3 diff = sc1_target.transform.position - transform.position;
            diff *= d;
            destination = transform.position + diff;
            auto_walk = true;
            GetComponent<Animator>().SetInteger("SoldierAnimState", 1);
            transform.LookAt(new Vector3(sc1_target.transform.position.x, transform.position.y, sc1_target.transform.position.z));
            angle = transform.rotation.eulerAngles;
            turn = transform.rotation.eulerAngles.y;
        }
    }

    /// <summary>
    /// Starts a walk to the given point unless it is within 0.2 units. It drops the current target
    /// so the skill walk stops, and clears forward unless w is still held. A point that is too
    /// close is still stored, and Update ends that walk at once because it is within 0.4.
    /// </summary>
    public void walk_toward_point(Vector3 destination_position_)
    {
        float distance = Vector3.Distance(transform.position, destination_position_);
        destination_position = destination_position_;

        if (!Input.GetKey("w"))
        {
            w_pressed = false;
        }

        if (distance > 0.2f)
        {
            sc1_target = null; 
            auto_walk = true;
            GetComponent<Animator>().SetInteger("SoldierAnimState", 1);
            transform.LookAt(new Vector3(destination_position.x, transform.position.y, destination_position.z));
            angle = transform.rotation.eulerAngles;
            turn = transform.rotation.eulerAngles.y;
        }
    }

    /// <summary>
    /// Builds the Lightning chain. It finds the live, non-dummy monster at height 1.5 or lower
    /// nearest to sc1_target within 10 units, then the nearest such monster within 10 units of that
    /// one, excluding the first two. Each link found shows a bolt and is stored in sc2_target or
    /// sc3_target, and if the first link is missing the search stops.
    /// </summary>
    void search_second_target()
    {
        Penguin[] monsters = (Penguin[])FindObjectsOfType(typeof(Penguin));
        int small_index = -1;
        // Start value larger than any accepted distance, which is always below 10.
        float small_distance = 1000000;

        for (int i = 0; i < monsters.Length; i++)
        {
            if (monsters[i].hp <= 0 || monsters[i].dummy || monsters[i].transform.position.y > 1.5f || monsters[i] == sc1_target)
            {
                continue;
            }

            float target_distance = Vector3.Distance(monsters[i].transform.position, sc1_target.transform.position);

            if (target_distance < 10)
            {
                if (target_distance < small_distance)
                {
                    small_index = i;
                    small_distance = target_distance;
                }
            }
        }

        if (small_index >= 0)
        {
            lightning_bolt2.StartObject = sc1_target.gameObject;
            lightning_bolt2.EndObject = monsters[small_index].gameObject;
            lightning_bolt2.gameObject.SetActive(true);
            sc2_target = monsters[small_index];
        }
        else
        {
            return;
        }

        // find the second small target 
        float second_small_distance = 1000000;
        int second_small_index = -1;

        for (int i = 0; i < monsters.Length; i++)
        {
            if (monsters[i].hp <= 0 || monsters[i].dummy || monsters[i].transform.position.y > 1.5f || monsters[i] == sc1_target || monsters[i] == sc2_target)
            {
                continue;
            }


            float target_distance = Vector3.Distance(monsters[i].transform.position, monsters[small_index].transform.position);

            if (target_distance < 10)
            {
                if (target_distance < second_small_distance)
                {
                    second_small_index = i;
                    second_small_distance = target_distance;
                }
            }
        }

        if (second_small_index >= 0)
        {
            lightning_bolt3.StartObject = monsters[small_index].gameObject;
            lightning_bolt3.EndObject = monsters[second_small_index].gameObject;
            lightning_bolt3.gameObject.SetActive(true);
            sc3_target = monsters[second_small_index];
        }

        Debug.Log("Small " + small_index + " " + small_distance + "    3. " + second_small_index + "  " + second_small_distance);
    }    

    /// <summary>
    /// Toggles hold. Switching it on records the current position that Update pins the character
    /// to.
    /// </summary>
    public void changeHoldPosition()
    {
        if (holdPosition)
        {
            holdPosition = false; 
        }
        else
        {
            holdPosition = true; 
            holdPositionValue = transform.position; 
        }
    }

    /// <summary>
    /// Flips autoShoot, which Update checks every 5 seconds.
    /// </summary>
    public void changeAutoShoot()
    {
        if (autoShoot)
        {
            autoShoot = false;
        }
        else
        {
            autoShoot = true;
        }
    }

    /// <summary>
    /// Toggles invincibility, which makes a lethal hit leave 1 hp.
    /// </summary>
    public void changeInvincible()
    {
        if (invincible)
        {
            invincible = false;
        }
        else
        {
            invincible = true;
        }
    }

    /// <summary>
    /// Flips MonsterNonAggressive, which nothing in this class reads.
    /// </summary>
    public void changeMonsterNonAggressive()
    {
        if (MonsterNonAggressive)
        {
            MonsterNonAggressive = false;
        }
        else
        {
            MonsterNonAggressive = true;
        }
    }

    /// <summary>
    /// Chooses at random, not by distance, among up to ten eligible monsters within 70 units: hp
    /// not zero, not dummy, free, and at height 1.5 or lower. Only the first ten found are kept.
    /// The pick becomes both sc1_target and script2's selection, double_click starts auto-fire and
    /// the enemy panel is shown. With no candidate, sc1_target stays null.
    /// </summary>
    public void attackClosestTarget() {
        sc1_target = null; // find new monster if possible

        Penguin[] monsters = (Penguin[])FindObjectsOfType(typeof(Penguin));
        Debug.Log("Search Enemy, found " + monsters.Length);
        int counter = 0;

        for (int i = 0; i < monsters.Length; i++)
        {
            if (monsters[i].hp == 0 || monsters[i].dummy || !monsters[i].free || monsters[i].transform.position.y > 1.5f)
            {
                continue;
            }

            if (Vector3.Distance(monsters[i].transform.position, transform.position) < 70)
            {
                if (counter < 10)
                {
                    index_array[counter] = i;
                    counter++;
                }
            }
        }

        if (counter > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so num is always a filled
            // index.
            int num = UnityEngine.Random.Range(0, counter);
            sc1_target = scri.enemy_selected = monsters[index_array[num]];
            double_click = true;
            scri.update_enemy_hp();
            scri.enemy_field.SetActive(true);
        }
    }
}
