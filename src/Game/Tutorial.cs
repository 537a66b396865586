/*
 * Runs the first-play tutorial. If the save marks it as done, Awake destroys the object; otherwise
 * Awake subscribes to input events and builds a spline hint line. Begin spawns a first plane that
 * stays halted while the hint animates. Touching a plane hides the hint, and releasing shows it
 * again and starts a new path, until a plane reaches its target. When the first plane lands, two
 * more spawn; FinishTutorial then saves the tutorial as done and destroys this object, while
 * Continue restarts at the second stage.
 */
using System.Collections.Generic;
using System.Linq;
using Planes.Game.Aircrafts;
using Planes.Game.Bounduary;
using Planes.Levels;
using Planes.Save;
using UnityEngine;
using UnityEngine.Events;
using Vectrosity;
using HFramework.API;
using Planes.CoreModules;
using Planes.GameInput;
using Planes.Trajectory;
using Planes.Utilities;


namespace Planes.Game
{
	public class Tutorial : MonoBehaviour
	{
		public UnityAction onTutorialCompleted;
		
        [SerializeField] private LevelsAsset tutorialLevelsAsset;

		/// <summary>
		/// Number of spline segments in the hint line. Update's drawing window runs over 0 to this
		/// count.
		/// </summary>
		[SerializeField] private int segments;
		[SerializeField] private List<Transform> linePoints = new List<Transform>();
		public float speed = 400;
		[SerializeField] private Aircraft aircraftPrefab;

		[SerializeField] private Transform spawnPoint;
		[SerializeField] private List<Transform> secondSpawnPoints = new List<Transform>();
		/// <summary>
		/// Bounds of the drawing window, counted in segments. Only the end moves, and it restarts
		/// from 0 whenever the hint resumes.
		/// </summary>
		private float startIndex;
		private float endIndex;
		private VectorLine line;
		private bool animate;

		private static PathData Data => Core.PathData;

		/// <summary>
		/// Kept in a field because removing a lambda from OnLand needs the same delegate instance.
		/// </summary>
		private UnityAction onAircraftLandAction;
		private PlanesSpawner spawner;

		private void Awake()
		{
			if (HApi.GetCustomSave<PlanesSave>().IsTutorialCompleted)
			{
				Destroy();
				return;
			}

			InputController inp = Core.GameInput;

            inp.OnAircraftTouched += OnAircraftTouched;
            inp.OnAircraftOnTarget += OnAircraftOnTarget;
            inp.OnAircraftUntouched += OnAircraftUntouched;
			InitLine();
		}

		private void InitLine()
		{
            // The hint line uses screen coordinates, so the world positions are projected through
            // the main camera once, here.
            Vector2[] points = linePoints.Select(x => (Vector2)Camera.main.WorldToScreenPoint(x.position)).ToArray();
			line = new VectorLine("TutorialLine", new List<Vector2>(segments + 1), Data.DrawingLineData.LineTexture, Data.DrawingLineData.LineWidth, LineType.Continuous, Joins.Weld)
			{
				textureScale = 1,
				endPointsUpdate = Data.PointsToUpdate
			};

			// Fits a non-looping spline through the projected points with the given segment count.
			line.MakeSpline(points, segments, false);
		}

		private void OnAircraftUntouched()
		{
			ResumeLine();
		}

		public void FinishTutorial()
		{
			if (onTutorialCompleted != null)
			{
                onTutorialCompleted();
			}

			PlanesSave prefs = HApi.GetCustomSave<PlanesSave>();
			prefs.IsTutorialCompleted = true;
			HApi.SetCustomSave(prefs);
            Destroy();
        }

        public void Destroy()
        {
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            if (Core.Instance != null)
            {
                InputController inp = Core.GameInput;
                inp.OnAircraftTouched -= OnAircraftTouched;
                inp.OnAircraftOnTarget -= OnAircraftOnTarget;
                inp.OnAircraftUntouched -= OnAircraftUntouched;
            }
        }

		private void OnAircraftOnTarget(Aircraft aircraft)
		{
			aircraft.AutoPilot.ResumeMovement();
			InputController inp = Core.GameInput;
            // After a plane reaches its target, lifting the finger no longer brings the hint back.
            inp.OnAircraftUntouched -= OnAircraftUntouched;
		}

		private void OnAircraftTouched(Aircraft aircraft)
		{
			HideLine();
		}

		private void HideLine()
		{
			animate = false;
			line.SetColor(DevUtils.SetAlpha(line.color, 0));
		}

		private void ResumeLine()
		{
			line.SetColor(DevUtils.SetAlpha(line.color, 1));
			endIndex = 0;
			animate = true;
			// FindObjectOfType takes the first Aircraft that Unity finds, not a particular one.
			FindObjectOfType<Aircraft>().AutoPilot.StartNewPath();
		}

		private void Update()
		{
			if (!animate)
			{
				return;
			}

			// Holds the first plane in the air list in place on each frame that the hint animates.
			Core.Game.ATC.AircraftsInAir[0].AutoPilot.StopMovement();

			startIndex = 0;
			// With speed 400 at 60 frames per second, the end grows about 6.7 segments per frame,
			// so with 100 segments it wraps back to 0 after about 15 frames.
			endIndex += Time.deltaTime * speed;

			if (endIndex >= segments + 1)
			{
				endIndex = 0;
			}

			line.drawStart = (int) startIndex;
			line.drawEnd = (int) endIndex;
			line.Draw();
		}

		public LevelEnvironmentData GetTutorialLevel()
		{
            return tutorialLevelsAsset.GetLevel(0);
		}

		public void Begin(PlanesSpawner spawner)
		{
            this.spawner = spawner;
            SpawnFirstTier();
            animate = true;
		}

		private void SpawnFirstTier()
		{
			Aircraft aircraft = spawner.SpawnOnPosition(spawnPoint.position, aircraftPrefab);
            aircraft.AutoPilot.StopMovement();
            // Turns the plane 100 degrees about the view axis.
            aircraft.transform.Rotate(Vector3.forward, 100);

            onAircraftLandAction = () => OnFirstTierFinished(aircraft);
			aircraft.OnLand += onAircraftLandAction;
            aircraft.GetComponentInChildren<BounduaryBouncer>().SetAsInsideObject();
		}        

        private void OnFirstTierFinished(Aircraft firstAircraft)
        {
            HideLine();
            firstAircraft.OnLand -= onAircraftLandAction;
            SpawnSecondTier();
        }

		private void SpawnSecondTier()
		{
            spawner.SpawnOnPosition(secondSpawnPoints[0].position, aircraftPrefab);
            // Requires at least two entries in secondSpawnPoints.
            spawner.SpawnOnPosition(secondSpawnPoints[1].position, aircraftPrefab);
        }

        public void Continue()
        {
            Core.Game.LevelController.RestartTutorial();
            // Continuing after a loss always resumes at the second stage, with two fresh planes.
            SpawnSecondTier();
            // No Begin runs here, so the restarted round is announced as a level start.
            Core.Game.onLevelStarted();
        }
    }
}
