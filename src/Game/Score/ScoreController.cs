/*
 * Tracks landings in the current level and a running total that is saved across sessions. Reset
 * and Add change the static LevelScore and publish it together with the quota from
 * Core.Game.LevelController. UpdateOverall adds the level result to the total, publishes it,
 * passes it to HApi and writes it to PlanesSave. LoadSave reads the saved total back.
 */
using Planes.CoreModules;
using Planes.Save;
using System;
using HFramework.API;


namespace Planes.Game.Score
{
    public class ScoreController
    {
        public event Action<int, int> OnLevelScoreUpdate;
        public event Action<int> OnTotalScoreUpdate;

        /// <summary>
        /// Static, so GameMaster can read it as ScoreController.LevelScore when testing for the
        /// quota.
        /// </summary>
        public static int LevelScore { get; private set; }
        private int overallScore = 0;

        public void Reset()
        {
            LevelScore = 0;
            UpdateScore();
        }

        public void Add()
        {
            LevelScore++;
            UpdateScore();
        }

        public void UpdateScore()
        {
            if (OnLevelScoreUpdate != null)
            {
                // Publishes the current score with the quota, e.g. 3 of 5.
                OnLevelScoreUpdate(LevelScore, Core.Game.LevelController.LvlData.AircraftsToLandCount);
            }
        }

        public void UpdateOverall(bool isLvlCompleted = true)
        {
            if (isLvlCompleted)
            {
                // A completed level adds its bonus plus its landings: 5 planes on level 3 gives a
                // bonus of 5 plus 5 landings, 10 points. A failed level with 2 landings adds only
                // 2.
                overallScore += Core.Game.LevelController.LvlData.LevelBonus + LevelScore;
            }
            else
            {
                overallScore += LevelScore;
            }

            if (OnTotalScoreUpdate != null)
            {
                OnTotalScoreUpdate(overallScore);
            }

            HApi.SetCurrentScore(overallScore);
            HApi.UpdateBestScore();
            Save();
        }

        private void Save()
        {
            PlanesSave prefs = HApi.GetCustomSave<PlanesSave>();
            prefs.OverallScore = overallScore;
            HApi.SetCustomSave(prefs);
        }

        /// <summary>
        /// Restores the saved total without adding any level score.
        /// </summary>
        public void LoadSave()
        {
            PlanesSave prefs = HApi.GetCustomSave<PlanesSave>();
            overallScore = prefs.OverallScore;

            if (OnTotalScoreUpdate != null)
            {
                OnTotalScoreUpdate(overallScore);
            }

        }
    }
}
