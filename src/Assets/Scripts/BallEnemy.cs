/*
 * Launches a ball from start_character with a single force aimed relative to character and
 * destroys it after five seconds. An instance with dummy_check set stays inert instead.
 */
using UnityEngine;

public class BallEnemy : MonoBehaviour
{
    public bool dummy_check;
    public bool dummy;
    public GameObject start_character;
    public GameObject character;
    float timer;


    // Start is called before the first frame update
    void Start()
    {
        dummy = false;
        if (dummy_check)
        {
            dummy = true;
            dummy_check = false;
            return;
        }
        if (dummy)
            {
                return;
            }
        
        Random.Range(50,120);
        transform.position = start_character.transform.position;

        // With strength at -10000, a ball at (0,0,10) and character at the origin gives (0,1,10) *
        // -10000, a push toward character and slightly downward.
        Vector3 v = strength*(transform.position-character.transform.position+new Vector3(0,1,0));
        // The integer range gives -10 to 4, so about two launches in three get a yaw turn of -10
        // to 9 degrees.
        if(Random.Range(-10,5)<0){
            v = Quaternion.Euler(0, Random.Range(-10,10), 0) * v;
        }
        GetComponent<Rigidbody>().AddForce(v);
    }

    public float strength = -10000f;

    // Update is called once per frame
    void Update()
    {
        if (dummy)
            {
                return;
            }
        timer += Time.deltaTime;
        if(timer>=5f){
            Destroy(gameObject);
        }

    }

    void OnCollisionEnter(Collision col)
    {
        Debug.Log("hit by "+col.gameObject.name);
    }
}
