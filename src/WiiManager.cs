/*
 * Keeps its game object alive across scene loads and otherwise does nothing.
 */
using UnityEngine;

public class WiiManager : MonoBehaviour
{

	void Start () {
        DontDestroyOnLoad(gameObject);
	}
	
	void Update () {
		
	}
}
