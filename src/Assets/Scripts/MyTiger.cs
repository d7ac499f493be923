/*
 * Drives a tiger companion that, once befriended (free), follows main_char and fights penguins,
 * and otherwise idles with an occasional alternate animation. Each frame, Update picks one
 * behaviour: recovering from a fall, running a target search every 3 s, following main_char with a
 * stop/restart distance band, or closing on the current target and hitting it on a 1.03 s timer.
 * Targets come from the soldier's Character (sc1_target) or, when the selfish toggle is on, from a
 * random nearby penguin. select_target lets other code set a target directly. lvl_up grows the
 * tiger's size and speed and ties its follow speed to the Character's speed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MyTiger : MonoBehaviour
{
    Animator anim;
    public Toggle tiger_toggle_selfish;

    public float speed = 0.24f;
    public float run_speed = 0.24f;
    /// <summary>
    /// Speed used when following main_char; lvl_up replaces it with 99% of the Character's speed.
    /// </summary>
    private float follow_speed = 0.15f;
    public GameObject main_char;
    private Character cha;
    private bool got_shot = false;
    private double cooldown = 3.0;
    private double cooldown_timer = 0.0;
    private Vector3 angle;
    public bool is_mine=false;
    public bool free = false;
    /// <summary>
    /// Set when the tiger stops close to whoever it follows or attacks, so it holds still until the
    /// distance passes a wider threshold.
    /// </summary>
    private bool run_break = false;
    /// <summary>
    /// Seconds since the last periodic check; it drives both the 3 s enemy search and the idle
    /// animation roll.
    /// </summary>
    private float check_counter = 0;
    private float attack_counter = 0;
    public int lvl = 1;
    private Penguin target;
    /// <summary>
    /// Holds the indices of up to 10 candidate penguins during a selfish search; its length matches
    /// the count&lt;10 guard.
    /// </summary>
    private int[] index_array;
    public int attack;
    public int defense;
    public int hp;
    public int hp_max;
    public int exp;
    public int range;
    // Start is called before the first frame update
    void Start()
    {
        cha = GameObject.Find("soldier").GetComponent(typeof(Character)) as Character;
        // Overwrites any value set in the Inspector.
        attack = 8;
        index_array = new int[10];
        anim = GetComponent<Animator>();
    }

    private void search_enemy()
    {
        anim.SetInteger("TigerAnimState", 0);
        target = null;
        // With the toggle off, the tiger adopts the Character's sc1_target, which may leave target
        // null. With it on, the tiger picks at random among qualifying penguins.
        if (!tiger_toggle_selfish.isOn)
        {
            if (cha.sc1_target)
            {
                target = cha.sc1_target;
            }
        }
        else
        {
            int count = 0;
            Penguin[] allPenguins = (Penguin[])FindObjectsOfType(typeof(Penguin));
            Debug.Log("Search Enemy, found " + allPenguins.Length);
            for(int i = 0; i < allPenguins.Length; i++)
            {
                // A candidate must be alive (hp not 0), not a dummy, free, no higher than y 1.5
                // and within 50 units; only the first 10 found are kept.
                if(allPenguins[i].hp!= 0 && !allPenguins[i].dummy && allPenguins[i].free &&!(allPenguins[i].transform.position.y > 1.5f)&& Vector3.Distance(allPenguins[i].transform.position, transform.position) < 50 &&count<10) {
                    index_array[count] = i;
                    count++;
                }
            }
            if (count > 0)
            {
                // The integer overload of Range excludes the upper bound, so n is always a valid
                // index from 0 to count-1.
                int n = UnityEngine.Random.Range(0, count);
                target = allPenguins[index_array[n]];
            }
        }
    }

    public void select_target(Penguin target_)
    {
        target = target_;
    }

    // Update is called once per frame
    void Update()
    {
        // Everything stops while the Character is dead, timers included.
        if (cha.dead)
        {
            return;
        }
        check_counter += Time.deltaTime;

        //Befriended
        if (free)
        {
            // If the tiger has fallen below y -30, it is teleported to the Character and its
            // target is dropped so a fresh search follows.
            if (transform.position.y < -30)
            {
                transform.position = cha.transform.position;
                target = null;
            }
            // With no target, a search runs at most every 3 s; the frames in between follow
            // main_char.
            if (target == null && check_counter > 3.0f)
            {
                search_enemy();
                check_counter = 0;
            }
            else if (target == null)
            {
                float distance = Vector3.Distance(main_char.transform.position, transform.position);
                float x = 0;
                float z = 0;
                // At 12 units the tiger runs. Once within 5, it stops and sets run_break, then
                // stays put until the distance exceeds 10.
                if (distance > 5)
                {
                    if (run_break && distance < 10)
                    {
                    }
                    else if (distance > 10)
                    {
                        run_break = false;
                        anim.SetInteger("TigerAnimState", 1);
                        transform.LookAt(new Vector3(main_char.transform.position.x, transform.position.y, main_char.transform.position.z));
                        // With yaw θ, cos(θ+90°) = -sin θ and sin(θ+90°) = cos θ, so the step (-z,
                        // 0, x) is the facing direction scaled by speed·dt·30. At yaw 0 and dt
                        // 1/30, the tiger moves 0.15 along +z.
                        z = follow_speed * Mathf.Cos(Mathf.PI * (transform.rotation.eulerAngles.y + 90) / 180) * Time.deltaTime *30 ;
                        x = follow_speed * Mathf.Sin(Mathf.PI * (transform.rotation.eulerAngles.y + 90) / 180) * Time.deltaTime * 30;
                    }
                    else
                    {
                        anim.SetInteger("TigerAnimState", 1);
                        transform.LookAt(new Vector3(main_char.transform.position.x, transform.position.y, main_char.transform.position.z));
                        z = follow_speed * Mathf.Cos(Mathf.PI * (transform.rotation.eulerAngles.y + 90) / 180) * Time.deltaTime * 30;
                        x = follow_speed * Mathf.Sin(Mathf.PI * (transform.rotation.eulerAngles.y + 90) / 180) * Time.deltaTime * 30;
                    }

                }
                else
                {
                    anim.SetInteger("TigerAnimState", 0);
                    run_break = true;
                }
                transform.position += new Vector3(-z, 0, x);
            }
            else if (target.hp <= 0)
            {
                target = null;
                search_enemy();
            }
            //Triggered
            else
            {
                float distance = Vector3.Distance(target.transform.position, transform.position);
                float x = 0;
                float z = 0;
                if (distance > 4)
                {
                    // Between 4 and 5 units, after having stopped, the tiger keeps attacking in
                    // place instead of approaching again.
                    if (run_break && distance < 5)
                    {
                        transform.LookAt(new Vector3(target.transform.position.x, transform.position.y, target.transform.position.z));
                        // Hits land at most once per 1.03 s of accumulated time, and a kill starts
                        // a new search right away.
                        if(attack_counter > 1.03)
                        {
                            Debug.Log("Attack");
                            attack_counter = 0;
                            bool killed = target.damage(cha.attack, 0.99f);
                            if (killed)
                            {
                                search_enemy();
                            }
                        }
                    }
                    else if (distance > 2)
                    {
                        run_break = false;
                        anim.SetInteger("TigerAnimState", 1);
                        transform.LookAt(new Vector3(target.transform.position.x, transform.position.y, target.transform.position.z));
                        z = speed * Mathf.Cos(Mathf.PI * (transform.rotation.eulerAngles.y + 90) / 180) * Time.deltaTime * 30;
                        x = speed * Mathf.Sin(Mathf.PI * (transform.rotation.eulerAngles.y + 90) / 180) * Time.deltaTime * 30;
                    }
                    else
                    {
                        anim.SetInteger("TigerAnimState", 1);
                        transform.LookAt(new Vector3(target.transform.position.x, transform.position.y, target.transform.position.z));
                        z = speed * Mathf.Cos(Mathf.PI * (transform.rotation.eulerAngles.y + 90) / 180) * Time.deltaTime * 30;
                        x = speed * Mathf.Sin(Mathf.PI * (transform.rotation.eulerAngles.y + 90) / 180) * Time.deltaTime * 30;
                    }
                }
                else
                {
                    // Within 4 units, the tiger plays attack state 3, faces the target and sets
                    // run_break, so small drift does not restart running.
                    anim.SetInteger("TigerAnimState", 3);
                    run_break = true;
                    transform.LookAt(new Vector3(target.transform.position.x, transform.position.y, target.transform.position.z));
                    if (attack_counter > 1.03)
                    {
                        Debug.Log("Attack");
                        attack_counter = 0;
                        bool killed = target.damage(cha.attack, 0.99f);
                        if (killed)
                        {
                            search_enemy();
                        }
                    }
                }
                // The counter only advances while a target is being chased and is not reset when
                // the target changes, so time built up earlier carries over.
                attack_counter += Time.deltaTime;
                transform.position += new Vector3(-z, 0, x);
            }
        }
        //Not Befriended
        else
        {
            // While unbefriended, every 3 s the tiger rolls a 1-in-5 chance (values 0..4) of
            // animation state 2, otherwise state 0.
            if (check_counter > 3.0f)
            {
                if (UnityEngine.Random.Range(0, 5) == 0)
                {
                    anim.SetInteger("TigerAnimState", 2);
                }
                else
                {
                    anim.SetInteger("TigerAnimState", 0);
                }
                check_counter = 0;
            }
            return;
        }
        // Reached only while befriended, since the other branch returns.
        if (cooldown_timer > 0)
        {
            cooldown_timer -= Time.deltaTime;
        }
    }

    void OnCollisionEnter(Collision col)
    {
        // Touching anything whose name contains Ground clears pitch and roll, keeping only yaw.
        if (col.gameObject.name.Contains("Ground"))
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0));
        }
    }

    /// <summary>
    /// Starting from lvl 1, scale grows by 0.1 per axis on each level up to 13 (12 times, +1.2 in
    /// total). Speed is multiplied by 1.05 on each level up to 15 (14 times, roughly 0.24 to
    /// 0.475).
    /// </summary>
    public void lvl_up()
    {
        lvl += 1;
        follow_speed = cha.speed * 0.99f;
        if (lvl <= 13)
        {
            transform.localScale += new Vector3(0.1f, 0.1f, 0.1f);
        }
        if (lvl <= 15)
        {
            speed *= 1.05f;
        }
    }
}
