/*
 * Loads levels and their tuning data. Core.LevelSpawner builds the environment, taken from
 * LevelsAsset or from the tutorial, while LvlData always comes from LevelDataAsset at the saved
 * CurrentLevelIndex; OnLevelUpdate then publishes LvlData. Loading the next level or restarting
 * first destroys the current environment and despawns planes. The saved index changes only through
 * IncrementLevel. LevelData is the serialized per-level record of quota, planes allowed in the
 * air, spawn speed and flight speed factor.
 */
using Planes.CoreModules;
using Planes.Save;
using Planes.Levels;
using System;
using HFramework.API;
using UnityEngine;


namespace Planes.Game
{
    public class LevelController
    {
        public Action<LevelData> OnLevelUpdate;

        public LevelData LvlData { get; private set; }

        private LevelData GetLevelData()
        {
            int idx = HApi.GetCustomSave<PlanesSave>().CurrentLevelIndex;
            return Core.LevelDataAsset.GetDataByIdx(idx);
        }

        public void LoadNextLevel()
        {
            DestroyLevel();

            LoadCurrentLevel();
        }

        private void DestroyLevel()
        {
            Core.LevelSpawner.DestroyLevel();
            DespawnAircrafts();
        }

        private static void DespawnAircrafts()
        {
            // Walks from last to first, so the loop stays in range if Despawn removes the plane
            // from AircraftsInAir.
            for (int i = Core.Game.ATC.AircraftsInAirCount - 1; i >= 0; i--)
            {
                Core.Game.ATC.AircraftsInAir[i].Despawn();
            }
        }

        /// <summary>
        /// Static and touches only the save, so the next LoadCurrentLevel or LoadNextLevel reads
        /// the new index.
        /// </summary>
        public static void IncrementLevel()
        {
            PlanesSave save = HApi.GetCustomSave<PlanesSave>();
            save.CurrentLevelIndex++;
            HApi.SetCustomSave(save);
        }

        public void RestartLevel()
        {
            DestroyLevel();
            // DestroyLevel already despawns planes, so this second pass only catches ones that
            // remain.
            DespawnAircrafts();
            LoadCurrentLevel();
        }

        public void LoadCurrentLevel()
        {
            // The environment and LvlData are both read from the saved index, so they match.
            LoadLevel(HApi.GetCustomSave<PlanesSave>().CurrentLevelIndex);
            LvlData = GetLevelData();
            if (OnLevelUpdate != null)
            {
                OnLevelUpdate(LvlData);
            }
        }

        public void RestartTutorial()
        {
            DestroyLevel();
            DespawnAircrafts();
            LoadTutorialLevel();
        }

        public void LoadTutorialLevel()
        {
            LoadLevel(Core.Tutorial.GetTutorialLevel());
            // LvlData still comes from the saved level index, not from the tutorial level.
            LvlData = GetLevelData();
            if (OnLevelUpdate != null)
            {
                OnLevelUpdate(LvlData);
            }
        }


        private void LoadLevel(int levelIdx)
        {
            // The int overload looks the environment up in Core.LevelsAsset, while the tutorial
            // passes its own LevelEnvironmentData to the other overload.
            LoadLevel(Core.LevelsAsset.GetLevel(levelIdx));
        }

        private void LoadLevel(LevelEnvironmentData level)
        {
            Core.LevelSpawner.SetupLevel(level);
        }
    }

    [Serializable]
    public struct LevelData
    {
        [SerializeField, Sirenix.OdinInspector.TableColumnWidth(100)] private int levelIdx;
        [SerializeField] private int aircraftsToLandCount;
        [SerializeField] private int maxPlanesInAir;
        [SerializeField] private float spawnSpeed;
        [SerializeField] private float flightSpeedFactor;

        /// <summary>
        /// Rounds up half of quota plus level number; e.g. 5 planes on level 3 gives (5+3)/2+0.5 =
        /// 4.5, rounding up to 5.
        /// </summary>
        public int LevelBonus => (int)Math.Round((aircraftsToLandCount + LevelNumber) / 2f + 0.5f, MidpointRounding.AwayFromZero);
        /// <summary>
        /// One-based: a levelIdx of 0 is level 1.
        /// </summary>
        public int LevelNumber => levelIdx + 1;

        public int AircraftsToLandCount => aircraftsToLandCount;
        public int MaxPlanesInAir => maxPlanesInAir;
        /// <summary>
        /// GameMaster's spawn loop multiplies CustomConfig.SpawnInterval by this value.
        /// </summary>
        public float SpawnSpeed => spawnSpeed;
        public float FlightSpeedFactor => flightSpeedFactor;

        /// <summary>
        /// Because LevelData is a struct, this changes only the instance it is called on; called
        /// through a property such as LvlData, it changes a copy.
        /// </summary>
        public void OverrideLevelIdx(int idx)
        {
            levelIdx = idx;
        }
    }
}
