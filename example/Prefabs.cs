/*
 * Builds the prefabs once and keeps them in public static fields that the scene builders and
 * scripts read. Each prefab is made by passing a builder method to Engine.MakePrefab. Build must
 * run before any scene builder uses these fields. Only the flag is also registered, as the
 * Prefabs/Flag resource. Shape makes a named object with a MeshRenderer and a material from
 * Shader.Find, UiPiece makes a bare RectTransform object, and Child puts a UI piece with one
 * component under a parent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs the scenes and scripts instantiate: the flag with its props, the gate, the rock, and
/// the UI pieces (direction marker, flag letter, obstacle cross, air-time payout) and moon marker.
/// </summary>
public static class Prefabs
{
    public static GameObject flag, gate, rock, direction, flagLetter, moonMarker, obstacleCross, airTime;

    public static void Build()
    {
        flag = Engine.MakePrefab(Flag);
        gate = Engine.MakePrefab(Gate);
        rock = Engine.MakePrefab(Rock);
        direction = Engine.MakePrefab(Direction);
        flagLetter = Engine.MakePrefab(() => UiPiece("Flag Letter").AddComponent<Text>().gameObject);
        moonMarker = Engine.MakePrefab(() => Shape("Moon Marker", null, Vector3.zero));
        obstacleCross = Engine.MakePrefab(() => UiPiece("Obstacle Cross").AddComponent<Image>().gameObject);
        airTime = Engine.MakePrefab(AirTime);
        // Only the flag can be reached by resource path; the other prefabs only through these
        // fields.
        Engine.RegisterResource("Prefabs/Flag", flag);
    }

    static GameObject Shape(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        // Parented with local values kept, as in Player.Node.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        // The material and its shader share the object's name.
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find(name)) { name = name };
        return go;
    }

    static GameObject UiPiece(string name)
    {
        return new GameObject(name, typeof(RectTransform));
    }

    static GameObject Flag()
    {
        GameObject root = new GameObject("Flag");
        root.tag = "Flag";
        root.layer = World.FLAG_LAYER;
        SphereCollider area = root.AddComponent<SphereCollider>();
        area.isTrigger = true;
        // A trigger sphere of radius 6 on the flag layer.
        area.radius = 6f;
        Flag flagScript = root.AddComponent<Flag>();
        // The flag's model stands on its local z, as the flag script turns it (-90 on x).
        GameObject cloth = Shape("Flag Cloth", root.transform, Vector3.zero);
        cloth.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
        // The shadow is a child of the cloth, so it turns with it.
        Shape("Flag Shadow", cloth.transform, Vector3.zero);
        flagScript.flagTransform = cloth.transform;
        // Antenna, ribbon, projector and dome are made with no parent, as separate objects handed
        // to the flag script.
        flagScript.antennaPrefab = Shape("Antenna", null, Vector3.zero);
        flagScript.ribbonPrefab = Shape("Ribbon", null, Vector3.zero);
        GameObject projector = new GameObject("Area Projector");
        projector.AddComponent<Projector>();
        projector.AddComponent<TargetAreaProjector>();
        flagScript.areaProjectorPrefab = projector;
        flagScript.domePrefab = Shape("Dome", null, Vector3.zero);
        return root;
    }

    static GameObject Gate()
    {
        GameObject root = new GameObject("Gate");
        AudioSource hum = root.AddComponent<AudioSource>();
        // Four seconds of silent mono, set to loop.
        hum.clip = AudioClip.Create("gate-hum", 44100 * 4, 1, 44100, false);
        hum.loop = true;
        Gate gateScript = root.AddComponent<Gate>();
        // Posts and their shadows sit 3 units left and right of the centre.
        gateScript.gateTransforms = new[] { Shape("Post Left", root.transform, Vector3.left * 3f).transform, Shape("Post Right", root.transform, Vector3.right * 3f).transform };
        gateScript.gateShadowTransforms = new[] { Shape("Shadow Left", root.transform, Vector3.left * 3f).transform, Shape("Shadow Right", root.transform, Vector3.right * 3f).transform };
        GameObject trigger = new GameObject("Gate Trigger");
        trigger.transform.SetParent(root.transform, false);
        trigger.layer = World.GATE_LAYER;
        BoxCollider box = trigger.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // The trigger is 6 wide, spanning from the post at -3 to the post at +3. It is 4 high and
        // 1 deep.
        box.size = new Vector3(6f, 4f, 1f);
        gateScript.triggerObject = trigger;
        return root;
    }

    static GameObject Rock()
    {
        GameObject root = new GameObject("Rock");
        root.layer = World.ROCK_LAYER;
        SphereCollider body = root.AddComponent<SphereCollider>();
        body.isTrigger = true;
        // A trigger sphere of radius 1.5 on the rock layer.
        body.radius = 1.5f;
        root.AddComponent<Rock>();
        Shape("Rock Mesh", root.transform, Vector3.zero);
        return root;
    }

    static GameObject Direction()
    {
        GameObject root = UiPiece("Direction");
        DirectionArrow arrow = root.AddComponent<DirectionArrow>();
        // Each field gets its own named child under the root.
        arrow.arrow = Child<Image>("Arrow", root);
        arrow.distanceText = Child<Text>("Distance", root);
        arrow.flagLetterText = Child<Text>("Letter", root);
        arrow.lineImage = Child<Image>("Line", root);
        arrow.dotImage = Child<Image>("Dot", root);
        return root;
    }

    static GameObject AirTime()
    {
        GameObject root = UiPiece("Air Time");
        EnergyAdderUI payout = root.AddComponent<EnergyAdderUI>();
        payout.addEnergyText = Child<Text>("Amount", root);
        payout.addEnergyCircle = Child<Image>("Circle", root);
        payout.addEnergyCircleExtra = Child<Image>("Circle Extra", root);
        return root;
    }

    static T Child<T>(string name, GameObject parent) where T : Component
    {
        GameObject go = UiPiece(name);
        // Parented with local values kept, so the child starts at the parent's origin.
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }
}
