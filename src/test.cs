/*
 * Exposes a Rigidbody2D field to the Inspector and defines no behaviour.
 */
using UnityEngine;

public class test : MonoBehaviour {

	public Rigidbody2D _rb;

}
