/*
 * Runs one level of play. On Start it loads either the saved level or the tutorial level through
 * LevelController, and Begin then either starts the spawn coroutine or hands the spawner to
 * Tutorial. Each landing adds a point to the score, and when the level score reaches the quota the
 * level finishes, the saved index moves on and all planes stop. A collision ends the game and
 * counts a loss in a row, and Continue then either replays the current level or lets Tutorial
 * restart. Spawning depends on two pieces of state: the aircraftSpawned counter and the pause flag
 * set by PauseListener.
 */
using System.Collections;
using HFramework.Core.Signals;
using HFramework.Strange;
using Planes.CoreModules;
using Planes.Game.Aircrafts;
using Planes.Save;
using Planes.Sound;
using Planes.Utilities;
using UnityEngine;
using UnityEngine.Events;
using HFramework.API;


namespace Planes.Game
{
    public class GameMaster : MonoBehaviour
    {
        /// <summary>
        /// Static, so the loss streak outlives any one GameMaster instance. GameOver increments it
        /// and FinishLevel resets it to 0.
        /// </summary>
        public static int GamesLostInRow = 0;
        public UnityAction onLevelFinished;
        public UnityAction onLevelStarted;
        public UnityAction onLevelFailed;
        /// <summary>
        /// Created on first access, so it can be used before Awake runs.
        /// </summary>
        public AirTrafficControll ATC
        {
            get { return airTrafficControll ?? (airTrafficControll = new AirTrafficControll());} 
        }

        public LevelController LevelController { get; private set; }

        private AirTrafficControll airTrafficControll;
        [SerializeField] private PlanesSpawner spawner;

        /// <summary>
        /// Set by PauseListener. While it is true, the spawn loop keeps polling each frame without
        /// spawning.
        /// </summary>
        private bool isGameplayPaused;

        public bool isGodMode = false;

        private bool IsTutorialCompleted => HApi.GetCustomSave<PlanesSave>().IsTutorialCompleted;

        /// <summary>
        /// Counts the planes spawned toward AircraftsToLandCount. It is zeroed when the next level
        /// loads and lowered in ContinueGame.
        /// </summary>
        private int aircraftSpawned;

        private void Awake()
        {
            // Listens to the shared GameEndSignal so that onLevelFailed is raised. OnDestroy
            // removes this listener.
            HContext.GetContext<HFramework.Core.CoreContext>().injectionBinder
                .GetInstance<GameEndSignal>().AddListener(OnLevelFailed);

            gameObject.GetOrAddComponent<PauseListener>().AddPauseAction(x => isGameplayPaused = x);
            LevelController = new LevelController();
        }

        private void Start()
        {
            // The saved tutorial flag decides what loads: the saved level index once the tutorial
            // is done, otherwise the tutorial level.
            if (IsTutorialCompleted)
            {
                LevelController.LoadCurrentLevel();

            }
            else
            {
                LevelController.LoadTutorialLevel();
            }
        }

        public void Begin()
        {
            onLevelStarted.Invoke();

            if (IsTutorialCompleted)
            {
                // Spawning runs as a coroutine, so StopAllCoroutines in FinishLevel and GameOver
                // ends it.
                StartCoroutine(Spawn());
            }
            else
            {
                // During the tutorial, Tutorial spawns its own planes, so no spawn coroutine
                // starts.
                Core.Tutorial.Begin(spawner);
            }
            Core.Score.UpdateScore();
        }

        public void StartNextLevel()
        {
            LoadNextLevel();
            Begin();
            Core.Score.Reset();
        }

        public void SkipLevel()
        {
            // Skipping advances the saved index once, here; LoadNextLevel then loads that level.
            LevelController.IncrementLevel();
            LoadNextLevel();
        }

        private void LoadNextLevel()
        {
            aircraftSpawned = 0;
            LevelController.LoadNextLevel();
            Core.Score.Reset();
        }

        /// <summary>
        /// Loops once per frame while gameplay runs and fewer planes than the quota have spawned.
        /// It spawns only when fewer than MaxPlanesInAir are flying and play is not paused. After a
        /// spawn it waits SpawnInterval times SpawnSpeed, e.g. 2 × 0.5 = 1 second, before checking
        /// again.
        /// </summary>
        private IEnumerator Spawn()
        {
            while (Core.Instance.IsInGameplay && aircraftSpawned < LevelController.LvlData.AircraftsToLandCount)
            {
                if (ATC.AircraftsInAirCount < LevelController.LvlData.MaxPlanesInAir && !isGameplayPaused)
                {
                    spawner.SpawnOnRandomPosition();
                    aircraftSpawned++;

                    yield return new WaitForSeconds(Core.CustomConfig.SpawnInterval* LevelController.LvlData.SpawnSpeed);
                }

                yield return null;
            }
        }


        public void AircraftLanded()
        {
            Core.Score.Add();
            TryToFinishLevel();
        }

        private void TryToFinishLevel()
        {
            // Uses equality with the quota, so the level ends on the landing that brings the score
            // exactly to AircraftsToLandCount.
            if (Score.ScoreController.LevelScore == LevelController.LvlData.AircraftsToLandCount)
            {
                if (IsTutorialCompleted)
                {
                    FinishLevel();
                }
                else
                {
                    FinishTutorial();
                }
            }
        }

        private void FinishTutorial()
        {
            Core.Tutorial.FinishTutorial();
            FinishLevel();
        }

        /// <summary>
        /// The saved index advances here, but the next level only loads when StartNextLevel runs.
        /// </summary>
        private void FinishLevel()
        {
            onLevelFinished.Invoke();
            GamesLostInRow = 0;
            LevelController.IncrementLevel();
            // Stops the spawn coroutine so that no plane appears after the level is won.
            StopAllCoroutines();

            for (int i = 0; i < ATC.AircraftsInAir.Count; i++)
            {
                ATC.AircraftsInAir[i].AutoPilot.StopMovement();
            }
        }

        public void Collision(Collision2D collision)
        {
            GameOver();
        }

        private void GameOver()
        {
            // When Core reports that gameplay is not running, a collision neither vibrates, counts
            // a loss nor calls LoseGame.
            if(!Core.Instance.IsInGameplay)
                return;

            Handheld.Vibrate();
            StopAllCoroutines();

            for (int i = 0; i < ATC.AircraftsInAir.Count; i++)
            {
                ATC.AircraftsInAir[i].AutoPilot.StopMovement();
            }
            SoundController.Instance.PlaySound(SoundType.Crash);
            GamesLostInRow++;
            Core.Instance.LoseGame();
        }

        /// <summary>
        /// Planes are resumed first. In the tutorial branch, Tutorial.Continue restarts the
        /// tutorial level itself.
        /// </summary>
        public void Continue()
        {
            for (int i = 0; i < ATC.AircraftsInAir.Count; i++)
            {
                ATC.AircraftsInAir[i].AutoPilot.ResumeMovement();
            }
            if (IsTutorialCompleted)
            {
                ContinueGame();
            }
            else
            {
                Core.Tutorial.Continue();
            }

        }

        private void ContinueGame()
        {
            // Takes the planes still flying off the counter before RestartLevel despawns them, so
            // they get spawned again. With 5 spawned and 2 in the air, the counter drops to 3.
            aircraftSpawned -= ATC.AircraftsInAirCount;
            LevelController.RestartLevel();
            Begin();
        }

        /// <summary>
        /// Raised by GameEndSignal. The null check lets the signal fire when nothing listens to
        /// onLevelFailed.
        /// </summary>
        private void OnLevelFailed()
        {
            if (onLevelFailed != null)
            {
                onLevelFailed();
            }
        }

        private void OnDestroy()
        {
            HFramework.Core.CoreContext context = HContext.GetContext<HFramework.Core.CoreContext>();
            if (context != null)
            {
                context.injectionBinder.GetInstance<GameEndSignal>().RemoveListener(OnLevelFailed);
            }
        }
    }
}
