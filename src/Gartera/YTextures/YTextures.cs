/*
 * TilingAdapter resolves a texture, X/Y tiling and a normal size. Each value is inherited from the
 * parent's TilingAdapter when left unset: a null texture, zero tiling or zero size. Every getter
 * calls Refresh, which refreshes up the whole parent chain, so the chain has to end. getTiling
 * scales the tiling by size over normal size. MaterialLocator only holds references to a renderer
 * and an adapter.
 */
using UnityEngine;

namespace Gartera.YTextures {
	[ExecuteInEditMode]
	public class MaterialLocator : MonoBehaviour {
		public MeshRenderer renderer;
		public TilingAdapter Imaterail;
		
		public bool use = true;	// マテリアルアダプタによって設定されたマテリアルを使用するかどうか
	}
	
	[ExecuteInEditMode]
	public class TilingAdapter : MonoBehaviour {

		public GameObject parent;

		public Texture2D Ptexture;
		public float PX_tiling;
		public float PY_tiling;

		// 親からの継承は_なし
		Texture2D _texture;
		float _X_tiling;
		float _Y_tiling;
		
		TilingAdapter _parentMaterial;
		
		public Vector2 PnormalSize = Vector2.zero;
		Vector2 _normalSize = Vector2.zero;
	
		// Use this for initialization
		void Init () {
			Refresh();
		}
		
		/*
			Initialize parameter
		 */
		public void Refresh() {
			_normalSize = PnormalSize;

			_texture = Ptexture;
			_X_tiling = PX_tiling;
			_Y_tiling = PY_tiling;

			if (parent != null) {
				// parent must carry a TilingAdapter. Otherwise the Refresh call meets a null
				// reference.
				_parentMaterial = parent.GetComponent<TilingAdapter>();
				_parentMaterial.Refresh();
				
				// Zero means inherit, so a child with a parent cannot keep an explicit zero size
				// or zero tiling.
				_normalSize = (PnormalSize == Vector2.zero)? _parentMaterial.normalSize : _normalSize;
				
				_texture = (Ptexture == null)? _parentMaterial.texture : _texture;
				_X_tiling = (PX_tiling == 0)? _parentMaterial.X_tiling : _X_tiling;
				_Y_tiling = (PY_tiling == 0)? _parentMaterial.Y_tiling : _Y_tiling;
			}
		}
		
		[ContextMenu("AutoSize")]
		void AutoSize() {
			PnormalSize.x = transform.localScale.x;
			PnormalSize.y = transform.localScale.y;
		}
		
		/*
			Setter and getter
		 */
		public Vector2 normalSize {
			get { return GetNormalSize(); }
		}
		
		public Texture2D texture {
			get { return GetTexture(); }
		}
		
		public float X_tiling {
			get { return GetXTiling(); }
		}
		
		public float Y_tiling {
			get { return GetYTiling(); }
		}
		
		public Vector2 getTiling(Vector3 size) {
			return getTiling(new Vector2(size.x, size.y));
		}
		
		/// <summary>
		/// The X_tiling getter refreshes first, so _normalSize is current. For example, X_tiling 2,
		/// size.x 4 and normal x 2 give 4. A zero normal size gives infinity.
		/// </summary>
		public Vector2 getTiling(Vector2 size) {
			return new Vector2(
				X_tiling * size.x / _normalSize.x, 
				Y_tiling * size.y / normalSize.y
			);
		}
		

		private Texture2D GetTexture() {
			Refresh();
			return _texture;
		}
		
		private float GetXTiling() {
			Refresh();
			return _X_tiling;
		}
		
		private float GetYTiling() {
			Refresh();
			return _Y_tiling;
		}
		
		private Vector2 GetNormalSize() {
			Refresh();
			return _normalSize;
		}
	}
}
