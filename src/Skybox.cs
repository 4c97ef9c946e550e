/*
 * Detaches from its parent camera at start, then follows the camera's position, but not its
 * rotation, after each frame's updates.
 */
using UnityEngine;

public class Skybox : MonoBehaviour
{
    private Transform cameraTransform;

	void Start ()
    {
        cameraTransform = transform.parent;
        transform.SetParent(null);
        transform.rotation = Quaternion.identity;
	}

    private void LateUpdate()
    {
        transform.position = cameraTransform.position;
    }

}
