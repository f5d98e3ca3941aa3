// A plain stand-in for Cinemachine's virtual camera, written from what these scripts call; it is not Cinemachine's code.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform m_Follow;

        void LateUpdate()
        {
            if (m_Follow != null)
                transform.position = new Vector3(m_Follow.position.x, m_Follow.position.y, transform.position.z);
        }
    }
}
