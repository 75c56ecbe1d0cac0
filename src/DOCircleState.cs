/*
 * Interpolation state data carrying a server-side 2D position.
 */
using UnityEngine;

public class DOCircleState : DOInterpolationState.Data
{
  public Vector2 serverPos = Vector2.zero;
}
