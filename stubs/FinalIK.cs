// Stand-in for Final IK (RootMotion.FinalIK): the IK components src keeps references to; they solve nothing.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class FullBodyBipedIK : MonoBehaviour
    {
    }

    public class LimbIK : MonoBehaviour
    {
    }
}
