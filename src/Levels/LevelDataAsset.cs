/*
 * Holds the level settings in order, indexed by level number.
 */
using System.Collections.Generic;
using Planes.Game;
using UnityEngine;

namespace Planes.Levels
{
    [CreateAssetMenu(fileName = "LevelDataAsset.asset", menuName = "Planes/LevelDataAsset")]
    public class LevelDataAsset : ScriptableObject
    {
        [SerializeField] private List<LevelData> levels = new List<LevelData>();

        public LevelData GetDataByIdx(int idx)
        {
            if (idx < levels.Count)
            {
                return levels[idx];
            }
            // Past the list's end, the last entry is reused with its index rewritten: with three
            // entries, index 5 returns entry 2 relabeled 5. An empty list fails here.
            LevelData last = levels[levels.Count - 1];
            last.OverrideLevelIdx(idx);
            return last;
        }
    }
}
