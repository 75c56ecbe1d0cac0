/*
 * Shows an interstitial ad on every _period-th call of CheckAndShowInterstitial, alternating
 * between the AdMob interstitial and the Chartboost one. Start builds the AdMob ad and its request
 * and pre-caches a Chartboost interstitial, and each Chartboost close caches the next one so it is
 * ready for its turn.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using ChartboostSDK;

/// <summary>
/// Показ рекламы самым поганым образом.
/// </summary>
public class DOAgarAdmob : MonoBehaviour 
{
	public enum AdmobType
	{
		ADMOB = 0,
		CB,
		END
	}

	[SerializeField]
	private InterstitialAd _inter;
    [SerializeField]
    private int _period;

	AdRequest request;
	int _curNumber;
	AdmobType _type;

	// Use this for initialization
	void Start () 
	{
		_inter = new InterstitialAd("ca-app-pub-0000000000000000/0000000000");

		request = new AdRequest.Builder().Build();

		_Initialize();
	}

	void _Initialize()
	{
		CBExternal.cacheInterstitial(CBLocation.Default);
		Chartboost.didCloseInterstitial += _OnCBClosed;
	}

	/// <summary>
	/// Показ рекламы
	/// </summary>
	public void CheckAndShowInterstitial()
	{
		Debug.Log("CheckAndShowInterstitial cur: " + _curNumber + " TYPE: " + _type);

        // The pre-increment counts this call. With _period 3, the third call shows an ad and
        // resets the counter. A _period of 0 or 1 shows an ad on every call.
        if(++_curNumber >= _period) 
        { 
			_ShowInterstitial( _type );
			_type = _NextType( _type );
            _curNumber = 0; 
        }
	}

	void _ShowInterstitial(AdmobType __type)
	{
		switch(__type)
		{
			case AdmobType.ADMOB:
				_ShowAdmobInterstitial();
			break;
			case AdmobType.CB:
				_ShowCBInterstitial();
			break;
		}
	}

	void _ShowAdmobInterstitial()
	{
		 _inter.LoadAd(request);
         _inter.Show();
	}

	void _ShowCBInterstitial()
	{
		CBExternal.showInterstitial(CBLocation.Default);
	}

	void _OnCBClosed ( CBLocation loc )
	{
		CBExternal.cacheInterstitial(loc);
	}


	AdmobType _NextType( AdmobType __type )
	{
		// END serves as the count of real types: ADMOB (0) becomes CB (1), and CB becomes (1+1)%2
		// = 0, which is ADMOB again.
		return (AdmobType)(((int)__type + 1) % (int)AdmobType.END);
	}

	/// <summary>
	/// Показать список рекламных игр
	/// </summary>
	public void MoreGames()
	{
		CBExternal.showMoreApps(CBLocation.Default);
	}
}
