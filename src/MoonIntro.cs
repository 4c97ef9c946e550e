using UnityEngine;

/// <summary>
/// The moon seen in the first area's intro pan; the pan fades it, and the sky through fadeSky, out.
/// </summary>
public class MoonIntro : MonoBehaviour
{
    public Material fadeSky;
}
