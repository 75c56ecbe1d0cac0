/*
 * Scene-wide singleton that other scripts use to reach the balls generator and its test flag, the
 * black hole manager, the bonus generator, the walls and the grid.
 */
using UnityEngine;

public class DOAgarGameField : MonoBehaviour {
	
	[SerializeField]
	private GameObject _bounds;
	
	[SerializeField]
	private DOAgarBallsGenerator _ballsGenerator;
	public DOAgarBallsGenerator ballsGenerator { get { return this._ballsGenerator; } }

	[SerializeField]
	private DOAgarBlackHoleManager _bhManager;
	public DOAgarBlackHoleManager bhManager { get { return this._bhManager; } }

	[SerializeField]
	private DOAgarBonusGenerator _bonusGenerator;
	public DOAgarBonusGenerator bonusGenerator { get { return this._bonusGenerator; } }
	
	[SerializeField]
	private GameObject _grid;

	private static DOAgarGameField _instance;
	public static DOAgarGameField i{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
	}
	
	public void DisableBounds()
	{
		this._bounds.SetActive(false);
	}
	
	public void ActivateGenerator(bool test)
	{
        // Set before activation, so the generator's OnEnable already sees the test flag.
        _ballsGenerator.test = test;
        this._ballsGenerator.gameObject.SetActive(true);
	}
	
	public Vector3 GetStartPosition()
	{
		// Uses the bounds that the generator computes in its OnEnable.
		return _ballsGenerator.GetRandomPosition(0);
	}
	
	public void SetActiveGrid(bool active)
	{
		_grid.SetActive(active);
	}
}
