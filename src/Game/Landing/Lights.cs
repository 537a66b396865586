/*
 * Animates a strip's landing lights in response to input events from Core.GameInput. Touching a
 * plane bound for the parent LandingStrip's type starts a repeating sweep that lights groups in
 * list order. Releasing the touch stops every sweep and darkens all lights, and a matching plane
 * reaching its target lights them all. Subscriptions are made in OnEnable and removed in
 * OnDisable, which skips the removal when Core.Instance is gone.
 */
using System.Collections;
using System.Collections.Generic;
using Planes.CoreModules;
using Planes.Game.Aircrafts;
using Planes.GameInput;
using Planes.Save;
using UnityEngine;


namespace Planes.Game.Landing
{
    public class Lights : MonoBehaviour
    {
        private LandingStrip targetLandingStrip;

        /// <summary>
        /// Seconds that each group stays lit before the sweep moves on to the next group.
        /// </summary>
        [SerializeField] private float lightsOffset = 0.05f;
        /// <summary>
        /// Number of lights lit together per step. It must be at least 1, because the sweep
        /// advances its index by this amount.
        /// </summary>
        [SerializeField] private int lightsAtOnce = 2;
        /// <summary>
        /// The sweep follows this list's order. AddChildsToComponent fills it from the hierarchy.
        /// </summary>
        [SerializeField] private List<LandingLight> lights = new List<LandingLight>();

        private void Awake()
        {
            targetLandingStrip = GetComponentInParent<LandingStrip>();
        }

        private void OnEnable()
        {
            InputController inp = Core.GameInput;
            inp.OnAircraftTouched += TryToLightPath;
            inp.OnAircraftUntouched += StopLights;
            inp.OnAircraftOnTarget += OnAircraftOnTarget;
        }

        private void OnDisable()
        {
            if (Core.Instance != null)
            {
                InputController inp = Core.GameInput;
                inp.OnAircraftTouched -= TryToLightPath;
                inp.OnAircraftUntouched -= StopLights;
                inp.OnAircraftOnTarget -= OnAircraftOnTarget;
            }
        }

        private void OnAircraftOnTarget(Aircraft aircraft)
        {
            if (aircraft.TargetStripType == targetLandingStrip.Type)
            {
                LightAll();
            }
        }

        private void Start()
        {
            for (int i = 0; i < lights.Count; i++)
            {
                lights[i].TurnOff();
            }
        }

        private void LightAll()
        {
            for (int i = 0; i < lights.Count; i++)
            {
                lights[i].TurnOn();
            }
        }

        private void TryToLightPath(Aircraft aircraft)
        {
            if (aircraft.TargetStripType == targetLandingStrip.Type)
            {
                StartCoroutine(LightPath());
            }
        }

        /// <summary>
        /// Repeats until StopLights runs: two sweeps start 0.5 s apart, then a 2 s gap follows, so
        /// one cycle takes 2.5 s.
        /// </summary>
        private IEnumerator LightPath()
        {
            while (true)
            {
                StartCoroutine(LightPathCoroutine());
                yield return new WaitForSeconds(0.5f);
                StartCoroutine(LightPathCoroutine());
                yield return new WaitForSeconds(2f);
            }
        }

        private IEnumerator LightPathCoroutine()
        {
            // With 5 lights and lightsAtOnce of 2, the groups are 0–1, 2–3 and 4, with the i + j
            // bound trimming the last group. A lightsOffset of 0.05 then gives a 0.15 s sweep.
            for (int i = 0; i < lights.Count; i += lightsAtOnce)
            {
                for (int j = 0; j < lightsAtOnce && i + j < lights.Count; j++)
                {
                    lights[i+j].TurnOn();
                }
                yield return new WaitForSeconds(lightsOffset);
                // Each group goes dark as the sweep moves on, so every sweep is seen.
                for (int j = 0; j < lightsAtOnce && i + j < lights.Count; j++)
                {
                    lights[i+j].TurnOff();
                }
            }
        }

        private void StopLights()
        {
            // Stops the repeating loop and any sweep in progress, then darkens all lights. A sweep
            // cut between its on and off steps would otherwise leave a group lit.
            StopAllCoroutines();
            for (int i = 0; i < lights.Count; i++)
            {
                lights[i].TurnOff();
            }
        }

        /// <summary>
        /// Editor menu action. GetComponentsInChildren also returns a LandingLight on this object
        /// itself, and it lists the lights in hierarchy order.
        /// </summary>
        [ContextMenu("AddChildsToComponent")]
        private void AddChildsToComponent()
        {
            lights.Clear();
            lights.AddRange(GetComponentsInChildren<LandingLight>());
        }
    }
}
