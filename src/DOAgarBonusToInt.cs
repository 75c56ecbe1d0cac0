/*
 * Exposes an inspector-chosen bonus as its enum integer, from NONE = 0 to PIZZA = 4.
 */
using UnityEngine;

public class DOAgarBonusToInt : MonoBehaviour {

	public DOAgarBonuses.Bonus bonus;

	public int integerBonus
	{
		get { return (int)this.bonus; }
	}
}
