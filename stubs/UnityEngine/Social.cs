// Stand-in for UnityEngine's Social API (sign-in and scores): it prints what it is asked and answers yes.
using System;
using StandIn;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback)
			{
				Engine.Print("Social: signed in");
				callback?.Invoke(true);
			}
		}

		static readonly ILocalUser _user = new LocalUser();

		public static ILocalUser localUser { get { return _user; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Engine.Print("Social: score " + score + " reported to leaderboard " + board);
			callback?.Invoke(true);
		}
	}
}
