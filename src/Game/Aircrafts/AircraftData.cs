/*
 * Pairs a landing strip type with the plane prefab used for it; both are serialized and exposed
 * read-only.
 */
using System;
using Planes.Game.Landing;
using UnityEngine;

namespace Planes.Game.Aircrafts
{
    [Serializable]
    public class AircraftData
    {
        [SerializeField] private LandStripType landingStripType;
        [SerializeField] private Aircraft prefab;

        public LandStripType LandingStripType => landingStripType;
        public Aircraft Prefab => prefab;
    }
}
