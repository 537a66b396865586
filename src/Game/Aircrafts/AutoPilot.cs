/*
 * Flies a plane along its heading, turning each frame toward the next queued point. Drawing adds
 * points one at a time. FinishLine appends a landing route and marks the path as landing, so
 * reaching its last point calls Aircraft.Land. StopMovement and the PauseListener each freeze it
 * through their own flag.
 */
using System.Collections.Generic;
using Planes.CoreModules;
using Planes.Utilities;
using UnityEngine;

namespace Planes.Game.Aircrafts
{
    public class AutoPilot : MonoBehaviour
    {
        [SerializeField] private float speed = 1f;

        private readonly List<Vector3> path = new List<Vector3>();
        private bool isLanding;
        private bool isStopped;
        private bool isPaused;

        private void Awake()
        {
            gameObject.GetOrAddComponent<PauseListener>().AddPauseAction(x => isPaused = x);
        }

        public void StartNewPath()
        {
            path.Clear();
            isLanding = false;
        }

        public void AddPoint(Vector3 point)
        {
            path.Add(point);
        }

        public void FinishLine(Vector3[] points)
        {
            path.AddRange(points);
            isLanding = true;
        }

        public void StopMovement()
        {
            isStopped = true;
        }

        public void ResumeMovement()
        {
            isStopped = false;
        }

        private void Update()
        {
            if (isStopped || isPaused)
            {
                return;
            }

            // Distance per frame: at speed 2, flight factor 1 and 0.02 s, this is 0.04 units.
            float step = speed * Core.Game.LevelController.LvlData.FlightSpeedFactor * Time.deltaTime;
            // Within one step of the next point, the plane snaps onto it and consumes it without
            // moving further that frame.
            if (path.Count > 0 && Vector3.Distance(transform.position, path[0]) <= step)
            {
                transform.position = path[0];
                path.RemoveAt(0);
                if (path.Count == 0 && isLanding)
                {
                    // This happens only at the end of a landing route; a drawn path that runs out
                    // leaves the plane flying straight on.
                    GetComponent<Aircraft>().Land();
                }
                return;
            }
            if (path.Count > 0)
            {
                transform.up = path[0] - transform.position;
            }
            transform.position += transform.up * step;
        }
    }
}
