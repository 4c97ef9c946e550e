using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeAdder3D : MonoBehaviour
{

    /// <summary>
    /// This field is per instance, so the check in Start only sees the value this component set
    /// itself.
    /// </summary>
    TimeAdder3D instance;
    Board board;

    Transform cameraTransform;
    // Use this for initialization
    void Start()
    {
		if(instance != null){
            Destroy(this);
            return;
        }
        instance = this;
        cameraTransform = GameObject.FindObjectOfType<CameraController>().transform;
        board = GameObject.FindObjectOfType<Board>();
    }

    public void Show(){
        StopAllCoroutines();
        StartCoroutine(Animate());
    }


    /// <summary>
    /// The label appears 15 units ahead of and 1 unit right of the board, lifted 2 units above the
    /// ground, and drifts right for a second while turning to face the camera.
    /// </summary>
    IEnumerator Animate(){
        Vector3 pos = board.transform.position + board.transform.forward * 15 + board.transform.right * 1;
        transform.position = World.instance.GetGroundAt(pos) + Vector3.up * 2;

        float t = 0;
        while(t < 1){
            t += Time.deltaTime;
            transform.position += transform.right * Time.deltaTime * 1f;

            Vector3 lookDirection = cameraTransform.position - transform.position;
            lookDirection.y = 0;
            transform.rotation = Quaternion.LookRotation(lookDirection);

            yield return null;
        }
        // Parking the object far away hides it without deactivating it, so coroutines can still
        // start on it.
        transform.position = new Vector3(9999, 9999, 9999);
    }
}
