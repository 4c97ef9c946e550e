/*
 * Keeps a slowly turning sky object centred on the camera. It also places an earth model at a
 * fixed offset from the camera, at a height set by the saved area and the terrain top. Each
 * LateUpdate spins the earth about its own forward axis. It also passes the sky's inverse rotation
 * to the earth material as a light rotation matrix.
 */
using UnityEngine;

public class SkyHandler : MonoBehaviour
{
    Material earthMaterial;
    public Transform earthTransform;

    public float skySpeed = 0.003f;
    public float earthRotSpeed = 0.5f;

    Quaternion earthRotation;

    public Vector3 earthOffset;

    Transform cameraTransform;

    float terrainY;

    // Start is called before the first frame update
    void Start()
    {
        int area = Moon.SeedToArea(Settings.GetLastLoadedAreaSeed());
        Debug.Log("Earth: " + area);

        terrainY = World.instance.GetTop();

        cameraTransform = Camera.main.transform;
        earthOffset = earthTransform.position;
        // Higher areas place the earth lower: area 0 puts it 1800 above the terrain top, and area
        // 5 puts it at 600.
        earthOffset.y = 1800f - (area) * 0.16f * 1500f;
        // Renderer.material gives this renderer its own material instance, so the matrix set later
        // affects only this earth.
        earthMaterial = earthTransform.GetComponent<Renderer>().material;

        earthRotation = Quaternion.Euler(Random.Range(-50f, 50f), 0f, Random.Range(0f, 360f));

        transform.rotation = Random.rotation;
    }

    // Update is called once per frame
	void LateUpdate()
    {
        // Runs in LateUpdate, so the camera has already moved this frame.
        transform.position = new Vector3(cameraTransform.position.x, cameraTransform.position.y, cameraTransform.position.z);
        transform.RotateAround(Vector3.one, Time.deltaTime * skySpeed);

        earthTransform.position = new Vector3(cameraTransform.position.x + earthOffset.x, terrainY + earthOffset.y, cameraTransform.position.z + earthOffset.z);
        earthRotation = Quaternion.AngleAxis(Time.deltaTime * earthRotSpeed, earthTransform.forward) * earthRotation;
        earthTransform.rotation = earthRotation;
        Quaternion q;
        q =Quaternion.Inverse(transform.rotation) * Quaternion.Euler(0f, 90f, 0f);
        Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, q, new Vector3(1f, 1f, 1f));
        earthMaterial.SetMatrix("_LightRotation", m);
    }
}
