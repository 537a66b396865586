/*
 * Marker component that SetPosition places at a touch position. TouchedAircraft reads the input
 * controller's current plane, so a Finger holds no state of its own, and Snapper and LandingStrip
 * use it to find the plane a path belongs to.
 */
using UnityEngine;

using Planes.Game.Aircrafts;
using Planes.CoreModules;


namespace Planes.GameInput
{
    public class Finger : MonoBehaviour
    {
        public Aircraft TouchedAircraft
        {
            get
            {
                return Core.GameInput.TouchedAircraft;
            }
        }

        public void SetPosition(Vector3 pos)
        {
            transform.position = pos;
        }

        public bool HasAircraft()
        {
            return TouchedAircraft != null;
        }
    }
}
