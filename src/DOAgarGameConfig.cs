/*
 * Scene-wide gameplay tuning values set in the inspector and reached through the static i, which
 * Awake sets. Reads of i return null until that Awake has run. Two derived properties turn raw
 * settings into a minimum shot mass and a weight refresh interval.
 */
using UnityEngine;

public class DOAgarGameConfig : MonoBehaviour 
{
	private static DOAgarGameConfig		_instance;

	public int 							maxCirclePerPlayer=16;

	public float 						circleUnionTime=30;

	public float 						weightPerExtraUnionTime=250;

	public float						circleShootPower=5;

	public float 						minMassToSplit=200;

	public float 						yumThreshold=0.08f;

	public float 						massDecrease=1;

	public float 						startMassDecrease=200;

	public float 						shootMass=0.3f;

	public float 						massShootPower=5;

	public float						minMassToShoot=200;

	public float 						startWeight=50;

	public float 						minWeight=50;

	public float 						startSpeed=400;

	public float 						minSpeed=10;

	public float 						ignoreWeightSpeed=20;

	public float 						weightRefreshRate=5;

	public float						positionRefreshRate=30;

	public float						minCameraZoom=0.5f;

	public float						maxCameraZoom=8;

	public float						minSawWeight=600;

	public float						maxSawWeight=1500;

	public float						sawThreshold=0.08f;

	public static DOAgarGameConfig i
	{
		get
		{
			return _instance;
		}
	}

	public float minShootMass
	{
		get
		{
			// With the defaults, 200 * 0.3 gives 60.
			return minMassToShoot*shootMass;
		}
	}

	public float weightRefreshPeriod
	{
		get
		{
			// Seconds between weight refreshes, so the default rate of 5 gives 0.2.
			return 1/weightRefreshRate;
		}
	}

	void Awake ()
	{
		_instance=this;
	}
}
