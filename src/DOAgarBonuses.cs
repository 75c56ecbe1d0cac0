/*
 * Scene-wide singleton holding bonus prefabs and tuning values. Awake also copies each bonus
 * kind's probability from the inspector array into a dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class DOAgarBonuses : MonoBehaviour {

	public enum Bonus
	{
		NONE,
		BOMB,
		SAW,
		SPEED,
		PIZZA
	}
	
	[System.Serializable]
	public struct BonusAndProb
	{
		public Bonus bonus;
		public float prob;
	}
	
	private static DOAgarBonuses _instance;
	
	[SerializeField] BonusAndProb[] _inspectorProbs;
	private Dictionary<Bonus, float> _probs = new Dictionary<Bonus, float>();
	
	public GameObject bombPrefab;
	public GameObject sawPrefab;
	public GameObject pizzaPrefab;

	public float speedBonusCoef = 1.2f;
	public float speedBonusTime = 4.0f;
	public int maxBoomNumber = 20;
	public float sawTime = 30;
	public int pizzaNumber = 8;
	
	public static DOAgarBonuses i { get { return _instance; } }
	
	private void Awake()
	{
		_instance = this;
		_Initialize();
	}
	
	private void _Initialize()
	{
		for (int i = 0; i < _inspectorProbs.Length; i++)
		{
			// Dictionary.Add throws if the inspector lists the same bonus twice. Probabilities are
			// stored as given, with no normalizing.
			_probs.Add(_inspectorProbs[i].bonus, _inspectorProbs[i].prob);
		}
	}
	
	public Dictionary<Bonus, float> probability { get { return _probs; } }
}
