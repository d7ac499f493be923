using UnityEngine;

public class Box1 : MonoBehaviour
{   
    public GameObject received_pane;
    public GameObject box;
    public bool paid;
    public float offset;

    // Start is called before the first frame update
    void Start()
    {
        received_pane.SetActive(false);
        paid = false;
    }

    // Update is called once per frame
    void Update()
    {   
        // Moves 0.1 per frame until offset passes 10; from zero that is about 101 frames.
        if(paid && offset <= 10.0f){
            offset += 0.1f;
            box.transform.position += new Vector3(0.1f,0.0f,0.0f);
        }
    }
}
