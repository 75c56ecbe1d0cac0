/*
 * Lets the server, or test mode, hand the pizza to a player circle whose solid collider touches
 * it. All contacts during the first 0.2 seconds are ignored.
 */
using UnityEngine;

public class DOAgarPizzaTrigger : MonoBehaviour
{
	[SerializeField] private bool _activate;
	[SerializeField] private DOAgarPizza _pizza;
	
	private void Awake()
	{
		Invoke("_Activate", .2f);
	}
	
	private void _Activate()
	{
		_activate = true;
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		if ((!Network.isServer && !this._pizza.test) || other.gameObject.tag != "PlayerCircle")
			return;
		
		if (!_activate || other.isTrigger)
			return;
		var circle = other.GetComponent<DOAgarPlayerCircle>();
		_pizza.UsePizza(circle);
	}
}
