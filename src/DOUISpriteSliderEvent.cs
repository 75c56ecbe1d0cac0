/*
 * Binds the generic slider event to Sprite and adds no members.
 */
using UnityEngine;

public class DOUISpriteSliderEvent : DOUIElementSliderEvent<Sprite>
{
}
