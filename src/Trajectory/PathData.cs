/*
 * Settings asset for drawn paths: a count of points to update, plus the line's texture and width
 * grouped in DrawingLineData. All values are serialized and read-only in code.
 */
using System;
using UnityEngine;

namespace Planes.Trajectory
{
    [CreateAssetMenu(fileName = "PathData.asset", menuName = "Planes/PathData")]
    public class PathData : ScriptableObject
    {
        [SerializeField] private DrawingLineData drawingLineData = new DrawingLineData();
        [SerializeField] private int pointsToUpdate;

        public DrawingLineData DrawingLineData => drawingLineData;
        public int PointsToUpdate => pointsToUpdate;
    }

    [Serializable]
    public class DrawingLineData
    {
        [SerializeField] private Texture lineTexture;
        [SerializeField] private float lineWidth;

        public Texture LineTexture => lineTexture;
        public float LineWidth => lineWidth;
    }
}
