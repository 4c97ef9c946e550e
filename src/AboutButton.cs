/*
 * Opens a fixed web page in the system browser when pressed.
 */
using UnityEngine;

public class AboutButton : MonoBehaviour {

    public void Press()
    {
        Application.OpenURL("http://www.studio.example");
    }
}
