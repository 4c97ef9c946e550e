using UnityEngine;

public class DevelopmentTools : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Places a named debug cube with no collider, so it never affects physics.
    /// </summary>
    public static void CreateBox(Vector3 position, string boxName)
    {

        GameObject box = GameObject.CreatePrimitive(PrimitiveType.Cube);
        box.transform.position = position;
        box.name = boxName;

        Destroy(box.GetComponent<Collider>());
    }
}
