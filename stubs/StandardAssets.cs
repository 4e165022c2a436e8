// Stand-in for Unity's Standard Assets (third-person character and camera rig), which are not
// available here: only the fields that playerSize sets.
namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class ThirdPersonCharacter : UnityEngine.MonoBehaviour
    {
        public float m_MoveSpeedMultiplier = 1f;
    }
}

namespace UnityStandardAssets.Cameras
{
    public class ProtectCameraFromWallClip : UnityEngine.MonoBehaviour
    {
        public float closestDistance = 0.5f;
    }
}
