/// <summary>
/// Requires a single method, OnValueTimerStep, taking one float value.
/// </summary>
public interface DOIValueTimerListener
{
	void OnValueTimerStep(float value);
}
