/*
 * Puts a layout into play by cloning the given prefab and keeping the clone as CurrentLevel.
 * DestroyLevel destroys that clone if it is still alive.
 */
using UnityEngine;

namespace Planes.Levels
{
    public class LevelSpawner : MonoBehaviour
    {
        public LevelEnvironmentData CurrentLevel { get; private set; }

        public void SetupLevel(LevelEnvironmentData level)
        {
            CurrentLevel = Instantiate(level);
        }

        public void DestroyLevel()
        {
            if (CurrentLevel)
            {
                Destroy(CurrentLevel.gameObject);
            }
        }
    }
}
