/*
 * Turns one UI button into either an on/off toggle or one of three camera-mode selectors, with its
 * role chosen in Start from substrings of the button's object name. Toggle buttons flip pressed
 * and recolor green or red. They then show or hide UI_Element, move it on or off screen, or set
 * click_ground or mobile on the script2 found on the soldier object. Camera buttons highlight
 * themselves blue, reset the other two camera buttons found by name, and call the matching script2
 * view method.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Options_Buttons : MonoBehaviour
{
    public bool pressed;
    public GameObject UI_Element;
    public Button button;
    private script2 scri;
    /// <summary>
    /// Set for Shortcuts buttons, whose element is hidden by moving it to y -10000 and shown again
    /// at y 0 rather than being deactivated.
    /// </summary>
    private bool stay_there;
    private bool clickground;
    private bool mobile_;
    /// <summary>
    /// 0 for plain toggles; 1, 2 and 3 for First Person, Normal View and Free Camera. The checks
    /// run in order, so a name matching several of them takes the last.
    /// </summary>
    private int camera_status;
    void Start()
    {
        if (button.gameObject.name.Contains("Shortcuts"))
        {
            stay_there = true;
        }
        if (button.gameObject.name.Contains("First Person"))
        {
            camera_status = 1;
        }
        if (button.gameObject.name.Contains("Normal View"))
        {
            camera_status = 2;
        }
        if (button.gameObject.name.Contains("Free Camera"))
        {
            camera_status = 3;
        }
        if (button.gameObject.name.Contains("ClickGround"))
        {
            clickground = true;
        }
        if (button.gameObject.name.Contains("Mobile"))
        {
            mobile_ = true;
        }
        // Must be looked up before the initial-state code below writes to scri.
        scri = GameObject.Find("soldier").GetComponent(typeof(script2)) as script2;

        //Camera Status
        if (camera_status > 0)
        {
            // A pressed camera button starts blue (0, 0.5, 1) and the others pale blue; Vector4
            // converts implicitly to Color.
            if (pressed)
            {
                ColorBlock cb = button.colors;
                cb.normalColor = new Vector4(0,0.5f,1f,1f);
                cb.highlightedColor = new Vector4(0,0.5f,1f,1f);
                GetComponent<Button>().colors = cb;
            }
            else
            {
                ColorBlock cb = button.colors;
                cb.normalColor = new Vector4(0.69f, 0.78f, 0.97f, 1f);
                cb.highlightedColor = new Vector4(0.69f, 0.78f, 0.97f, 1f);
                GetComponent<Button>().colors = cb;
            }
            button.onClick.AddListener(click_camera_status_button);
        }
        else
        { 


            // In the initial pressed state, the button turns green and the element or mobile mode
            // is switched on; ClickGround and Shortcuts buttons change nothing else here.
            if (pressed)
            {
                ColorBlock cb = button.colors;
                cb.normalColor = Color.green;
                cb.highlightedColor = Color.green;
                GetComponent<Button>().colors = cb;
                if (!clickground)
                {
                    if (!stay_there)
                    {
                        if (mobile_)
                        {
                            scri.mobile = true;
                        }
                        else
                        {
                            UI_Element.SetActive(true);
                        }
                    }
                }
            }
            else
            {
                // In the unpressed state, the button turns red and mobile is switched off, or the
                // element is hidden by moving or deactivating it; ClickGround buttons only
                // recolor.
                ColorBlock cb = button.colors;
                cb.normalColor = Color.red;
                cb.highlightedColor = Color.red;
                GetComponent<Button>().colors = cb;
                if (mobile_)
                {
                    scri.mobile = false;
                }
                else if (!clickground)
                {
                    if (stay_there)
                    {
                        UI_Element.transform.position = new Vector2(UI_Element.transform.position.x, -10000);
                    }
                    else
                    {
                        UI_Element.SetActive(false);
                    }
                }
            }
            button.onClick.AddListener(click_UI_button);
        }
    }
    /// <summary>
    /// Each click flips pressed and applies the same effects as the initial setup, and a
    /// ClickGround button also copies pressed into scri.click_ground.
    /// </summary>
    public void click_UI_button()
    {
        pressed = !pressed;
        if (pressed)
        {
            ColorBlock cb = button.colors;
            cb.normalColor = Color.green;
            cb.highlightedColor = Color.green;
            GetComponent<Button>().colors = cb;
            if (clickground)
            {
                scri.click_ground = pressed;
            }
            else
            {
                if (stay_there)
                {
                    UI_Element.transform.position = new Vector2(UI_Element.transform.position.x, 0);
                }
                else
                {
                    if (mobile_)
                    {
                        scri.mobile = true;
                    }
                    else
                    {
                        UI_Element.SetActive(true);
                    }
                }
                // Opening an Inventory button also refreshes scri's slots; closing it does not.
                if (button.gameObject.name.Contains("Inventory"))
                {
                    scri.update_slots();
                }
            }
        }
        else
        {
            ColorBlock cb = button.colors;
            cb.normalColor = Color.red;
            cb.highlightedColor = Color.red;
            GetComponent<Button>().colors = cb;
            if (clickground)
            {
                scri.click_ground = pressed;
            }
            else
            {
                if (stay_there)
                {
                    UI_Element.transform.position = new Vector2(UI_Element.transform.position.x, -10000);
                }
                else
                {
                    if (mobile_)
                    {
                        scri.mobile = false;
                    }
                    else
                    {
                        UI_Element.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each camera button knows its own mode from camera_status and resets the other two by exact
    /// object name, so those objects must exist under those names, or GameObject.Find returns null.
    /// </summary>
    public void click_camera_status_button()
    {
        //First Person is pressed
        if(camera_status == 1)
        {
            ColorBlock cb = button.colors;
            cb.normalColor = new Vector4(0, 0.5f, 1f, 1f);
            cb.highlightedColor = new Vector4(0, 0.5f, 1f, 1f);
            GetComponent<Button>().colors = cb;

            // Rereads this button's colors as the base for the pale block, so the other buttons
            // share its remaining color settings.
            cb = button.colors;
            cb.normalColor = new Vector4(0.69f, 0.78f, 0.97f, 1f);
            cb.highlightedColor = new Vector4(0.69f, 0.78f, 0.97f, 1f);
            GameObject.Find("Normal View").GetComponent<Button>().colors = cb;
            GameObject.Find("Free Camera").GetComponent<Button>().colors = cb;

            scri.outside_first_person();
        }
        //Normal View is pressed
        else if (camera_status == 2)
        {
            ColorBlock cb = button.colors;
            cb.normalColor = new Vector4(0, 0.5f, 1f, 1f);
            cb.highlightedColor = new Vector4(0, 0.5f, 1f, 1f);
            GetComponent<Button>().colors = cb;

            cb = button.colors;
            cb.normalColor = new Vector4(0.69f, 0.78f, 0.97f, 1f);
            cb.highlightedColor = new Vector4(0.69f, 0.78f, 0.97f, 1f);

            GameObject.Find("First Person").GetComponent<Button>().colors = cb;
            GameObject.Find("Free Camera").GetComponent<Button>().colors = cb;

            scri.outside_normal_view();
        }
        else if (camera_status == 3)
        {
            ColorBlock cb = button.colors;
            cb.normalColor = new Vector4(0, 0.5f, 1f, 1f);
            cb.highlightedColor = new Vector4(0, 0.5f, 1f, 1f);
            GetComponent<Button>().colors = cb;

            cb = button.colors;
            cb.normalColor = new Vector4(0.69f, 0.78f, 0.97f, 1f);
            cb.highlightedColor = new Vector4(0.69f, 0.78f, 0.97f, 1f);
            GameObject.Find("Normal View").GetComponent<Button>().colors = cb;
            GameObject.Find("First Person").GetComponent<Button>().colors = cb;

            scri.outside_free_camera();
        }


    }
}
