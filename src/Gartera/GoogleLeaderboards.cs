/*
 * Resolves leaderboard names from an inspector list to Play Games IDs, so that scores can be
 * posted and the leaderboard screen opened. Awake builds the name lookup, so it must run before
 * either call.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using GooglePlayGames;

namespace Gartera {
	[System.Serializable]
	public class GoogleLeaderboard
	{
		public string name;
		public string id;
	}
	
	
	public class GoogleLeaderboards : MonoBehaviour
	{
		[SerializeField]
		GoogleLeaderboard[] _leaderboards;
		
		Dictionary<string, int> _name2leader = new Dictionary<string, int>();



		void Awake()
		{
			for( int i = 0; i < _leaderboards.Length; i++ )
			{
				// Names must be unique, because Dictionary.Add throws on a repeated key.
				_name2leader.Add( _leaderboards[i].name, i );
			}
		}
		
		
		public void UpdateLeaderboard( string name, int target )
		{
			Social.ReportScore( target, GetLeader(name).id, (bool success) => {} );
		}
		
		public void ShowLeaderboard( string name )
		{
			PlayGamesPlatform.Instance.ShowLeaderboardUI( GetLeader(name).id );
		}
		
		GoogleLeaderboard GetLeader( string name )
		{
			// An unknown name throws KeyNotFoundException.
			return _leaderboards[ _name2leader[name] ];
		}
	}
}
