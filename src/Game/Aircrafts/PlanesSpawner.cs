/*
 * Spawns a plane just outside a random edge of the camera view and aims it into the view. Its type
 * is taken from one of the current layout's strips, so each plane has a matching strip to land on.
 */
using Planes.CoreModules;
using Planes.Game.Landing;
using UnityEngine;

namespace Planes.Game.Aircrafts
{
    public class PlanesSpawner : MonoBehaviour
    {
        [SerializeField] private float edgeOffset = 0.5f;

        public void SpawnOnRandomPosition()
        {
            LandingStrip[] strips = Core.LevelSpawner.CurrentLevel.Strips;
            // Strips are picked uniformly, so a layout with two jet strips and one helicopter
            // strip spawns jets two times in three.
            LandStripType type = strips[Random.Range(0, strips.Length)].Type;

            Camera cam = Camera.main;
            Vector3 min = cam.ScreenToWorldPoint(Vector3.zero);
            Vector3 max = cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth, cam.pixelHeight));
            Vector3 position = new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y));
            // One of four edges: for a view from (-3, -5) to (3, 5) with edgeOffset 0.5, the left
            // edge puts x at -3.5 and keeps the random y.
            switch (Random.Range(0, 4))
            {
                case 0: position.x = min.x - edgeOffset; break;
                case 1: position.x = max.x + edgeOffset; break;
                case 2: position.y = min.y - edgeOffset; break;
                default: position.y = max.y + edgeOffset; break;
            }

            Aircraft aircraft = SpawnOnPosition(position, Core.CustomConfig.GetAircraftByType(type).Prefab);
            // Headed at a point in the middle half of the view.
            Vector3 target = (min + max) / 2 + new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y)) / 2;
            aircraft.transform.up = target - position;
        }

        public Aircraft SpawnOnPosition(Vector3 position, Aircraft prefab)
        {
            // Cloning puts the plane in play and wakes it, which adds it to the air-traffic list.
            Aircraft aircraft = Instantiate(prefab);
            aircraft.transform.position = position;
            return aircraft;
        }
    }
}
