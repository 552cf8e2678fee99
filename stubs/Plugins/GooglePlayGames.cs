// Stand-in for Google Play Games sign-in (PlayGamesPlatform, PlayGamesClientConfiguration): nobody is ever signed in.
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
	public sealed class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	public sealed class PlayGamesPlatform
	{
		private static PlayGamesPlatform s_instance;

		public static bool DebugLogEnabled { get; set; }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			s_instance = new PlayGamesPlatform();
		}

		/// <summary>
		/// Unlike the real Activate, this does not set Social.Active; it only makes and returns the
		/// instance.
		/// </summary>
		public static PlayGamesPlatform Activate()
		{
			if (s_instance == null)
			{
				s_instance = new PlayGamesPlatform();
			}
			if (DebugLogEnabled)
			{
				Debug.Log("PlayGames: activated, not signed in");
			}
			return s_instance;
		}
	}
}
