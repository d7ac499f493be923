/*
 * Drives one roaming creature whose kind comes from the type string: Start gives it that kind's
 * stats, speeds and a random spawn point, and Update runs its behaviour each frame. A creature
 * first rises out of the ground for half a second, then picks a target: the soldier (main_char) or
 * the tiger. The choice rests on distance, range, aggressiveness and the got_shot timers that
 * damage sets. With no target it wanders between random destinations or walks out of its spawn
 * area until free is set. With a target it chases, attacks on a cooldown and moves along its
 * facing. damage and OnCollisionEnter lower hp, refresh both HP panes, award exp through cha and
 * destroy the object on death.
 */
using UnityEngine;
using UnityEngine.UI; 

public class Penguin : MonoBehaviour
{
	/// <summary>
	/// Found in Start on the object named soldier; supplies the attack used against this creature,
	/// the exp hand-out, and the dead, MonsterNonAggressive, freeze_monster_timer and autoShoot
	/// flags read here.
	/// </summary>
	protected Character cha;
	public script2 script2_;
    
    private Animator anim;              // Animator component attached to this gameobject.
    private float speed_ = 0.08f;       // Last registered speed.
    private float walk_speed = 0.08f;       // Walking movement speed.
    private float run_speed = 0.08f;       // Running movement speed.
    public Text hp_pane;
    public Text hp_pane2;
    public float x = 0;
    public float y = 0;
    public float z = 0;
    /// <summary>
    /// Step size per frame at a nominal 30 fps; Update switches it between 0, walk_speed and
    /// run_speed.
    /// </summary>
    public float speed = 0.7f;
    public GameObject gameobject;
    public GameObject main_char;
    public MyTiger mytiger;
    public Rigidbody rb;
    /// <summary>
    /// Stays false while the creature rises at spawn; the collider is enabled only once this turns
    /// true.
    /// </summary>
    private bool hatched = false;    
    private float hatch_counter = 0;

    public bool dummy_check = false;
    public bool dummy = false;

    float turn = 0.3f;
    bool a_pressed = false;
    bool hit = false;    
    public string type = "Penguin";
    /// <summary>
    /// Scratch Euler angles for Rotate; y is reassigned before each use.
    /// </summary>
    Vector3 angle = new Vector3 (0,0,0);

    public float attack = 25f;    
    public float defense = 27f;
    public int hp = 69;    
    public int hp_max = 70;
    public int lvl = 1;
    public int exp = 8;

    private int range = 20;

    /// <summary>
    /// Provocation timers in seconds: index 0 pulls the creature toward the soldier, index 1 toward
    /// the tiger; damage sets them to 5 and Update counts them down to 0.
    /// </summary>
    public float[] got_shot;
    /// <summary>
    /// While positive and the creature has no target, Update forces a running chase of the soldier
    /// and refreshes got_shot[0].
    /// </summary>
    public float angry = 0f;
    private bool aggressive = true;
    /// <summary>
    /// False while an animal must still leave its spawn area; wandering to random points only
    /// happens once it is true (Tiger excepted).
    /// </summary>
    public bool free = true;
    /// <summary>
    /// Seconds left before a new wander destination may be chosen.
    /// </summary>
    public float wait = 5f;
    private double cooldown = 2f;
    private double cooldown_timer = 0;
    public AudioClip audioData;
    public float audio_delay = 0;
    public AudioClip punch_clip;
    /// <summary>
    /// True only for Spider, Tiger and Minotaur; these set Animator states and land their hit after
    /// attack_delay instead of at once.
    /// </summary>
    private bool has_animation = false;
    /// <summary>
    /// Melee reach: an attack starts within this distance, and approach stops inside 0.75 of it.
    /// </summary>
    private float normal_distance = 2.5f;
    private float normal_y = 1f;    
    /// <summary>
    /// Negative while a non-animated creature plays its attack spin; Update adds deltaTime until it
    /// is back at or above 0.
    /// </summary>
    public float attack_turn = 0f;
    /// <summary>
    /// Countdown to the pending animated hit; 1000 serves as cancelled.
    /// </summary>
    float attack_delay = 0;
    private float attack_delay_ = 0;
    public Transform target;
    /// <summary>
    /// The zero vector means no destination; every test compares distance from the origin against
    /// 0.7.
    /// </summary>
    Vector3 destination = new Vector3(0,0,0);
    Vector3 last_position = new Vector3(0,0,0);
    /// <summary>
    /// Seconds of knockback left after a star hit; while positive a dead creature is kept alive for
    /// Update to destroy later.
    /// </summary>
    float star_used = 0f;

    /// <summary>
    /// Seconds of hidden mesh for the six basic types; copied from script2_ in Start and set to 5
    /// by the K key.
    /// </summary>
    public float invisible = 0f;
    private bool mesh_invisible = false;

    /// <summary>
    /// Finds the shared soldier and tiger components, then applies the stats and spawn region of
    /// the current type; the type blocks must run before the HP panes are written and the position
    /// is set.
    /// </summary>
    void Start()
    {
		cha = GameObject.Find ("soldier").GetComponent (typeof(Character)) as Character;
		script2_ = GameObject.Find ("soldier").GetComponent (typeof(script2)) as script2;        
        mytiger = GameObject.Find ("MyTiger").GetComponent (typeof(MyTiger)) as MyTiger;
        got_shot = new float[2];
        got_shot[0] = 0;
        got_shot[1] = 0;
        hatched = false;
        hatch_counter = 0;
        angle.x = 0;
        angle.y = 0;
        angle.z = 0;
        dummy = false;
        hit = false;
        // An object flagged dummy_check keeps its field defaults: it skips gravity, stats and
        // placement, and Update returns at once because dummy stays true.
        if(dummy_check )            
        {
            dummy = true;
            dummy_check = false;           
            return;
        }        
        if (!dummy)
            rb.useGravity = true;

        cooldown_timer = 0;
        float x_ = 0;
        target = null;
        normal_distance = 2.5f;        
        speed = 0f;
        invisible = script2_.invisible;        
        // Each block fixes level, exp reward, attack, defense, hp, cooldown, speeds and spawn
        // area; e.g. Sheep gets 20 hp and never picks a target unprovoked, because aggressive is
        // false.
        if(type == "Sheep")
        {
            lvl = 1;
            exp = 2;
            attack = 12f;
            defense = 16f;
            hp = 20;
            hp_max = 20;
            range = 20;
            cooldown = 2f;
            // The float overload gives any x between -7 and -0.5; the integer overload for z gives
            // 136 to 168, since its upper bound is exclusive.
            x_ = Random.Range(-7, -0.5f);
            z = Random.Range(136, 169);
            free = false;
            aggressive = false;
            walk_speed = 0.08f;
            run_speed = 0.15f;
        }
        if (type == "Rabbit")
        {
            lvl = 3;
            exp = 4;
            attack = 14f;
            defense = 22f;
            hp = 40;
            hp_max = 40;
            range = 20;
            cooldown = 1f;
            x_ = Random.Range(40, 48);
            z = Random.Range(136, 169);
            walk_speed = 0.13f;
            run_speed = 0.16f;
            free = false;
        }
        if (type == "Penguin")
        {
            lvl = 5;
            exp = 8;
            attack = 25f;
            defense = 27f;
            hp = 70;
            hp_max = 70;
            range = 20;
            cooldown = 2f;
            x_ = Random.Range(82, 90);
            z = Random.Range(-7, 22);
            walk_speed = 0.08f;
            run_speed = 0.15f;
            free = false;
        }
        if (type == "Monkey")
        {
            lvl = 7;
            exp = 16;            
            attack = 35f;
            defense = 30f;
            hp = 100;
            hp_max = 100;
            range = 20;
            cooldown = 1.5f;
            x_ = Random.Range(90, 96);
            z = Random.Range(136, 169);
            walk_speed = 0.14f;
            run_speed = 0.18f;
            free = false;
        }
        if (type == "Pig")
        {
            lvl = 9;
            exp = 32;            
            attack = 40f;
            defense = 70f;
            hp = 250;
            hp_max = 250;
            range = 20;
            cooldown = 2.5f;
            x_ = Random.Range(133, 138);
            z = Random.Range(-7, 22);
            walk_speed = 0.05f;
            run_speed = 0.1f;
            free = false;
            aggressive = false;
        }
        if (type == "Bear")
        {
            lvl = 11;
            exp = 64;            
            attack = 70f;
            defense = 80f;
            hp = 300;
            hp_max = 300;
            range = 20;
            cooldown = 2f;
            x_ = Random.Range(137, 147);
            z = Random.Range(136, 169);
            walk_speed = 0.1f;
            run_speed = 0.18f;
            free = false;
        }
        if (type == "Spider")
        {
            lvl = 19;
            exp = 590;            
            attack = 145;
            defense = 138;
            hp = 2350;
            hp_max = 2350;
            range = 20;
            cooldown = 0.7f;
            has_animation = true;            
            anim = GetComponent<Animator>();
            attack_delay_ = 0.6f;
            x_ = Random.Range(330, 400);
            z = Random.Range(40, 140);
            free = true;
        }
        if (type == "Tiger")
        {
            lvl = 15;    
            exp = 150;
            attack = 95f;
            defense = 90f;
            hp = 1800;
            hp_max = 1800;
            range = 20;
            // Cooldown is a double, so these values need no f suffix.
            cooldown = 1.03;

            x_ = Random.Range(167, 204);
            z = Random.Range(-17, 6);

            has_animation = true;            
            anim = GetComponent<Animator>();
            attack_delay_ = 0.4f;
            walk_speed = 0.14f;
            run_speed = 0.2f;            
            normal_distance = 4f;
            free = false;
            normal_y = 0.5f;
        }
        if (type == "Minotaur")    
        {
            lvl = 18;
            exp = 500;
            attack = 120;
            defense = 120;
            hp = 2100;
            hp_max = 2100;
            range = 25;
            cooldown = 0.865;
            has_animation = true;
            anim = GetComponent<Animator>();
            attack_delay_ = 0.4f;
            walk_speed = 0.05f;
            run_speed = 0.19f;
            normal_distance = 2f;

            x_ = Random.Range(330, 400);
            z = Random.Range(40,140);
            normal_y = 1.1f;
            free = true;
        }
        // Soldier copies the level from cha and leaves x_ at 0, so it is placed at x 0 with the
        // inspector's z.
        if(type == "Soldier")
        {
            free  = true;
            lvl = cha.lvl;
        }
        // Both panes show the same text, e.g. "Penguin Lvl5\nHP: 70/70".
        hp_pane.text = type + " Lvl" + lvl + "\nHP: " + hp + "/" + hp_max;
        hp_pane2.text = type + " Lvl" + lvl + "\nHP: " + hp + "/" + hp_max;

        // Keeps the current height and moves only x and z to the rolled spawn point.
        transform.position = new Vector3 (x_, transform.position.y, z);

        destination = new Vector3(0,0,0);
        target = null;
    }

    private void reset_position()
    {
        transform.rotation = Quaternion.Euler(new Vector3(0, gameobject.transform.rotation.eulerAngles.y, 0));
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
    }

    /// <summary>
    /// Reacts by object name: it turns around at Tor or Penguin objects, takes bullet damage,
    /// levels out on Ground, is pushed off the soldier during a star, and dies in Lava.
    /// </summary>
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.name.Contains("Tor") || col.gameObject.name.Contains("Penguin"))
        {
            angle.y = 180;
            gameobject.transform.Rotate(angle);
        }
        if (col.gameObject.name.Contains("Bullet"))
        {
            Destroy(col.gameObject);
            damage(cha.attack, 1f);
        }
        if (col.gameObject.name.Contains("Ground"))
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, gameobject.transform.rotation.eulerAngles.y, 0));
        }
        // During a star the creature is shoved directly away from the soldier. The force factor is
        // larger for heavier types: 6000 for Minotaur versus 400 for the basic animals. It then
        // takes eight times normal damage.
        if (col.gameObject.name.Contains("soldier") && script2_.star_counter > 0)
        {            
            Rigidbody body = GetComponent<Rigidbody>();
            if (type == "Tiger")
                body.AddForce(800 * (transform.position - new Vector3(main_char.transform.position.x, 0.2f, main_char.transform.position.z)));
            else if (type == "Minotaur")
                body.AddForce(6000 * (transform.position - main_char.transform.position));
            else if (type == "Spider")
                body.AddForce(2000 * (transform.position - new Vector3(main_char.transform.position.x, 0.2f, main_char.transform.position.z)));
            else
                body.AddForce(400 * (transform.position - main_char.transform.position));
            // The 0.2 s window lets the knockback play out even if this hit kills, since damage
            // then skips the Destroy.
            star_used = 0.2f;
            damage(cha.attack, 8f);

        }
        // Lava still pays the full exp reward before the object is removed.
        if (col.gameObject.name.Contains("Lava"))
        {
            cha.update_exp(exp);
            Destroy(gameobject);
        }
        // A wandering creature that hits an obstacle drops its destination, so Update rolls a new
        // one once wait has run out.
        if (target == null)
        {
            if (col.gameObject.name.Contains("Tor") || col.gameObject.name.Contains("toy")
                || col.gameObject.name.Contains("tree")  || col.gameObject.name.Contains("Cylinder"))
            {
                destination = new Vector3(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Returns true only on the call that brings hp to 0; an already dead creature is ignored and
    /// returns false.
    /// </summary>
    public bool damage(float attack, float multiplier)
    {        
        if (hp <= 0)
        {
            return false;
        }
        got_shot[0] = 5;
        // Damage is attack squared over attack plus defense, times multiplier; e.g. attack 40
        // against the Penguin's 27 gives 1600/67 ≈ 23.9, cast down to 23 hp.
        float dmg = attack * attack / (attack + defense) * multiplier;                

        // Only an exact multiplier of 0.99 also sets got_shot[1], which steers Update toward the
        // tiger; on that path a Soldier loses just 1 hp.
        if (multiplier == 0.99f)
        {
            got_shot[1] = 5;
            if (type == "Soldier")
                hp--;
            else
                hp -= (int)dmg;
        }
        else
        {
            // A zero or negative result changes no hp, though got_shot[0] was already set above,
            // so the creature is still provoked.
            if (dmg <= 0)
                return false;
            hp -= (int)dmg;
        }

        if (script2_ == null) 
            Debug.Log ("Script2 null");
        else
        {
            Debug.Log("Script2 not null");
            if (script2_.enemy_selected == this)
            {
                script2_.update_enemy_hp();
            }
        }

        // On death it clamps hp, pays exp, hides the enemy panel if this creature was selected,
        // and may let the character pick the next target.
        if (hp <= 0)
        {
            hp = 0;
            cha.update_exp(exp);            
            if (script2_.enemy_selected == this)
            {
                script2_.enemy_field.SetActive(false);
                if (cha.autoShoot)
                    cha.attackClosestTarget();
            }

            // The Minotaur and Spider counters feed a display out of 80 and 16; when both reach 0,
            // script2_.satoshi is activated.
            if(type == "Minotaur" || type == "Spider")
            {
                if (type == "Minotaur")
                    script2_.minotaur_counter--;
                if (type == "Spider")
                    script2_.spider_counter--;

                script2_.minotaur_display.text = "Minotaurs: " + script2_.minotaur_counter + "/80\n" +
    "Spiders:    " + script2_.spider_counter + "/16";
                if(script2_.spider_counter <= 0 && script2_.minotaur_counter <= 0)
                {
                    script2_.satoshi.SetActive(true);
                }
            }
            // Without a running star knockback the object is destroyed at once; otherwise the
            // panes show 0 hp and Update destroys it after star_used ends.
            if (star_used <= 0f)
                Destroy(gameobject);
            else
            {
                hp_pane.text = type + " Lvl" + lvl + "\nHP: " + hp + "/" + hp_max;
                hp_pane2.text = type + " Lvl" + lvl + "\nHP: " + hp + "/" + hp_max;
            }
            
            return true;
        }
        hp_pane.text = type + " Lvl" + lvl + "\nHP: " + hp + "/" + hp_max;        
        hp_pane2.text = type + " Lvl" + lvl + "\nHP: " + hp + "/" + hp_max;
        return false;
    }

    /// <summary>
    /// Runs in a fixed order: rise at spawn, drop or switch the target, invisibility, target
    /// choice, wandering, leaving the spawn area, attacking, moving, then out-of-bounds checks.
    /// </summary>
    void Update ()
    {
        if (cha.dead)
            return;
        if (dummy)
            return;
        // Rises at 10 units per second for 0.5 s, about 5 units, before the collider turns on.
        if (!hatched)
        {
            if (hatch_counter < 0.5)
            {
                transform.position += new Vector3(0, 10, 0) * Time.deltaTime;
                hatch_counter += Time.deltaTime;
            } else
            {                
                hatched = true;
                GetComponent<Collider>().enabled = true;

            }
        }        

        // Keeps the body upright by clearing pitch and roll each frame.
        transform.rotation = Quaternion.Euler(new Vector3(0, gameobject.transform.rotation.eulerAngles.y, 0));

        float distance = Vector3.Distance(main_char.transform.position, transform.position);
        float distance2 = Vector3.Distance (mytiger.transform.position, transform.position);
        // With range 20, a target is dropped once both the soldier and the tiger are beyond 30
        // units and neither got_shot timer runs; wait becomes 0 or 1 s.
        if (distance > range * 1.5f && distance2 > range * 1.5f && target && got_shot[0] <= 0 && got_shot[1] <= 0)
        {
            target = null;
            destination = new Vector3(0, 0, 0);
            wait = Random.Range(0, 2);
            
            if(has_animation)
                anim.SetInteger("AnimState", 0);
            speed = 0;
        }
        
        // Finishes a death that was delayed by star knockback.
        if (star_used <= 0f && hp <= 0)
            Destroy(gameobject);
        else if (star_used > 0f)
            star_used -= Time.deltaTime;
        // Switches between the soldier and the tiger when the current one is more than 6 away and
        // the other is closer; switching needs aggressiveness or a live got_shot timer for the new
        // target.
        if (target != null)
        {
            if(target == main_char.transform)
            {
                if(mytiger.free && distance > 6 && distance2 < distance && (aggressive || got_shot[1] > 0))
                {                    
                    target = mytiger.transform;
                }
            }
            else if (target == mytiger.transform)
            {
                if (distance2 > 6 && distance < distance2)
                {
                    if(aggressive || got_shot[0] > 0)
                        target = main_char.transform;
                }
            }
        }
        // Only the six basic types turn invisible: the mesh is hidden and the panes fade to 0.2
        // and 0 alpha until the timer runs out.
        if (type == "Sheep" || type == "Rabbit" || type == "Penguin" || type == "Monkey" || type == "Pig" || type == "Bear")
        {
            if(mesh_invisible)
            {
                if (invisible <= 0f)
                {
                    mesh_invisible = false;
                    GetComponent<MeshRenderer>().enabled = true;
                    hp_pane.transform.parent.transform.parent.GetComponent<CanvasGroup>().alpha = 1;                    
                    hp_pane2.transform.parent.transform.parent.GetComponent<CanvasGroup>().alpha = 1;
                }
                else
                {
                    invisible -= Time.deltaTime;
                    if (invisible < 0f)
                        invisible = 0f;
                }
                
            }
            else if (invisible > 0f)
            {
                mesh_invisible = true;
                GetComponent<MeshRenderer>().enabled = false;                
                hp_pane.transform.parent.transform.parent.GetComponent<CanvasGroup>().alpha = 0.2f;
                hp_pane2.transform.parent.transform.parent.GetComponent<CanvasGroup>().alpha = 0;
            }
        }
        
        if(angry > 0f)
        {
            angry -= Time.deltaTime;
        }
        // Picks a target only when none is set. MonsterNonAggressive blocks unprovoked chases, but
        // a live got_shot timer still triggers one.
        if (target == null)
        {         
            if(angry > 0f)
            {
                speed = run_speed;
                if(has_animation)
                    anim.SetInteger("AnimState", 3);
                target = main_char.transform;
                destination = new Vector3(0, 0, 0);
                got_shot[0] = 5f;
            }
            bool chase_soldier = false;
            bool chase_tiger = false;
            if (!cha.MonsterNonAggressive || got_shot[0] > 0)
            {
                

                // && binds first, so a live got_shot[0] starts a chase at any distance, while
                // proximity counts only for aggressive creatures.
                if (distance < range && aggressive || got_shot[0] > 0)
                {
                    chase_soldier = true;
                    target = main_char.transform;
                    destination = new Vector3(0, 0, 0);
                }
            }
            if (!cha.MonsterNonAggressive || got_shot[1] > 0)
            {
                
                if (distance2 < range && mytiger.free && aggressive || got_shot[1] > 0)
                {
                    chase_tiger = true;
                    target = mytiger.transform;
                    destination = new Vector3(0, 0, 0);
                }
            }
            // When both qualify, the tiger, assigned last, is kept unless the soldier is nearer,
            // or the tiger's timer is running yet shorter than the soldier's.
            if (chase_soldier && chase_tiger)
            {
                if (distance < distance2)
                {
                    target = main_char.transform;
                }
                if (got_shot[1] < got_shot[0] && got_shot[1] > 0)
                {
                    target = main_char.transform;
                }
            }
            if (target != null)
            {
                speed = run_speed;
                if(has_animation)
                    anim.SetInteger("AnimState", 3);
            }
        }
        // A creature hit by only one side goes after that side, whatever the distances.
        if (target)
        {
            if (target == main_char.transform && got_shot[0] == 0 && got_shot[1] > 0)
                target = mytiger.transform;

            if (target == mytiger.transform && got_shot[1] == 0 && got_shot[0] > 0)
                target = main_char.transform;
        }
            

            // distance_t is the distance to the current target and stays the soldier distance when
            // no target is set.
            float distance_t = distance;
        if (target == mytiger.transform)
            distance_t = distance2;

        // Faces the target unless an attack spin is running.
        if (target != null  && attack_turn == 0)
            transform.LookAt(new Vector3(target.position.x, transform.position.y, target.position.z));

        if (got_shot[0] > 0)
        {
            got_shot[0] -= Time.deltaTime;
            if (got_shot[0] < 0)
                got_shot[0] = 0;
        }
        if (got_shot[1] > 0)
        {
            got_shot[1] -= Time.deltaTime;
            if (got_shot[1] < 0)
                got_shot[1] = 0;
        }


        

        // Without a target the creature wanders: once the destination is cleared and wait has run
        // out, a free creature or the Tiger rolls a new point and waits 15 s before the next roll.
        if (target == null)
        {
            attack_turn = 0;
            angle.y = 0;
            transform.Rotate(angle);
            if (Vector3.Distance (new Vector3 (0, 0, 0), destination) <= 0.7f && wait <= 0) {
                
                if (free || type == "Tiger") {
                    
                    float random_x = 0f;
                    float random_z = 0f;

                    // A Tiger not yet free and not paid stays in its spawn rectangle, rerolling
                    // until the point is at least 5 units away.
                    if (type == "Tiger" && !free && !script2_.tiger_enemy_paid) {
                        float real_distance = 0f;
                        while (real_distance < 5f) {
                            random_x = Random.Range (167, 204);
                            random_z = Random.Range (-17, 6);
                            real_distance = Vector3.Distance (transform.position, new Vector3 (random_x, transform.position.y, random_z));                            
                        }
                    } else {
                        // Each offset is 0 to 9 and together they are at least 8, e.g. (5, 4),
                        // giving a step of about 6.4 to 12.7 units; random signs then pick the
                        // quadrant.
                        while (random_x + random_z < 8f) {
                            random_x = Random.Range (0, 10);
                            random_z = Random.Range (0, 10);
                        }
                        if (Random.Range (0, 2) == 0)
                            random_x = -random_x;
                        if (Random.Range (0, 2) == 0)
                            random_z = -random_z;

                        random_x += transform.position.x;
                        random_z += transform.position.z;

                        // The rolled point is clamped: Minotaur and Spider stay within x 320 to
                        // 480 and z 30 to 163, all other types within x -40 to 300 and z 35 to
                        // 122.
                        if (type == "Minotaur" || type == "Spider") {
              
                            if (random_x < 320f)
                                random_x = 320f;
                            if (random_x > 480f)
                                random_x = 480f;
                            if (random_z < 30f)
                                random_z = 30f;
                            if (random_z > 163f)
                                random_z = 163f;

                        } else {
                        
                            if (random_x < -40f)
                                random_x = -40;
                            if (random_x > 300)
                                random_x = 300;

                            if (random_z < 35)
                                random_z = 35;
                            if (random_z > 122)
                                random_z = 122;
                        }
                    }
                    
                    transform.rotation = Quaternion.Euler (new Vector3 (0, gameobject.transform.rotation.eulerAngles.y, 0));                    
                    destination = new Vector3 (random_x, transform.position.y, random_z);
                    transform.LookAt (destination);
                    if(has_animation)
                        anim.SetInteger("AnimState", 1);
                    wait = 15;
                }
            }
            // Walks while a destination is set, turning to face it each frame.
            if (Vector3.Distance (new Vector3 (0, 0, 0), destination) > 0.7f) {
                transform.LookAt (destination);
                speed = walk_speed;
            }

                // A paid, not yet free Tiger keeps facing the gate point instead.
                if (type == "Tiger" && !free && script2_.tiger_enemy_paid)
                {
                    transform.LookAt(new Vector3(186f, 4f, 40f));
                }

            wait -= Time.deltaTime;
        }


        // Releasing K makes this creature invisible for 5 seconds.
        if (Input.GetKeyUp(KeyCode.K))
        {
            invisible = 5f;
        }

        // A running freeze timer on the character overrides any speed chosen above.
        if (cha.freeze_monster_timer > 0)
            speed = 0;

        // Converts yaw into a step along the facing. At yaw 0 the x part is 0 and z gets the full
        // speed; at speed 0.08 and 30 fps that is about 2.4 units per second.
        float distance_x = speed
        * Mathf.Cos(Mathf.PI * (transform.rotation.eulerAngles.y + 90) / 180) * Time.deltaTime * 30;
        float distance_z = speed
        * Mathf.Sin(Mathf.PI * (transform.rotation.eulerAngles.y + 90) / 180) * Time.deltaTime * 30;

        // Creatures still in their spawn area run toward a fixed exit point: those spawned above z
        // 125 go to z 118, Penguin and Pig go to z 40.
        if (target == null && attack_turn == 0 && !free)
        {
            if (type == "Sheep")
            {
                if (transform.position.z > 125f)
                {
                    transform.LookAt(new Vector3(-4f, 1f, 118f));
                    speed = run_speed;
                } else free = true;
            }
            if (type == "Rabbit")
            {
                if (transform.position.z > 125f)
                {
                    transform.LookAt(new Vector3(43f, 1f, 118f));
                    speed = run_speed;
                }
                else free = true;
            }
            if (type == "Monkey")
            {
                if (transform.position.z > 125f)
                {
                    transform.LookAt(new Vector3(92f, 1f, 118f));
                    speed = run_speed;
                }
                else free = true;
            }
            if (type == "Bear")
            {
                if (transform.position.z > 125f)
                {
                    transform.LookAt(new Vector3(142f, 1f, 118f));
                    speed = run_speed;
                }
                else free = true;
            }
            if (type == "Penguin")
            {
                if (transform.position.z < 35f)
                {
                    transform.LookAt(new Vector3(86f, 1f, 40f));
                    speed = run_speed;
                }
                else free = true;
            }
            if (type == "Pig")
            {
                if (transform.position.z < 35f)
                {
                    transform.LookAt(new Vector3(136f, 1f, 40f));
                    speed = run_speed;
                }
                else free = true;
            }            

        }
        // free is set as soon as the boundary has been crossed, whether or not a target is being
        // chased.
        if(!free)
        {
            if (type == "Sheep")
            {
                if (transform.position.z <= 125f)
                {
                    free = true;
                }
            }

            if (type == "Rabbit")
            {
                if (transform.position.z <= 125f)
                {
                    free = true;
                }
            }

            if (type == "Monkey")
            {
                if (transform.position.z <= 125f)
                {
                    free = true;
                }
            }
            if (type == "Bear")
            {
                if (transform.position.z <= 125f)
                {
                    free = true;
                }
            }
            if (type == "Penguin")
            {
                if (transform.position.z >= 35f)
                {
                    free = true;
                }
            }
            if (type == "Pig")
            {
                if (transform.position.z >= 35f)
                {
                    free = true;
                }
            }
            if (type == "Tiger")
            {
                if (transform.position.z >= 35f)
                {
                    free = true;
                }
            }

        }

        if (attack_turn == 0)
        {

            if (distance_t < range)
            {
                // Chases only while the target is more than 0.7 units from the destination; beyond
                // 1.5 times reach it switches to running.
                if (target && Vector3.Distance(new Vector3(target.transform.position.x, 0, target.transform.position.z)
                    , new Vector3(destination.x, 0, destination.z)) > 0.7f)
                {

                    transform.LookAt(new Vector3(target.position.x, transform.position.y, target.position.z));
                    if ( distance_t > normal_distance * 1.5f)
                    {
                        if(has_animation)
                            anim.SetInteger("AnimState", 3);                           
                        speed = run_speed;
                    }
                }
            } else if (type == "Tiger" && !free && script2_.tiger_enemy_paid) {
                // A paid, not yet free Tiger runs to the gate point and counts as free once past z
                // 34.
                transform.LookAt (new Vector3 (186f, 4f, 40f));
                speed = run_speed;
                if (has_animation)
                    anim.SetInteger ("AnimState", 3);
                
                if (transform.position.z > 34f)
                    free = true;
            }

            // A destination closer than 0.7 horizontally counts as reached: it is cleared, and
            // speed drops to 0 for a 5 to 9 s wait.
            if (Vector3.Distance(new Vector3 (0, 0, 0), destination) > 0.7f 
                && Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z)
                    , new Vector3(destination.x, 0, destination.z)) < 0.7f)
            {
                destination = new Vector3(0, 0, 0);
                target = null;
                wait = Random.Range(5, 10);
                if(has_animation)
                    anim.SetInteger("AnimState", 0);
                speed = 0;
            }
        }
        // Within reach, each cooldown expiry starts one attack; animated types only arm
        // attack_delay here.
        if (distance_t <= normal_distance && target)
        {
            if (cooldown_timer <= 0)
            { 
                Debug.Log("Attack " + distance_t + "  " + normal_distance);            
                if (has_animation)
                {
                    anim.SetInteger("AnimState", 2);
                    attack_delay = attack_delay_;
                }
                else
                {
                    // Only the soldier takes damage from this creature, so a creature chasing the
                    // tiger goes through the motion without a hit.
                    if(target == main_char.transform)
                        cha.get_damage(this);
                    if (punch_clip)
                        AudioSource.PlayClipAtPoint(punch_clip, transform.position);
                    // Starts a half-second spin at -720 degrees per second, one full turn.
                    attack_turn = -0.5f;
                }
                cooldown_timer = cooldown;
            }
        } else
        {            
                // Leaving reach cancels a pending animated hit.
                attack_delay = 1000;            
        }

        

        // The armed hit lands attack_delay_ seconds after the attack started, e.g. 0.4 s for
        // Tiger, as long as the creature stays in reach.
        if (has_animation && attack_delay <= 0 && target == main_char.transform)
        {                       
            cha.get_damage(this);                        
            attack_delay = 1000;
            if (punch_clip)
                AudioSource.PlayClipAtPoint(punch_clip, transform.position);
        }

        if (target)
        {
            if (attack_turn < 0)
            {
                if (!has_animation)
                {
                    angle.y = -360 * 2 * Time.deltaTime;
                    transform.Rotate(angle);
                }
                attack_turn += Time.deltaTime;
            }
            else
            {
                transform.LookAt(new Vector3(target.position.x, transform.position.y, target.position.z));
            }
        }


        

        // Counts down only while positive, so a value reached below 0 stays there until the next
        // attack resets it.
        if (cooldown_timer > 0)
            cooldown_timer -= Time.deltaTime;

        // Stops moving inside 0.75 of reach while the cooldown runs, e.g. closer than 3 units for
        // a Tiger.
        if(target == null
            || (distance_t > normal_distance * 0.75 && cooldown_timer <= 0))
        {
            float last_height = transform.position.y;
            transform.position += new Vector3(-distance_x, 0, distance_z);
            if (transform.position.y > last_height)
                transform.position = new Vector3(transform.position.x, last_height, transform.position.z);

        }

        attack_delay -= Time.deltaTime;
        


        if (Input.GetKeyDown(KeyCode.G))
        {
            a_pressed = true;
        }
        if (Input.GetKeyUp(KeyCode.G))
        {
            a_pressed = false;
        }
        
        // Falling below -30 still pays the exp reward before the object is destroyed.
        if(transform.position.y < -30f)
        {
            cha.update_exp(exp);
            Destroy(gameobject);
        }

        audio_delay += Time.deltaTime;

        // Resets the rotation when the creature has tipped 70 to 100 degrees about x near the
        // ground.
        if (transform.rotation.eulerAngles.x >= 70f && transform.rotation.eulerAngles.x <= 100f && transform.position.y <= 2f)
            reset_position();
        
    }    
}
