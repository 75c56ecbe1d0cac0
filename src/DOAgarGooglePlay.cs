/*
 * Sets up Google Play Games as the Social platform, with its debug log on only in debug builds,
 * signs the user in while ignoring the result, and forwards leaderboard calls by name.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
public class DOAgarGooglePlay : MonoBehaviour
{
	[SerializeField]
	Gartera.GoogleLeaderboards _leaderboards;
	

	public void Initialize()
	{
		PlayGamesPlatform.DebugLogEnabled = Debug.isDebugBuild;
		PlayGamesPlatform.Activate();
		Authenticate();
	}

	public void Authenticate()
	{
		Social.localUser.Authenticate( (bool success) => {
			} );
	}
	
	public void UpdateLeaderboard( string name, int target )
	{
		_leaderboards.UpdateLeaderboard( name, target );
	}
	
	
	public void ShowLeaderboard( string name )
	{
		_leaderboards.ShowLeaderboard( name );
	}
}
