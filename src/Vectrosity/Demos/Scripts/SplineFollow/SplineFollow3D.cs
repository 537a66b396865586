/*
 * Collects the positions of scene objects named Sphere1, Sphere2 and so on until a name is
 * missing, builds and draws a 3D spline through them, then moves the cube along it frame by frame,
 * repeating while doLoop is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

namespace Vectrosity.Demos.Scripts.SplineFollow
{
    public class SplineFollow3D : MonoBehaviour
    {
        public Transform cube;
        public int segments = 250;
        public bool doLoop = true;
        public float speed = 0.05f;

        IEnumerator Start()
        {
            var splinePoints = new List<Vector3>();
            int i = 1;
            while (true)
            {
                var obj = GameObject.Find("Sphere" + i++);
                if (!obj)
                    break;
                splinePoints.Add(obj.transform.position);
            }
            var line = new VectorLine("Spline", new List<Vector3>(segments + 1), 2.0f, LineType.Continuous);
            line.MakeSpline(splinePoints.ToArray(), segments, doLoop);
            line.Draw3D();
            do
            {
                float dist = 0.0f;
                // dist is the fraction of the line covered; at speed 0.05 one pass takes about 20
                // seconds.
                while (dist < 1.0f)
                {
                    cube.position = line.GetPoint3D01(dist);
                    // Waits one frame so the cube advances once per frame.
                    yield return null;
                    dist += Time.deltaTime * speed;
                }
            } while (doLoop);
        }
    }
}
