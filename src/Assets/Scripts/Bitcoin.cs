/*
 * Drives a coin that comes in one of two kinds. With btc set, it is tossed up with a random
 * sideways force, turns on its colliders after 30 frames, and then bounces off "Ground" with
 * weaker pushes each time. Without btc, its colliders are on at once, it is pushed along -z, and
 * it is removed after 30 seconds. Both kinds are removed below y = -30. An instance with
 * dummy_check set floats inert.
 */
using UnityEngine;

public class Bitcoin : MonoBehaviour
{   
    private Character cha;
    private script2 script2_;
    public Transform trans;
    private float x;
    private float y;
    private float z;
    private float speed;
    public GameObject gameobject;
    public Rigidbody rb;
    private bool hatched;
    private int hatch_counter;
    public bool dummy_check;
    private bool dummy = false;
    private bool hit;
    private float force =1500.0f;
    public bool btc;
    private Vector3 angle;
    private float randx;
    private float randz;
    private float seconds_alive = 0f;

    public AudioClip coin_audio;
    public AudioSource audio_source;
    private float jump_counter;

    // Start is called before the first frame update
    void Start()
    {
        if (dummy_check)
        {
            rb.useGravity = false;
            dummy = true;
            dummy_check = false;
            return;
        }
        else{
            rb.useGravity = true;
        }
        // The coin needs an object named "soldier" carrying a Character, because Update reads
        // cha.dead every frame.
        cha = GameObject.Find("soldier").GetComponent(typeof(Character)) as Character;
        script2_ = GameObject.Find("soldier").GetComponent(typeof(script2)) as script2;
        hatched = false;
        hatch_counter = 0;
        angle.x = 0;
        angle.y = 0;
        angle.z = 0;
        dummy = false;
        
        if(btc){
            // The integer overloads give x from -90 to 89 and z from -90 to -1, so the sideways
            // drift always has a negative z.
            randx = Random.Range(-90,90);
            randz = Random.Range(-90,0);
            GetComponent<Rigidbody>().AddForce(new Vector3(randx,force,randz));   
        }

        else{
            BoxCollider[] boxColliders = this.gameObject.GetComponents<BoxCollider>();
            foreach (BoxCollider c in boxColliders)
            {
                c.enabled = true;
            }

        GetComponent<Rigidbody>().AddForce(new Vector3(0,0,-300));   
        
            
        }
           
        
        audio_source = GetComponent<AudioSource>();

    }
    

    // Update is called once per frame
    void Update()
    {
        if (dummy)
            {
                return;
            }

        // While the Character is dead, hatching, the lifetime count and the fall check all pause.
        if (cha.dead)
            {
                return;
            }

        if (!hatched && btc)
        {
            // This counts frames, not seconds, so how long hatching takes depends on the frame
            // rate.
            if (hatch_counter < 30){
                hatch_counter++;
            }
            else{
                hatched = true;
                speed = 0.03f;
                Debug.Log("hatched");
            BoxCollider[] boxColliders = this.gameObject.GetComponents<BoxCollider>();
            foreach (BoxCollider c in boxColliders)
            {
                c.enabled = true;
            }


            }
        }
        // Only non-btc coins age out, because btc coins are removed only by the fall check.
        if(!btc){
            seconds_alive += Time.deltaTime;
            if(seconds_alive >= 30){
                Destroy(gameobject);
            }
        }
        jump_counter += Time.deltaTime;
    
        if(transform.position.y<-30){
            Destroy(gameobject);
        }
        
    }
        void OnCollisionEnter(Collision col){
        // The 0.1-second jump_counter gap keeps one landing from firing several pushes. Coins
        // without btc never set hatched, so they never bounce.
        if(hatched && jump_counter> 0.1 && col.gameObject.name.Contains("Ground")){
            // The force starts at 1500 and is multiplied by 0.7 on each bounce: 1500, 1050, 735
            // and so on. The fifteenth push uses about 10.17, and after that the check fails.
            if(force>10){
            GetComponent<Rigidbody>().AddForce(new Vector3(0,force,0));   

            }
            Debug.Log(force);
            force = force*0.7f;
            jump_counter = 0f;
        }

        // Any collider whose name contains "seat" nudges the coin up and back, whether or not it
        // has hatched.
        if(col.gameObject.name.Contains("seat")){
            GetComponent<Rigidbody>().AddForce(new Vector3(0,100.0f,-20.0f));   
        }


    }
}
