/*
 * Replaces the 3D physics raycast with 2D physics so that EventSystem pointer events reach 2D
 * colliders. For each hit it appends a RaycastResult, using the camera-to-object z gap as the
 * distance.
 */
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
    [AddComponentMenu("Event/Physics 2D Raycaster")]
    [RequireComponent(typeof(Camera))]
    public class CustomPhysics2DRaycaster : PhysicsRaycaster {


    	protected CustomPhysics2DRaycaster() {
    	}

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) {

            if (eventCamera == null) {
                return;
            }

            Ray ray = eventCamera.ScreenPointToRay(eventData.position);
            // The ray is cast across the camera's whole clip range.
            float dist = eventCamera.farClipPlane - eventCamera.nearClipPlane;

            RaycastHit2D[] hits;
                // An orthographic camera casts a 2D ray from the ray origin, while a perspective
                // camera intersects the 3D ray with 2D colliders.
                if (eventCamera.orthographic) {
                    hits = Physics2D.RaycastAll(ray.origin, ray.direction, dist, finalEventMask);
                }
                else {
                    hits = Physics2D.GetRayIntersectionAll(ray, dist, finalEventMask);  
                }

            if (hits.Length != 0) {
                for (int b = 0, bmax = hits.Length; b < bmax; ++b) {
                    var result = new RaycastResult {
                        gameObject = hits[b].collider.gameObject,
                        module = this,
                        distance = Mathf.Abs(eventCamera.transform.position.z - hits[b].transform.position.z),
                        worldPosition = hits[b].point,
                        worldNormal = hits[b].normal,
                        screenPosition = eventData.position,
                        index = resultAppendList.Count,
                        sortingLayer = 0,
                        sortingOrder = 0
                    };
                    resultAppendList.Add(result);
                }
            }
        }
    }
}
