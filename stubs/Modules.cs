// A plain stand-in for the parts of Unity's events, event system and scene manager that these scripts call,
// and for Cinemachine's virtual camera; it is not Unity's or Cinemachine's code.
using UnityEngine;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        event UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.EventSystems
{
    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 delta;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.Load(sceneBuildIndex);
    }
}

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
