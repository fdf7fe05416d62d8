// Stand-in for Cinemachine: the free-look camera's X axis.
namespace Cinemachine;

/// <summary>
/// This is a plain Component here, so no Update ever reaches it; Cinemachine's class derives from
/// MonoBehaviour.
/// </summary>
public class CinemachineFreeLook : UnityEngine.Component
{
    public AxisState m_XAxis;
}

public struct AxisState
{
    public float Value;
}
