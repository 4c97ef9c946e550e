using UnityEngine;

public class TargetAreaProjector : MonoBehaviour
{
    Transform cameraTransform;
    Projector projector;

    // Start is called before the first frame update
    void Start()
    {
        projector = GetComponent<Projector>();
    }

    // Update is called once per frame
    void Update()
    {
        if (cameraTransform == null)
        {
            // Keeps searching each frame until a CameraController exists.
            CameraController c = FindObjectOfType<CameraController>();
            if (c != null)
            {
                cameraTransform = c.transform;
            }
        }
        else
        {
            float sqrDistanceToCamera = Vector3.SqrMagnitude(cameraTransform.position - transform.position);

            // The projector shows only within 100 units of the camera.
            projector.enabled = sqrDistanceToCamera < 100f * 100f;

        }

    }
}
