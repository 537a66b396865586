/*
 * A plane that registers itself in the game master's air-traffic list while it is enabled. It
 * passes collisions to the game master unless god mode is on. On landing it raises OnLand, reports
 * the landing, then destroys its object. Awake fetches the AutoPilot that must sit on the same
 * object.
 */
using Planes.CoreModules;
using Planes.Game.Landing;
using UnityEngine;
using UnityEngine.Events;

namespace Planes.Game.Aircrafts
{
    [RequireComponent(typeof(AutoPilot))]
    public class Aircraft : MonoBehaviour
    {
        [SerializeField] private LandStripType targetStripType;

        public UnityAction OnLand;

        public AutoPilot AutoPilot { get; private set; }

        public LandStripType TargetStripType => targetStripType;

        private void Awake()
        {
            AutoPilot = GetComponent<AutoPilot>();
        }

        private void OnEnable()
        {
            Core.Game.ATC.AircraftsInAir.Add(this);
        }

        private void OnDisable()
        {
            // When no Core can be found, Instance is null and the removal is skipped instead of
            // failing.
            if (Core.Instance != null)
            {
                Core.Game.ATC.AircraftsInAir.Remove(this);
            }
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (!Core.Game.isGodMode)
            {
                Core.Game.Collision(collision);
            }
        }

        public void Land()
        {
            if (OnLand != null)
            {
                OnLand();
            }
            Core.Game.AircraftLanded();
            Despawn();
        }

        public void Despawn()
        {
            Destroy(gameObject);
        }
    }
}
