/*
 * Holds the aircraft in flight. Each Aircraft adds itself on enable and removes itself on disable.
 */
using System.Collections.Generic;

namespace Planes.Game.Aircrafts
{
    public class AirTrafficControll
    {
        public List<Aircraft> AircraftsInAir { get; } = new List<Aircraft>();
        public int AircraftsInAirCount => AircraftsInAir.Count;
    }
}
