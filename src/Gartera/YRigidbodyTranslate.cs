/*
 * Moves a 2D body at a fixed velocity for a set time, then calls the callback with this object and
 * stops the body. A negative duration, which is the default, falls back to the time field.
 */
using UnityEngine;
using System;

namespace Gartera
{
	public class YRigidbodyTranslate : MonoBehaviour
	{
		public Rigidbody2D rb;
		public float time;

		Vector2 _velocity;
		float _curtime;

		Action<GameObject> _callBack;

		void Awake()
		{
			if (rb == null) rb = GetComponent<Rigidbody2D>();
		}

		public void Translate(Vector2 velocity, Action<GameObject> callBack, float __time = -1)
		{
			_callBack = callBack;
			_curtime = __time;

			if (_curtime < 0) _curtime = time;

			rb.velocity = velocity;

			Invoke("_Reset", _curtime);
		}

		void _Reset()
		{
			_callBack(gameObject);
			rb.velocity = Vector2.zero;
		}
	}
}
