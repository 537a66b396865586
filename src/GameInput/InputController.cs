/*
 * Turns mouse button 0 into drawn flight paths. A press within touchRadius of a plane selects it,
 * clears its path and raises OnAircraftTouched. While the button is held, the finger follows the
 * pointer, and a path point is added each time it moves pointsDistance from the last one. A
 * release clears the selection and raises OnAircraftUntouched. StopDrawing ends point collection
 * early and raises OnAircraftOnTarget with the still-selected plane.
 */
using Planes.CoreModules;
using Planes.Game.Aircrafts;
using UnityEngine;
using UnityEngine.Events;

namespace Planes.GameInput
{
    public class InputController : MonoBehaviour
    {
        public event UnityAction<Aircraft> OnAircraftTouched;
        public event UnityAction OnAircraftUntouched;
        public event UnityAction<Aircraft> OnAircraftOnTarget;

        [SerializeField] private Finger finger;
        [SerializeField] private float touchRadius = 0.5f;
        [SerializeField] private float pointsDistance = 0.2f;

        private bool isTouching;
        private bool isDrawing;
        private Vector3 lastPoint;

        public Aircraft TouchedAircraft { get; private set; }

        private void Update()
        {
            Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (Input.GetMouseButtonDown(0))
            {
                finger.SetPosition(point);
                Touch(point);
            }
            else if (Input.GetMouseButton(0))
            {
                finger.SetPosition(point);
                // With pointsDistance 0.2 the points lie about 0.2 units apart; a held pointer
                // that doesn't move adds nothing.
                if (isDrawing && Vector3.Distance(point, lastPoint) >= pointsDistance)
                {
                    TouchedAircraft.AutoPilot.AddPoint(point);
                    lastPoint = point;
                }
            }
            else if (Input.GetMouseButtonUp(0) && isTouching)
            {
                isTouching = false;
                isDrawing = false;
                TouchedAircraft = null;
                if (OnAircraftUntouched != null)
                {
                    OnAircraftUntouched();
                }
            }
        }

        private void Touch(Vector3 point)
        {
            // The list is in enable order, so when several planes are in reach the earliest added
            // wins, not the nearest.
            foreach (Aircraft aircraft in Core.Game.ATC.AircraftsInAir)
            {
                if (Vector3.Distance(aircraft.transform.position, point) <= touchRadius)
                {
                    TouchedAircraft = aircraft;
                    isTouching = true;
                    isDrawing = true;
                    lastPoint = point;
                    aircraft.AutoPilot.StartNewPath();
                    if (OnAircraftTouched != null)
                    {
                        OnAircraftTouched(aircraft);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// isTouching stays set, so the later release still raises OnAircraftUntouched.
        /// </summary>
        public void StopDrawing()
        {
            isDrawing = false;
            if (OnAircraftOnTarget != null)
            {
                OnAircraftOnTarget(TouchedAircraft);
            }
        }
    }
}
