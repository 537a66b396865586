// Stand-in for Vectrosity: lines keep their points, colour and drawn range, and draw nothing;
// splines and points along them are computed for real.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete }

    public enum Joins { Weld }

    public class VectorLine
    {
        public int drawStart, drawEnd;
        public float textureScale;
        public int endPointsUpdate;
        public Color color { get; private set; } = new Color(1, 1, 1, 1);
        private readonly List<Vector2> points2;
        private readonly List<Vector3> points3;
        private readonly int step;

        /// <summary>
        /// Name, texture, width and joins are ignored here, unlike the real Vectrosity line, which
        /// renders with its texture and width.
        /// </summary>
        public VectorLine(string name, List<Vector2> points, Texture texture, float width, LineType lineType, Joins joins)
        {
            points2 = points;
        }

        /// <summary>
        /// Width is ignored here, unlike Vectrosity, which uses it as the drawn line's width; the
        /// line type only sets whether points are paired.
        /// </summary>
        public VectorLine(string name, List<Vector3> points, float width, LineType lineType = LineType.Discrete)
        {
            points3 = points;
            step = lineType == LineType.Discrete ? 2 : 1;
        }

        public void SetColor(Color newColor) => color = newColor;

        public bool IsDrawn { get; private set; }

        public void Draw() => IsDrawn = true;

        public void Draw3D() => IsDrawn = true;

        public void MakeSpline(Vector2[] splinePoints, int segments, bool loop) =>
            MakeSpline(splinePoints.Select(p => (Vector3)p).ToArray(), segments, loop);

        // Fills the line with segments + 1 points of a Catmull-Rom curve through every given point.
        public void MakeSpline(Vector3[] splinePoints, int segments, bool loop)
        {
            int n = splinePoints.Length, spans = loop ? n : n - 1;
            Vector3 At(int i) => splinePoints[loop ? (i % n + n) % n : Math.Clamp(i, 0, n - 1)];
            points2?.Clear();
            points3?.Clear();
            for (int s = 0; s <= segments; s++)
            {
                float t = (float)s / segments * spans;
                int k = Math.Min((int)t, spans - 1);
                float u = t - k, u2 = u * u, u3 = u2 * u;
                Vector3 p0 = At(k - 1), p1 = At(k), p2 = At(k + 1), p3 = At(k + 2);
                Vector3 p = (p1 * 2 + (p2 - p0) * u + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * u2 + (p1 * 3 - p0 - p2 * 3 + p3) * u3) * 0.5f;
                points2?.Add(p);
                points3?.Add(p);
            }
        }

        // The point at fraction f of the line's length; a discrete line has only the pieces of its pairs.
        public Vector3 GetPoint3D01(float f)
        {
            float length = 0;
            for (int i = 1; i < points3.Count; i += step) length += Vector3.Distance(points3[i - 1], points3[i]);
            float left = Math.Clamp(f, 0, 1) * length;
            for (int i = 1; i < points3.Count; i += step)
            {
                float piece = Vector3.Distance(points3[i - 1], points3[i]);
                if (left <= piece && piece > 0) return points3[i - 1] + (points3[i] - points3[i - 1]) * (left / piece);
                left -= piece;
            }
            return points3[points3.Count - 1];
        }
    }
}
