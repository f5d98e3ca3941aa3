using UnityEngine;

namespace DefaultNamespace
{
    public interface LightInteractable
    {
        /// <summary>
        /// A function to act like onTriggerEnter but for laser stuff.
        /// </summary>
        public void OnLightTouch(LaserType laserType)
        {
        }
    }
}
