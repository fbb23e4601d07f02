// Stand-in for the Google Play Games Unity plug-in (legacy API): configuration, PlayGamesPlatform as the
// Social platform (sign-in, achievements kept in memory, the native UIs logged). Host/test switches:
// SetSignInRefused, SetSelectUICancelled; shown-UI counters. All reset with the host's scene reset.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using StandIns;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

		public class Builder
		{
			public Builder EnableSavedGames() { return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated { get; internal set; }
		public string userName { get; internal set; }

		internal PlayGamesLocalUser() { userName = ""; }

		public void Authenticate( Action<bool> callback ) { PlayGamesPlatform.Instance.Authenticate( this, callback ); }
	}

	public class PlayGamesAchievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return percentCompleted >= 100.0; } }
		public bool hidden { get { return false; } }
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		static bool signInRefused;
		static bool selectUICancelled;

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		readonly Dictionary<string, PlayGamesAchievement> achievements = new Dictionary<string, PlayGamesAchievement>();

		public static bool DebugLogEnabled;
		public static int AchievementsUIShown, LeaderboardUIShown;

		public ISavedGameClient SavedGame { get; private set; }
		public ILocalUser localUser { get { return user; } }

		static PlayGamesPlatform()
		{
			Host.OnReset += () => {
				instance = null; signInRefused = selectUICancelled = false;
				AchievementsUIShown = LeaderboardUIShown = 0;
			};
		}

		/// <summary>
		/// The configuration is ignored and the saved-game client always exists, whereas the plugin
		/// needs EnableSavedGames before saved games work.
		/// </summary>
		PlayGamesPlatform( PlayGamesClientConfiguration config )
		{
			SavedGame = new DiskSavedGameClient();
		}

		public static PlayGamesPlatform Instance
		{
			get { return instance ?? ( instance = new PlayGamesPlatform( PlayGamesClientConfiguration.DefaultConfiguration ) ); }
		}

		public static void InitializeInstance( PlayGamesClientConfiguration configuration ) { instance = new PlayGamesPlatform( configuration ); }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public static void SetSignInRefused( bool refused ) { signInRefused = refused; }
		public static void SetSelectUICancelled( bool cancelled ) { selectUICancelled = cancelled; }
		internal static bool SelectUICancelled { get { return selectUICancelled; } }

		public void Authenticate( ILocalUser unused, Action<bool> callback )
		{
			Later.Run( () => {
				bool ok = !signInRefused;
				user.authenticated = ok;
				user.userName = ok ? ( Environment.GetEnvironmentVariable( "PLAY_GAMES_PLAYER" ) ?? "Player" ) : "";
				if( DebugLogEnabled ) Debug.Log( "Play Games: sign-in " + ( ok ? "as " + user.userName : "refused" ) );
				if( callback != null ) callback( ok );
			}, 2 ); // a sign-in round trip: the caller's pending state stays up for a frame
		}

		public void SignOut()
		{
			user.authenticated = false;
			user.userName = "";
		}

		/// <summary>
		/// Progress stays in this object's memory and nothing is sent to the Play Games service,
		/// unlike the plugin.
		/// </summary>
		public void ReportProgress( string achievementID, double progress, Action<bool> callback )
		{
			PlayGamesAchievement a;
			if( !achievements.TryGetValue( achievementID, out a ) ) achievements[achievementID] = a = new PlayGamesAchievement { id = achievementID };
			a.percentCompleted = Math.Max( a.percentCompleted, progress );
			Later.Run( () => { if( callback != null ) callback( true ); } );
		}

		public void LoadAchievements( Action<IAchievement[]> callback )
		{
			var list = achievements.Values.Select( a => (IAchievement)new PlayGamesAchievement {
				id = a.id, percentCompleted = a.percentCompleted } ).ToArray();
			Later.Run( () => callback( list ) );
		}

		/// <summary>
		/// Only counts and logs here; the plugin opens the native achievements screen.
		/// </summary>
		public void ShowAchievementsUI()
		{
			AchievementsUIShown++;
			Debug.Log( "Play Games: achievements UI shown" );
		}

		public void ShowLeaderboardUI()
		{
			LeaderboardUIShown++;
			Debug.Log( "Play Games: leaderboard UI shown" );
		}
	}
}
