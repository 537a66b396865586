/*
 * Switches between the level screens as the game's level events arrive. It subscribes to the
 * started, finished and failed events in Awake and shows the start view in Start. On start it
 * hides every result view and shows the pause button. On finish it fills the result screen with
 * the level number, score and bonus. On failure it shows the failed view.
 */
using CalsaLio.GameplayUI;
using Planes.CoreModules;
using Planes.Game;
using Planes.Game.Score;
using Planes.Utilities;
using UnityEngine;

namespace Planes.UI
{
    public class ViewController : MonoBehaviour
    {
        [SerializeField] private LevelFinishedView resultScreen;
        [SerializeField] private LevelFailedView levelFailedView;
        [SerializeField] private StartView startView;
        [SerializeField] private GameObject skipButton;

        private PauseButton pauseButton;

        /// <summary>
        /// Finds the pause button on first use and caches it. Unity's null check makes a destroyed
        /// button trigger a new search. Callers still check the result because no button may exist.
        /// </summary>
        private PauseButton PauseButton
        {
            get
            {
                if(pauseButton == null) pauseButton = FindObjectOfType<PauseButton>();
                return pauseButton;
            }
        }

        private void Awake()
        {
            Core.Game.onLevelStarted += OnLevelStarted;
            Core.Game.onLevelFinished += OnLevelFinished;
            Core.Game.onLevelFailed += OnLevelFailed;
        }

        private void Start()
        {
            startView.Activate();
        }

        private void OnLevelStarted()
        {
            resultScreen.Deactivate();
            levelFailedView.Deactivate();
            startView.Deactivate();
            if(PauseButton) PauseButton.Activate();
        }

        private void OnLevelFinished()
        {
            var levelData = Core.Game.LevelController.LvlData;
            resultScreen.SetUp(levelData.LevelNumber, ScoreController.LevelScore, levelData.LevelBonus);
            resultScreen.Activate();
            if(PauseButton) PauseButton.Deactivate();
        }
        private void OnLevelFailed()
        {
            LevelData levelData = Core.Game.LevelController.LvlData;
            // Both conditions must hold. For example, with 3 losses required and minimum level 5,
            // three straight losses on level 5 show the button, but the same losses on level 4
            // hide it.
            skipButton.SetActive(GameMaster.GamesLostInRow >= Core.CustomConfig.GamesLostToShowSkipButton
                && levelData.LevelNumber >= Core.CustomConfig.MinLevelToShowSkipButton);
            levelFailedView.SetUp(ScoreController.LevelScore);
            levelFailedView.Activate();
        }
    }
}
