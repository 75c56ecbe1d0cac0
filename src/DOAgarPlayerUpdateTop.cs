/*
 * Refreshes the leaderboard every _upPeriod seconds, for the local player only. The mode is fixed
 * at Start: the app's type, or FFA when the app is not initialized. FFA lists player names by
 * weight, while team mode sums weights per team and shows each team's percentage share with its
 * colour. Both modes treat every child of DOAgarFFA.i.playersObject as a player controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class DOAgarPlayerUpdateTop : MonoBehaviour
{
	[SerializeField]
	private DOAgarPlayerInterface 			_ui;

	[SerializeField]
	private DOAgarPlayerController 			_playerController;

	[SerializeField]
	private DOAgarGameServerParameters.Type _type;

	[SerializeField]
	private float							_upPeriod=2f;

	void Start ()
	{
		if (!_playerController.IsMine())
			return;

		if (DOAgarApp.isInitialize)
			_type=DOAgarApp.i.type;
		else
			_type=DOAgarGameServerParameters.Type.FFA;

		// The first refresh comes after one full period, not immediately.
		InvokeRepeating("UpdateTop",_upPeriod,_upPeriod);
	}

	private void UpdateTop()
	{
		// Stops the repeating call once this controller is no longer the local one.
		if (!_playerController.IsMine())
		{
			CancelInvoke("UpdateTop");
			return;
		}
		switch (_type)
		{
		case DOAgarGameServerParameters.Type.FFA:
			UpdateTopFFA();
			break;
		case DOAgarGameServerParameters.Type.TEAM:
			UpdateTopTeam();
			break;
		default:
			break;
		}
	}

	private void UpdateTopFFA()
	{
		GameObject playersObject=DOAgarFFA.i.playersObject;
		var playerControllers=new List<DOAgarPlayerController>();
		for (int i=0,k=playersObject.transform.childCount; i<k; i++)
			playerControllers.Add(playersObject.transform.GetChild(i).GetComponent<DOAgarPlayerController>());

		// The comparer sorts by weight, largest first, and keeps players with equal weights.
		// Weights are truncated to int.
		var sortDictionary=new SortedDictionary<int,string>(new DuplicateIntegerComp());
		for (int i=0; i<playerControllers.Count; i++)
		{
			DOAgarPlayerController controller=playerControllers[i];
			sortDictionary.Add((int)controller.playerData.weight,controller.playerData.name);
		}

		_ui.SetTop(sortDictionary);
	}

	private void UpdateTopTeam()
	{
		int teamNumber=DOAgarTeam.i.config.teamNumber;

		GameObject playersObject=DOAgarFFA.i.playersObject;
		var playerControllers=new List<DOAgarPlayerController>();
		for (int i=0,k=playersObject.transform.childCount; i<k; i++)
			playerControllers.Add(playersObject.transform.GetChild(i).GetComponent<DOAgarPlayerController>());

		int[] teamsWeights=new int[teamNumber];
		int sumWeights=0;

		for (int i=0; i<playerControllers.Count; i++)
		{
			DOAgarPlayerController controller=playerControllers[i];
			// The team value must be a valid index below teamNumber, or the array access throws.
			teamsWeights[controller.playerData.config.team]+=(int)controller.playerData.weight;
			sumWeights+=(int)controller.playerData.weight;
		}

		var sortDictionary=new SortedDictionary<float,string>(new DuplicateFloatComp());
		// Both dictionaries get the same keys in the same insertion order under the same comparer,
		// so the colour list lines up with the names.
		var sortColorDictionary=new SortedDictionary<float,Color>(new DuplicateFloatComp());

		for (int i=0; i<teamNumber; i++)
		{
			// For example, team weights 300 and 100 give 75 and 25. When sumWeights is 0, every
			// percent is NaN.
			float percent=(float)teamsWeights[i]/sumWeights*100f;
			sortDictionary.Add(percent,DOAgarTeam.i.config.names[i]);
			sortColorDictionary.Add(percent,DOAgarTeam.i.config.teamsColors[i]);
		}

		var colors=new List<Color>();
		foreach (var pair in sortColorDictionary)
			colors.Add(pair.Value);

		_ui.lbcontrol.SetTopPercent(sortDictionary);
		_ui.lbcontrol.SetTopColor(colors.ToArray());
	}
}
