/*
 * Spins the object each frame at rotateVector degrees per second, in local or world space as
 * rotateSpace picks.
 */
using UnityEngine;

namespace EpicToonFX
{
    public class ETFXRotation : MonoBehaviour
    {
        public spaceEnum rotateSpace;
        [Header("Rotate axises by degrees per second")]
        public Vector3 rotateVector = Vector3.zero;

        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
            if (rotateSpace == spaceEnum.Local)
            {
                // Multiplying by deltaTime turns degrees per second into the angle for this frame,
                // so speed doesn't depend on frame rate.
                transform.Rotate(rotateVector * Time.deltaTime);
            }
            if (rotateSpace == spaceEnum.World)
            {
                transform.Rotate(rotateVector * Time.deltaTime, Space.World);
            }

        }

        public enum spaceEnum
        {
            Local,
            World
        }
    }
}
