using UnityEngine;

/// <summary>
/// Keeps its object's world rotation as it was when added, however the parents turn, so the
/// children hung on it stay upright.
/// </summary>
public class StillRotation : MonoBehaviour
{
    Quaternion m_rotation;

    void Awake()
    {
        m_rotation = transform.rotation;
    }

    void LateUpdate()
    {
        transform.rotation = m_rotation;
    }
}
