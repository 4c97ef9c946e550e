/*
 * Keeps the object at its starting offset from the camera on X and Z, at a fixed height above the
 * world top, and turns it to face the camera every frame.
 */
using UnityEngine;

public class FixedObject : MonoBehaviour
{
    private Vector3 offset;
    private Transform cameraTransform;
    private float terrainY;
    
    // Use this for initialization
    void Start ()
    {

        terrainY = World.instance.GetTop();
        cameraTransform = Camera.main.transform;
        offset = transform.position;
	}

    private void Update()
    {
        transform.position = new Vector3(cameraTransform.position.x + offset.x, terrainY + offset.y, cameraTransform.position.z + offset.z);
        transform.LookAt(cameraTransform);
    }
}
