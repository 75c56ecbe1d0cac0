/*
 * Empty marker component; DOAgarBonusSaw shows or hides its game object.
 */
using UnityEngine;

public class DOAgarBonusSawFace : MonoBehaviour {
}
