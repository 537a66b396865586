/*
 * Holds designer-set tuning that other code reads through Core.CustomConfig: loss and level
 * thresholds for a skip button, a base spawn interval, aircraft data per landing-strip type and a
 * list of speed tiers. GameMaster multiplies SpawnInterval by each level's SpawnSpeed to space out
 * spawns.
 */
using System.Collections.Generic;
using System.Linq;
using Planes.Game.Aircrafts;
using Planes.Game.Landing;
using UnityEngine;


namespace Planes.Game
{
    [CreateAssetMenu(fileName = "CustomConfig.asset", menuName = "Planes/CustomConfig")]
    public class CustomConfig : HFramework.Config.AbstractConfig
    {
        [SerializeField] private int gamesLostToShowSkipButton;
        [SerializeField] private int minLevelToShowSkipButton;
        [SerializeField] private float spawnInterval;
        [SerializeField] private List<AircraftData> aircrafts = new List<AircraftData>();
        [SerializeField] private List<float> speedTiers = new List<float>();

        public AircraftData GetAircraftByType(LandStripType type)
        {
            // Returns the first entry whose strip type matches. First throws
            // InvalidOperationException when nothing matches, so every strip type that is asked
            // for needs an entry.
            return aircrafts.First(x => x.LandingStripType == type);
        }

        public List<float> SpeedTiers
        {
            // Returns the serialized list itself, not a copy, so a caller's changes alter this
            // config's list.
            get { return speedTiers; }
        }

        public int GamesLostToShowSkipButton
        {
            get { return gamesLostToShowSkipButton; }
        }

        public int MinLevelToShowSkipButton
        {
            get { return minLevelToShowSkipButton; }
        }

        public float SpawnInterval
        {
            get { return spawnInterval; }
        }
    }
}
