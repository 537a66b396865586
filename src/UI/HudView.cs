/*
 * Keeps three HUD texts current from events: the level number and landing target when the level
 * controller announces a level, the landed count when the level score changes, and the total when
 * the overall score changes.
 */
using Planes.CoreModules;
using Planes.Game;
using Planes.Game.Score;
using UnityEngine;
using UnityEngine.UI;

namespace Planes.UI
{
    public class HudView : MonoBehaviour
    {
        [SerializeField] private Text levelText;
        [SerializeField] private Text landedText;
        [SerializeField] private Text totalText;

        private void Awake()
        {
            Core.Game.LevelController.OnLevelUpdate += OnLevelUpdate;
            Core.Score.OnLevelScoreUpdate += OnLevelScoreUpdate;
            Core.Score.OnTotalScoreUpdate += total => totalText.text = "Total " + total;
        }

        private void OnLevelUpdate(LevelData data)
        {
            levelText.text = "Level " + data.LevelNumber;
            // Redraws the landed text against the new target using the current static level score,
            // so a level score of 0 with target 3 shows "0/3" without waiting for a score event.
            OnLevelScoreUpdate(ScoreController.LevelScore, data.AircraftsToLandCount);
        }

        private void OnLevelScoreUpdate(int landed, int target)
        {
            landedText.text = landed + "/" + target;
        }
    }
}
