using UnityEngine;

public class LoadingCamera : CameraBase
{
    // Start is called before the first frame update
    void Start()
    {
        // Runs the base setup before the first FOV update.
        base.Start();
        UpdateFOV(false);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateFOV(false);
    }
}
