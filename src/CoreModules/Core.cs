/*
 * Acts as the scene's hub, holding serialized references to the game master, input, tutorial,
 * config assets and level spawner, which other code reaches through static properties that go
 * through Instance. It tracks whether a level is in play from the game master's started and
 * finished events. It calls UpdateOverall(true) when a level finishes and UpdateOverall(false)
 * when LoseGame runs. The score save is loaded in Start.
 */
using HFramework.Core;
using HFramework.Core.Signals;
using HFramework.Strange;
using Planes.Game;
using Planes.Game.Score;
using Planes.GameInput;
using Planes.Levels;
using Planes.Trajectory;
using Planes.Utilities;
using UnityEngine;
using UnityEngine.Events;

namespace Planes.CoreModules
{
    public class Core : PlanesSingleton<Core>
    {
        /// <summary>
        /// Static, so it is shared by every Core; it is invoked only from LoseGame, before the
        /// score is updated.
        /// </summary>
        public static UnityAction OnGameplayLost;

        [SerializeField] private GameMaster game;
        [SerializeField] private InputController gameInput;
        [SerializeField] private Tutorial tutorial;
        [SerializeField] private CustomConfig customConfig;
        [SerializeField] private PathData pathData;
        [SerializeField] private LevelDataAsset levelDataAsset;
        [SerializeField] private LevelsAsset levelsAsset;
        [SerializeField] private LevelSpawner levelSpawner;

        private readonly ScoreController score = new ScoreController();

        /// <summary>
        /// Each accessor resolves Instance first, so using them when no Core is active fails with a
        /// NullReferenceException.
        /// </summary>
        public static GameMaster Game => Instance.game;
        public static InputController GameInput => Instance.gameInput;
        public static ScoreController Score => Instance.score;
        public static Tutorial Tutorial => Instance.tutorial;
        public static CustomConfig CustomConfig => Instance.customConfig;
        public static PathData PathData => Instance.pathData;
        public static LevelDataAsset LevelDataAsset => Instance.levelDataAsset;
        public static LevelsAsset LevelsAsset => Instance.levelsAsset;
        public static LevelSpawner LevelSpawner => Instance.levelSpawner;

        public bool IsInGameplay { get; private set; }

        private void Awake()
        {
            // Subscribed in Awake, so the game field must already be assigned when Core wakes.
            game.onLevelStarted += () => IsInGameplay = true;
            game.onLevelFinished += OnLevelFinished;
        }

        private void Start()
        {
            score.LoadSave();
        }

        private void OnLevelFinished()
        {
            IsInGameplay = false;
            score.UpdateOverall(true);
        }

        public void LoseGame()
        {
            IsInGameplay = false;
            if (OnGameplayLost != null)
            {
                OnGameplayLost();
            }
            score.UpdateOverall(false);
            // Dispatched last, after the overall score has been updated with the loss.
            HContext.GetContext<CoreContext>().injectionBinder.GetInstance<GameEndSignal>().Dispatch();
        }
    }
}
