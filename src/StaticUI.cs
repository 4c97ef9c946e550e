/*
 * Keeps the first StaticUI object alive across scene loads and destroys any later copy.
 */
using UnityEngine;

public class StaticUI : MonoBehaviour
{

    public static StaticUI instance;

    void Start()
    {
		if(StaticUI.instance == null){
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update ()
    {
		
	}
}
