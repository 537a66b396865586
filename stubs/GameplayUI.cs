// Stand-in for the CalsaLio.GameplayUI kit: views that are shown or hidden and keep what they were set up with.
using UnityEngine;

namespace CalsaLio.GameplayUI
{
    public class View : MonoBehaviour
    {
        public bool IsShown { get; private set; }
        public void Activate() => IsShown = true;
        public void Deactivate() => IsShown = false;
    }

    public class StartView : View { }

    public class PauseButton : View { }

    public class LevelFinishedView : View
    {
        public int Level { get; private set; }
        public int Landed { get; private set; }
        public int Bonus { get; private set; }

        public void SetUp(int level, int landed, int bonus)
        {
            Level = level;
            Landed = landed;
            Bonus = bonus;
        }
    }

    public class LevelFailedView : View
    {
        public int Landed { get; private set; }
        public void SetUp(int landed) => Landed = landed;
    }
}
