/// <summary>
/// Running mean: Add and Sub adjust the sum and count and recompute the average, and Sub resets the
/// average to 0 when the count reaches zero.
/// </summary>
public class DOAverageValue {
	public DOAverageValue() {
		number = 0;
		sum = 0;
		average = 0;
	}

	public int number {
		get; protected set;
	}

	public float sum {
		get; protected set;
	}

	public float average {
		get; protected set;
	}

	public virtual void Add(float val) {
		sum += val;
		++number;
		average = sum / number;
	}

	public virtual void Sub(float val) {
		sum -= val;
		--number;
		average = number != 0 ? sum / number : 0;
	}
}
