/*
 * Keeps a plane inside the camera view once it has entered, by mirroring its heading off any edge
 * it has reached while still moving outward. The bounds are recomputed from Camera.main every
 * frame.
 */
using UnityEngine;

namespace Planes.Game.Bounduary
{
    public class BounduaryBouncer : MonoBehaviour
    {
        private bool isInside;

        public void SetAsInsideObject()
        {
            isInside = true;
        }

        private void Update()
        {
            Camera cam = Camera.main;
            Vector3 min = cam.ScreenToWorldPoint(Vector3.zero);
            Vector3 max = cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth, cam.pixelHeight));
            Vector3 position = transform.position;
            if (!isInside)
            {
                // Planes come in from outside the view; the edges hold them only once they are in.
                isInside = position.x > min.x && position.x < max.x && position.y > min.y && position.y < max.y;
                return;
            }

            Vector3 heading = transform.up;
            // Only the outward part is flipped: at the left edge, heading (-0.6, 0.8) becomes
            // (0.6, 0.8), while a plane already heading back in is left alone.
            if ((position.x <= min.x && heading.x < 0) || (position.x >= max.x && heading.x > 0))
            {
                heading.x = -heading.x;
            }
            if ((position.y <= min.y && heading.y < 0) || (position.y >= max.y && heading.y > 0))
            {
                heading.y = -heading.y;
            }
            transform.up = heading;
        }
    }
}
