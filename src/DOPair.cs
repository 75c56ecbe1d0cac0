/// <summary>
/// Serializable mutable pair whose ToString prints "(first; second)".
/// </summary>
[System.Serializable]
public class DOPair<T1, T2> {
	public T1 first;
	public T2 second;

	override
	public string ToString(){
		return string.Format("({0}; {1})", first, second);
	}
}
