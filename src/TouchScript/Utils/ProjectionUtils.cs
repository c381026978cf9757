using UnityEngine;

namespace TouchScript.Utils
{
    /// <summary>
    /// Helper methods to convert 2D positions to 3D and vice-versa.
    /// </summary>
    public static class ProjectionUtils
    {
        /// <summary>
        /// Projects a 2D coordinate onto a plane from camera's position.
        /// </summary>
        /// <param name="position">2D position in space, for example, touch position.</param>
        /// <param name="camera">Camera to use for projection.</param>
        /// <param name="projectionPlane">Plane to project onto.</param>
        /// <returns>3D projection of the 2D position on the plane.</returns>
        public static Vector3 CameraToPlaneProjection(Vector2 position, Camera camera, Plane projectionPlane)
        {
            var projectionDistance = 0f;
            var ray = camera.ScreenPointToRay(position);
            // Raycast returns false both for a parallel ray (distance 0) and for a plane behind
            // the ray origin (negative distance).
            var isHorizonal = !projectionPlane.Raycast(ray, out projectionDistance);
            // Only the parallel case is special-cased; a plane behind the origin still gives the
            // point at the negative distance.
            if (isHorizonal && Mathf.Approximately(projectionDistance, 0))
            {
                // This is the plane point nearest the world origin, because
                // GetDistanceToPoint(zero) is the plane's signed offset.
                var normal = -projectionPlane.normal;
                var distance = projectionPlane.GetDistanceToPoint(Vector3.zero);
                return normal * distance;
            }
            return ray.origin + ray.direction * projectionDistance;
        }

        /// <summary>
        /// Projects a 2D coordinate onto a plane from +z direction.
        /// </summary>
        /// <param name="position">2D position in space, for example, touch position.</param>
        /// <param name="projectionPlane">Plane to project onto.</param>
        /// <returns>3D projection of the 2D position on the plane.</returns>
        public static Vector3 ScreenToPlaneProjection(Vector2 position, Plane projectionPlane)
        {
            var projectionDistance = 0f;
            // The Vector2 widens with z = 0, so the ray starts on the screen plane and runs along
            // +z.
            var ray = new Ray(position, Vector3.forward);
            var isHorizonal = !projectionPlane.Raycast(ray, out projectionDistance);
            if (isHorizonal && Mathf.Approximately(projectionDistance, 0))
            {
                var normal = -projectionPlane.normal;
                var distance = projectionPlane.GetDistanceToPoint(Vector3.zero);
                return normal * distance;
            }
            return ray.origin + new Vector3(0, 0, projectionDistance);
        }
    }
}
