// Stand-in for UnityEngine.UI: Graphic, Text, Image, Button and InputField (state only; `dump` shows it).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// This Graphic is not abstract, unlike Unity's, so it can be added itself, and setting color
	/// only stores the value.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color _color = Color.white;

		public virtual Color color { get { return _color; } set { _color = value; } }
	}

	public class Text : Graphic
	{
		[SerializeField] string _text = string.Empty;
		[SerializeField] int _fontSize = 14;

		public virtual string text { get { return _text; } set { _text = value ?? string.Empty; } }
		public int fontSize { get { return _fontSize; } set { _fontSize = value; } }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite _sprite;
		[SerializeField] float _fillAmount = 1;

		public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
		public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
	}

	public class Button : MonoBehaviour
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent _onClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }
	}

	public class InputField : MonoBehaviour
	{
		[SerializeField] string _text = string.Empty;

		public string text { get { return _text; } set { _text = value ?? string.Empty; } }
	}
}
