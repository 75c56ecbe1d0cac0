/*
 * Pushes any object that stays inside one wall's trigger back to the inner side of that wall,
 * placing its center half its scale away.
 */
using UnityEngine;

public class DOAgarFieldBound : MonoBehaviour {
	
	public enum Side
	{
		LEFT,
		TOP,
		RIGHT,
		BOTTOM
	}
	
	[SerializeField] private Side _side;
	
	private void OnTriggerStay2D(Collider2D other)
	{
		Transform tr = other.gameObject.transform;
		 
		tr.position = HandlePosition(tr.position, tr.localScale);
	}
	
	private Vector3 HandlePosition(Vector3 pos, Vector3 size)
	{
		switch(_side)
		{
		case Side.BOTTOM:
			pos.y = this.transform.position.y + size.y / 2;
			break;
		case Side.LEFT:
			// For a left wall at x = -10 and an object of scale 2, x becomes -9.
			pos.x = this.transform.position.x + size.x / 2;
			break;
		case Side.RIGHT: 
			pos.x = this.transform.position.x - size.x / 2;
			break;
		case Side.TOP:
			pos.y = this.transform.position.y - size.y / 2;
			break;
		}
		return pos;
	}
}
