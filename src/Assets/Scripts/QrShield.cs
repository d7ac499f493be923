/*
 * Runs a buy counter for one item kind named by thing: Start picks the unit price and hooks the
 * add and subtract buttons, and each change shows the count and the total cost. Apples change in
 * steps of 10. Update only logs which button a mouse-click raycast hits.
 */
using UnityEngine;
using UnityEngine.UI;

public class QrShield : MonoBehaviour
{
    public GameObject shield;
    public Button add;
    public Button substract;
    public Text penguins;
    public Text cost;
    private int number = 0;
    /// <summary>
    /// Stays -1 for an unknown thing, so the cost then shows a negative multiple.
    /// </summary>
    private int price = -1;
    private TextMesh t;
    private float timer;
    public string thing = "";

    private int price_sheep = 5;
    private int price_rabbit = 9;
    private int price_penguin = 15;
    private int price_monkey = 28;
    private int price_pig = 43;
    private int price_bear = 58;
    private int price_apple = 3;
    float invoice_delay = 0.2f;

    void Start()
    {
        number = 0;
        if (thing == "sheep")
            price = price_sheep;
        if (thing == "rabbit")
            price = price_rabbit;
        if (thing == "pig")
            price = price_pig;
        if (thing == "penguin")
            price = price_penguin;
        if (thing == "bear")
            price = price_bear;
        if (thing == "monkey")
            price = price_monkey;
        if (thing == "apple")
            price = price_apple;

        add.onClick.AddListener(add_function);
        substract.onClick.AddListener(remove_function);
    }
                           
    /// <summary>
    /// Apples add 10 per click, so one click shows 10 and cost 30.
    /// </summary>
    void add_function()
    {
        number += 1;
        if (thing == "apple")
            number += 9;
        display();        
    }

    void remove_function()
    {
        // A count at or below 0 is never lowered further.
        if (number <= 0)
            return;
        number -= 1;
        if (thing == "apple")
            number -= 9;
        display();
    }

    void display()
    {        
        penguins.text = number.ToString();
        // Total is count times unit price, e.g. 3 pigs at 43 give 129.
        cost.text = (number * price).ToString();
    }

	// Update is called once per frame
	void Update ()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 100))
            {
                if (hit.transform.gameObject == add.gameObject)
                {
                    Debug.Log("Add");
                }
                if (hit.transform.gameObject == substract.gameObject)
                {
                    Debug.Log("Remove");
                }
            }
        }
    }
}
