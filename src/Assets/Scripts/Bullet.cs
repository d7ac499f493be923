/*
 * Moves a bullet fired by mainchar (which_one 0) or by rival (any other value). The bullet starts
 * just ahead of the shooter and travels along the shooter's yaw. It ignores collisions with Apples
 * and MyTiger. It is removed when it hits anything or leaves the play area. An instance with
 * dummy_check set does nothing.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{   
    public GameObject gameobject;
    public GameObject mainchar;
    public Rigidbody rb;
    public bool dummy_check;
    public bool dummy= false;
    private float angle;
    private Character cha;
    public int which_one;
    public GameObject rival;
    // Start is called before the first frame update
    void Start()
    {
        dummy = false;
        if (dummy_check)
            {
                dummy = true;
                dummy_check = false;
            }
        if(!dummy){
            cha = GameObject.Find("soldier").GetComponent(typeof(Character)) as Character;

            float x = 0.0f;
            float z = 0.0f;

            if(which_one==0){
            transform.position = new Vector3(mainchar.transform.position.x,mainchar.transform.position.y+1,mainchar.transform.position.z);
            angle = mainchar.transform.rotation.eulerAngles.y;
            transform.rotation = Quaternion.Euler(0, angle, 0);
            // The spawn offset is 1.1 units at the shooter's yaw plus 11 degrees. At yaw 0 this
            // gives x ≈ 0.21 and z ≈ 1.08.
            z = (float) (1.1*Mathf.Cos(Mathf.PI*(mainchar.transform.rotation.eulerAngles.y+11)/180));
            x = (float) (1.1*Mathf.Sin(Mathf.PI*(mainchar.transform.rotation.eulerAngles.y+11)/180));
            }

            else{
            transform.position = new Vector3(rival.transform.position.x,rival.transform.position.y+1,rival.transform.position.z);
            angle = rival.transform.rotation.eulerAngles.y;    
            transform.rotation = Quaternion.Euler(0, angle, 0);
            z = (float) (1.1*Mathf.Cos(Mathf.PI*(rival.transform.rotation.eulerAngles.y+11)/180));
            x = (float) (1.1*Mathf.Sin(Mathf.PI*(rival.transform.rotation.eulerAngles.y+11)/180));
            }
            transform.position+= new Vector3(x,0,z);

            // This only covers Apples that already exist at Start, so an Apple spawned later can
            // still be hit.
            Apple[] apples = (Apple[])UnityEngine.Object.FindObjectsOfType(typeof(Apple));
            foreach(Apple app in apples)
            {
                Physics.IgnoreCollision(app.GetComponent<Collider>(),GetComponent<Collider>());

            }
            
            // This requires an object named "MyTiger" with a Collider to exist.
            Physics.IgnoreCollision(GameObject.Find("MyTiger").GetComponent<Collider>(),GetComponent<Collider>());
        }
           
        
    }

    // Update is called once per frame
    void Update()
    {   
        if (dummy)
            {
                return;
            }
        
        // The step is 0.8 * 30 = 24 units per second along the bullet's yaw, set once in Start.
        float z = (float)(0.8 * Mathf.Cos(Mathf.PI*transform.rotation.eulerAngles.y/180) * Time.deltaTime*30);
        float x = (float)(0.8* Mathf.Sin(Mathf.PI*transform.rotation.eulerAngles.y/180)  * Time.deltaTime*30);


        transform.position+= new Vector3(x,0, z);

        // These bounds give the play area: x from -100 to 600 and z from -100 to 500.
        if(transform.position.x < -100 || transform.position.x > 600 || transform.position.z < -100 || transform.position.z > 500)
        {
            Destroy(gameobject);
        }


    }

    /// <summary>
    /// Any collision not ignored above destroys the object assigned to gameobject.
    /// </summary>
    void OnCollisionEnter(Collision col){
        Destroy(gameobject);
    }
    
    
}
