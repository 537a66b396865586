/*
 * Detects a Finger entering this object's 2D trigger and raises onSnap only when the finger lies
 * within maxSnapAngle of the object's up direction. LandingStrip listens to onSnap.
 */
using Planes.GameInput;
using UnityEngine;
using UnityEngine.Events;


namespace Planes.Game.Landing
{
    [RequireComponent(typeof(Collider2D))]
    public class Snapper : MonoBehaviour
    {
        /// <summary>
        /// Vector3.Angle returns 0 to 180 degrees, so 180 accepts every entry direction and 0
        /// accepts only a finger exactly along up.
        /// </summary>
        [Range(0,180)]
        [SerializeField] private float maxSnapAngle;

        public UnityAction<Finger> onSnap;

        private void OnTriggerEnter2D(Collider2D other)
        {
            Finger finger = other.GetComponent<Finger>();
            if (finger != null && CanSnap(finger))
            {
                onSnap(finger);
            }
        }

        private bool CanSnap(Finger finger)
        {
            // Direction from the snapper to the finger. A finger directly opposite up gives 180
            // degrees.
            Vector3 vectorFromWayPoint = finger.transform.position - transform.position;

            float angle = Vector3.Angle(vectorFromWayPoint, transform.up);

            return angle <= maxSnapAngle;
        }
    }
}
