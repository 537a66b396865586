/*
 * A layout's root; Strips searches its active children each time it is read.
 */
using Planes.Game.Landing;
using UnityEngine;

namespace Planes.Levels
{
    public class LevelEnvironmentData : MonoBehaviour
    {
        public LandingStrip[] Strips => GetComponentsInChildren<LandingStrip>();
    }
}
