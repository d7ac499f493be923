using UnityEngine;
using UnityEngine.UI;

public class OnHover : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Set on every GUI event, so the buttons' hover text stays cyan; the host's show command
    /// prints this colour.
    /// </summary>
    void OnGUI()
    {
        GUI.skin.button.hover.textColor = Color.cyan;
    }
}
