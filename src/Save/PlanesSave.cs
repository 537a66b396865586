/*
 * Plain data for the save: tutorial completion, current level index and overall score.
 */
namespace Planes.Save
{
    public class PlanesSave
    {
        public bool IsTutorialCompleted { get; set; }
        public int CurrentLevelIndex { get; set; }
        public int OverallScore { get; set; }
    }
}
