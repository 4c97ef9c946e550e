using UnityEngine;
using UnityEngine.UI;

public class iOSAndroidString : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

        Text t = GetComponent<Text>();
        // The label is always PURCHASE on every platform.
        t.text = "PURCHASE";
    }
}
