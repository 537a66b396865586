using System.Collections.Generic;
using UnityEngine;

namespace Planes.Levels
{
    [CreateAssetMenu(fileName = "LevelsAsset.asset", menuName = "Planes/LevelsAsset")]
    public class LevelsAsset : ScriptableObject
    {
        [SerializeField] private List<LevelEnvironmentData> levels = new List<LevelEnvironmentData>();

        /// <summary>
        /// With two layouts, index 2 wraps to 0 and index 3 to 1. An empty list throws
        /// DivideByZeroException, and a negative index gives a negative remainder and fails.
        /// </summary>
        public LevelEnvironmentData GetLevel(int idx)
        {
            // Layouts repeat in order once the list runs out.
            return levels[idx % levels.Count];
        }
    }
}
