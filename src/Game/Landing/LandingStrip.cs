/*
 * Accepts a drawn path into a landing strip. Awake subscribes to the Snapper among its children.
 * When a Finger enters that Snapper at an allowed angle while touching a plane bound for this
 * strip's type, the plane's autopilot gets the strip's approach points and path drawing stops.
 */
using Planes.CoreModules;
using Planes.Game.Aircrafts;
using Planes.GameInput;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Planes.Game.Landing
{
    public class LandingStrip : MonoBehaviour
    {
        /// <summary>
        /// Their world positions are passed to FinishLine in list order.
        /// </summary>
        [SerializeField] private List<Transform> landingStart;
        [SerializeField] private LandStripType type;

        public LandStripType Type
        {
            get { return type; }
        }

        private void Awake()
        {
            Snapper snapper = GetComponentInChildren<Snapper>();
            snapper.onSnap += OnFingerInStrip;
        }

        private void OnFingerInStrip(Finger finger)
        {
            // The finger test uses Unity's object truth check, so a destroyed Finger counts as
            // absent. Planes bound for another strip type are ignored.
            if (finger && finger.HasAircraft() && IsCorrectType(finger.TouchedAircraft))
            {
                Vector3[] points = landingStart.Select(x => x.position).ToArray();

                finger.TouchedAircraft.AutoPilot.FinishLine(points);
                Core.GameInput.StopDrawing();
            }
        }

        private bool IsCorrectType(Aircraft aircraft)
        {
            return type.Equals(aircraft.TargetStripType);
        }
    }
}
