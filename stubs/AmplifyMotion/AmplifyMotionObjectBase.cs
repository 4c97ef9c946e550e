// Stand-in for the motion blur package (AmplifyMotion): the per-object renderer part. It does nothing here.
using UnityEngine;

public class AmplifyMotionObjectBase : MonoBehaviour
{
}
