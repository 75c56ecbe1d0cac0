/*
 * Passes on press and release messages only when the pointer lies inside this object's
 * BoxCollider2D as seen on screen. It is meant to receive OnPress/OnRelease messages, for example
 * from ManipulatorAdapter's SendMessage. The box is converted once in Awake into a GUI-space
 * screen rectangle through Camera.main. Moving the object or camera later does not update that
 * rectangle.
 */
using UnityEngine;
using Gartera;

namespace Gartera {
	[RequireComponent(typeof(BoxCollider2D))]
	public class ManipulatorFilter : MonoBehaviour {
		
		[SerializeField] private GameObject _OnPressObject;
		[SerializeField] private string _OnPress;
		
		[SerializeField] private GameObject _OnReleaseObject;
		[SerializeField] private string _OnRelease;
					
		Vector2 _topleft = Vector2.zero;
		Vector2 _bottomright = Vector2.zero;
		
		private BoxCollider2D _collider {
			get { return gameObject.GetComponent<BoxCollider2D>(); }
		}
		
		void Awake() {
			// The corners come from the collider offset plus or minus half the size in local
			// space. For example, offset (0,0) with size (2,1) gives top-left (-1,0.5) and
			// bottom-right (1,-0.5).
			Vector3 topleft = _collider.offset;
			
			topleft.x -= _collider.size.x/2;
			topleft.y += _collider.size.y/2;
			
			Vector3 bottomright = _collider.offset;
			bottomright.x += _collider.size.x/2;
			bottomright.y -= _collider.size.y/2;
			
			topleft = transform.TransformPoint(new Vector3(topleft.x, topleft.y, 0));
			bottomright = transform.TransformPoint(new Vector3(bottomright.x, bottomright.y, 0));
			// ここから

			Debug.Log("TOP LEFT: "+topleft);
			Debug.Log("BOTTOM RIGHT: "+bottomright);
			
			topleft = Camera.main.WorldToScreenPoint(topleft);
			bottomright = Camera.main.WorldToScreenPoint(bottomright);

			// ここまでで、カメラから見たワールド座標の位置がわかる(っぽい)
			
			Debug.Log("TOP LEFT: "+topleft);
			Debug.Log("BOTTOM RIGHT: "+bottomright);
			
			// This flips y so the top edge gets the smaller y, matching _IsFilter's checks. With
			// Screen.height 600, screen y 400 becomes 200 and screen y 100 becomes 500.
			_topleft = new Vector2(topleft.x, Screen.height-topleft.y);
			_bottomright = new Vector2(bottomright.x, Screen.height-bottomright.y);
			
			Debug.Log("TOP LEFT: "+_topleft);
			Debug.Log("BOTTOM RIGHT: "+_bottomright);
		}
		
	    private void OnPress(Manipulator manipulator) {
	        // Press is tested at the start position, which Manipulator records before notifying.
	        if (_OnPressObject != null && _IsFilter(manipulator.startPositionGUI)) {
	    	    _OnPressObject.SendMessage(_OnPress, manipulator);
	        }
	    }
		
	    private void OnRelease(Manipulator manipulator) {
	        // Release is tested at last frame's current position, regardless of where the press
	        // began.
	        if (_OnReleaseObject != null && _IsFilter(manipulator.curPositionGUI)) {
	        	_OnReleaseObject.SendMessage(_OnRelease, manipulator);
	        }
	    }
		
		/// <summary>
		/// The bounds are inclusive, so a position exactly on an edge passes.
		/// </summary>
		bool _IsFilter(Vector2 pos) {
			float x = pos.x;
			float y = pos.y;

			if (x < _topleft.x || x > _bottomright.x) return false;
			if (y < _topleft.y || y > _bottomright.y) return false;
			
			return true;
		}
		
	}
}
