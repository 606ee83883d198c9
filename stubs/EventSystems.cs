// Stand-in for Unity's EventSystem: on a press it asks every active raycaster for hits, takes the
// nearest and calls OnPointerDown on it or its nearest parent that handles it; a release over the
// same click handler calls OnPointerClick.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems {
	public interface IEventSystemHandler { }

	public interface IPointerDownHandler : IEventSystemHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler {
		void OnPointerClick(PointerEventData eventData);
	}

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData {
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public struct RaycastResult {
		public GameObject gameObject;
		public BaseRaycaster module;
		public float distance;
		public Vector3 worldPosition;
		public Vector3 worldNormal;
		public Vector2 screenPosition;
		public int index;
		public int sortingLayer;
		public int sortingOrder;
	}

	public abstract class BaseRaycaster : MonoBehaviour {
		public virtual Camera eventCamera => GetComponent<Camera>();
		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
	}

	/// <summary>There are no 3D colliders here, so the plain one hits nothing.</summary>
	public class PhysicsRaycaster : BaseRaycaster {
		protected PhysicsRaycaster() { }
		public int finalEventMask => -1;
		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
	}

	public class EventSystem : MonoBehaviour {
		GameObject pressedClickHandler;

		void Update() {
			if (Input.GetMouseButtonDown(0)) {
				var data = new PointerEventData(this) { position = Input.mousePosition };
				GameObject hit = Nearest(data);
				pressedClickHandler = Handler<IPointerClickHandler>(hit);
				foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(Handler<IPointerDownHandler>(hit))) h.OnPointerDown(data);
			}
			if (Input.GetMouseButtonUp(0)) {
				var data = new PointerEventData(this) { position = Input.mousePosition };
				GameObject handler = Handler<IPointerClickHandler>(Nearest(data));
				if (handler && handler == pressedClickHandler) {
					foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(handler)) h.OnPointerClick(data);
				}
				pressedClickHandler = null;
			}
		}

		static GameObject Nearest(PointerEventData data) {
			var results = new List<RaycastResult>();
			foreach (BaseRaycaster r in Engine.components.OfType<BaseRaycaster>().Where(r => r.enabled && !r.destroyed && r.gameObject.activeInHierarchy).ToList()) {
				r.Raycast(data, results);
			}
			return results.OrderBy(r => r.distance).ThenBy(r => r.index).Select(r => r.gameObject).FirstOrDefault();
		}

		/// <summary>The object itself or its nearest parent with an enabled handler of that kind.</summary>
		static GameObject Handler<T>(GameObject go) {
			for (Transform t = go ? go.transform : null; t != null; t = t.parent) {
				if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
			}
			return null;
		}

		/// <summary>Every enabled component of the object that handles T, as Unity calls them all.</summary>
		static List<T> Handlers<T>(GameObject go) =>
			go ? go.components.Where(c => !c.destroyed && (!(c is Behaviour b) || b.enabled)).OfType<T>().ToList() : new List<T>();
	}
}
