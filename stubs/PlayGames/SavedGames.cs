// Stand-in for the Google Play Games saved-games API (GooglePlayGames.BasicApi.SavedGame). The "cloud" is a
// folder: Application.persistentDataPath/savedgames, one NAME.bin (the bytes) and NAME.meta (description,
// played-time ticks) per game. Every answer arrives on a later frame.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using StandIns;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SelectUIStatus { SavedGameSelected = 1, UserClosedUI = 2 }

	/// <summary>
	/// Only two statuses exist in this stub; the plugin also reports timeout, authentication and
	/// internal errors.
	/// </summary>
	public enum SavedGameRequestStatus { Success = 1, BadInputError = -4 }

	public enum ConflictResolutionStrategy { UseLongestPlaytime }

	public interface ISavedGameMetadata
	{
		bool IsOpen { get; }
		string Filename { get; }
	}

	public struct SavedGameMetadataUpdate
	{
		public TimeSpan? UpdatedPlayedTime { get; private set; }
		public string UpdatedDescription { get; private set; }

		public struct Builder
		{
			TimeSpan? playedTime;
			string description;

			public Builder WithUpdatedPlayedTime( TimeSpan newPlayedTime ) { playedTime = newPlayedTime; return this; }
			public Builder WithUpdatedDescription( string newDescription ) { description = newDescription; return this; }
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { UpdatedPlayedTime = playedTime, UpdatedDescription = description }; }
		}
	}

	public interface ISavedGameClient
	{
		void ShowSelectSavedGameUI( string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
			Action<SelectUIStatus, ISavedGameMetadata> callback );
		void OpenWithAutomaticConflictResolution( string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback );
		void ReadBinaryData( ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback );
		void CommitUpdate( ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback );
	}

	internal class SavedGameMetadata : ISavedGameMetadata
	{
		public bool IsOpen { get; set; }
		public string Filename { get; set; }
		public string Description { get; set; }
		public TimeSpan TotalTimePlayed { get; set; }

		public override string ToString()
		{
			return "[SavedGame " + Filename + " \"" + Description + "\" played " + TotalTimePlayed + ( IsOpen ? " open]" : "]" );
		}
	}

	internal class DiskSavedGameClient : ISavedGameClient
	{
		static readonly Regex validName = new Regex( "^[a-zA-Z0-9._~-]{1,100}$" );

		static string Dir { get { return Path.Combine( Application.persistentDataPath, "savedgames" ); } }
		static string DataPath( string name ) { return Path.Combine( Dir, name + ".bin" ); }
		static string MetaPath( string name ) { return Path.Combine( Dir, name + ".meta" ); }

		static SavedGameMetadata Read( string name, bool open )
		{
			var m = new SavedGameMetadata { Filename = name, Description = "", IsOpen = open };
			if( File.Exists( MetaPath( name ) ) )
			{
				string[] lines = File.ReadAllLines( MetaPath( name ) );
				long ticks;
				if( lines.Length > 0 ) m.Description = lines[0];
				if( lines.Length > 1 && long.TryParse( lines[1], out ticks ) ) m.TotalTimePlayed = new TimeSpan( ticks );
			}
			return m;
		}

		/// <summary>
		/// No picker is shown: after a frame it selects the save whose .meta was written last, or
		/// an empty name when none exists and creation is allowed.
		/// </summary>
		public void ShowSelectSavedGameUI( string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
			Action<SelectUIStatus, ISavedGameMetadata> callback )
		{
			Later.Run( () => {
				if( PlayGamesPlatform.SelectUICancelled ) { callback( SelectUIStatus.UserClosedUI, null ); return; }
				var latest = Directory.Exists( Dir )
					? new DirectoryInfo( Dir ).GetFiles( "*.meta" ).OrderByDescending( f => f.LastWriteTimeUtc ).FirstOrDefault() : null;
				if( latest != null ) callback( SelectUIStatus.SavedGameSelected, Read( Path.GetFileNameWithoutExtension( latest.Name ), false ) );
				else if( showCreateSaveUI ) callback( SelectUIStatus.SavedGameSelected, new SavedGameMetadata { Filename = "", Description = "" } );
				else callback( SelectUIStatus.UserClosedUI, null );
			} );
		}

		/// <summary>
		/// The data source and conflict strategy are ignored, since a single local copy never
		/// conflicts.
		/// </summary>
		public void OpenWithAutomaticConflictResolution( string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback )
		{
			Later.Run( () => {
				if( !validName.IsMatch( filename ) ) callback( SavedGameRequestStatus.BadInputError, null );
				else callback( SavedGameRequestStatus.Success, Read( filename, true ) );
			} );
		}

		public void ReadBinaryData( ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback )
		{
			Later.Run( () => {
				if( metadata == null || !validName.IsMatch( metadata.Filename ?? "" ) ) { completedCallback( SavedGameRequestStatus.BadInputError, null ); return; }
				string path = DataPath( metadata.Filename );
				completedCallback( SavedGameRequestStatus.Success, File.Exists( path ) ? File.ReadAllBytes( path ) : new byte[0] );
			} );
		}

		/// <summary>
		/// Writes to the local savedgames folder instead of the cloud, replacing both files for the
		/// name.
		/// </summary>
		public void CommitUpdate( ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback )
		{
			Later.Run( () => {
				if( metadata == null || !metadata.IsOpen || !validName.IsMatch( metadata.Filename ?? "" ) ) { callback( SavedGameRequestStatus.BadInputError, null ); return; }
				string name = metadata.Filename;
				var old = Read( name, false );
				string description = ( updateForMetadata.UpdatedDescription ?? old.Description ).Replace( '\n', ' ' ).Replace( '\r', ' ' );
				TimeSpan played = updateForMetadata.UpdatedPlayedTime ?? old.TotalTimePlayed;
				Directory.CreateDirectory( Dir );
				File.WriteAllBytes( DataPath( name ), updatedBinaryData ?? new byte[0] );
				File.WriteAllLines( MetaPath( name ), new[] { description, played.Ticks.ToString() } );
				callback( SavedGameRequestStatus.Success, Read( name, false ) );
			} );
		}
	}
}
