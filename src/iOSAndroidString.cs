using UnityEngine;
using UnityEngine.UI;

public class iOSAndroidString : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

        // The label is always PURCHASE on every platform.
        GetComponent<Text>().text = "PURCHASE";
    }
}
