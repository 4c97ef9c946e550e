/*
 * Logs a fixed message every frame from an endless coroutine, which runs until the object is
 * deactivated or destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Test : MonoBehaviour
{
    void Start ()
    {
        StartCoroutine(TestRoutine());
	}

    IEnumerator TestRoutine()
    {
        while(true)
        {
            Debug.Log("asdf");
            yield return null;
        }
    }
	
	void Update ()
    {
		
	}

}
