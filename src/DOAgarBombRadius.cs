/*
 * Keeps the x and y scale equal to _radius every frame, in the editor too, and colours the radius
 * sprite; the bomb uses radius as its blast range.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DOAgarBombRadius : MonoBehaviour
{
	[SerializeField]
	DOAgarBomb _bomb;

	public float radius
	{ get { return _radius; } }
	
	[SerializeField]
	float _radius;
	
	[SerializeField]
	SpriteRenderer _sprite;

	
	void Update()
	{
		_UpdateRadius();
	}

	void _UpdateRadius()
	{
		Vector3 _localScale = transform.localScale;
		_localScale.x = _radius; _localScale.y = _radius;
		transform.localScale = _localScale;
	}


	public void SetColor( Color color )
	{
		_sprite.color = color;
	}
}
