/*
 * Moves the object in a straight line from where it stands at StartLerping to a point distance
 * away along the adapted direction, interpolating in FixedUpdate until the move is complete.
 */
using UnityEngine;

public class LerpLikePro : MonoBehaviour
{
	public float timeTakenDuringLerp = 1f;
	public float distanceToMove = 10f;

	bool _isLerping;
	Vector3 _startPosition;
	Vector3 _endPosition;
	float _timeStartedLerping;

	[SerializeField]
	float _speed;
	
	public void StartLerping(Vector3 direction, float distance)
	{
		distanceToMove = distance;
		direction = Gartera.YMathf.AdaptVectorToPower(direction, 1);

		_isLerping = true;
		_timeStartedLerping = Time.time;

		_startPosition = transform.position;
		_endPosition = transform.position + direction * distanceToMove;
	}
	
	void FixedUpdate()
	{
		if (_isLerping)
		{
			// Progress is elapsed time times _speed over timeTakenDuringLerp: with _speed 2 and 1
			// s, the move ends after 0.5 s.
			float timeSinceStarted = (Time.time - _timeStartedLerping) * _speed;
			float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

			transform.position = Vector3.Lerp(_startPosition, _endPosition, percentageComplete);

			if (percentageComplete >= 1.0f)
			{
				_isLerping = false;
			}
		}
	}
}
