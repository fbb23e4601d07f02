/*
 * Test screen for Google Play Games drawn with immediate-mode GUI. Start configures the platform
 * with saved games and activates it; OnGUI draws a sign-in/out button and, once signed in, a
 * column of leaderboard, achievement, save and load buttons. Save and load share one chain: the
 * selection UI calls OnSavedGameSelected, which opens the snapshot, and OnSavedGameOpened then
 * writes a fixed text through SaveGame or reads bytes into OnSavedGameLoaded. mSaving, set by the
 * button pressed, picks the branch, and mStatusText records each step for display. mWaitingForAuth
 * hides every button while a sign-in callback is pending.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

using System;
using System.Text;

public class GoogleTestGUI : MonoBehaviour
{
    // The scale factor for the debug message text.
    private const float FontSizeMult = 0.05f;

    // Is the app signed in?
    private bool mWaitingForAuth = false;

    // Are we saving?
    private bool mSaving = false;

    // What's the result from our snapshot Select UI?
    string mStatusText = "Ready.";

    // Use this for initialization
    void Start()
    {
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();

        // Initializing before Activate makes the Social API use this configuration with saved
        // games enabled.
        PlayGamesPlatform.InitializeInstance(config);
        // Activate the Google Play Games platform
        PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
    }

    void OnGUI()
    {
        // Set the GUI style for our bugs.
        GUI.skin.button.fontSize = (int)(FontSizeMult * Screen.height);
        GUI.skin.label.fontSize = (int)(FontSizeMult * Screen.height);

        GUI.Label(new Rect(20, 20, Screen.width, Screen.height), mStatusText);

        Rect authbutton = new Rect(Screen.width * 0.25f, Screen.height * 0.1f, Screen.width * 0.5f, Screen.height * 0.1f);
        // The button column is half the sign-in button's width, indented a quarter of it and
        // starting 1.1 button heights lower.
        Rect saveSelect = new Rect(authbutton.x + (authbutton.width * 1.0f / 4.0f), authbutton.y + (authbutton.height * 1.1f),
                            authbutton.width / 2, authbutton.height);

        // While we're processing, don't let the user do anything.
        if (mWaitingForAuth)
        {
            // Nothing else is drawn while waiting, so no button can be pressed mid sign-in.
            return;
        }

        string sAuthTxt;
        if (Social.localUser.authenticated)
        {
            sAuthTxt = "Sign Out";

            /***********************
			 * leaderboard methods  
			 * ***********************/
            if (GUI.Button(saveSelect, "L"))
					Social.ShowLeaderboardUI();
			// Each button moves the next one down by its height plus 10 pixels.
			saveSelect.y += saveSelect.height + 10;

			/***********************
			 * achievement methods 
			 * ***********************/
			if ( GUI.Button(saveSelect, "A"))
					Social.ShowAchievementsUI();
			saveSelect.y += saveSelect.height + 10;

			/***********************
			 * saveGame methods 
			 * ***********************/
			if( GUI.Button( saveSelect, "save" ) )
			{
				mStatusText = "request savegame";
				// The opened-game callbacks read this flag to choose writing; the load button
				// clears it.
				mSaving = true;
				((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI(
							"Save game progress",
							1,		// max number of games to load
							true,	// allow creating new saved games
							true,	// allow deleting
							OnSavedGameSelected );
			}

			saveSelect.y += saveSelect.height + 10;

			if( GUI.Button( saveSelect, "load" ) )
			{
				mSaving = false;
				((PlayGamesPlatform)Social.Active).SavedGame.ShowSelectSavedGameUI(
							"Select saved game to load",
							1,		// max number of games to load
							false,	// allow creating new saved games
							false,	// allow deleting
							OnSavedGameSelected );
			}

			saveSelect.y += saveSelect.height + 10;

			/***********************
			 * Up achievement methods 
			 * ***********************/
			if(GUI.Button(saveSelect, "Up A"))
            {
            }
			saveSelect.y += saveSelect.height + 10;

			/***********************
			 * view achievement methods 
			 * ***********************/
			if(GUI.Button(saveSelect, "Up L"))
            {
            }
        }
        else
        {
            sAuthTxt = "Authenticate";
        }

        /***********************
		 * authentication 
		 * ***********************/
        // Draw a button to start the authentication process
        if (GUI.Button(authbutton, sAuthTxt))
        {
            // Authenticate
            if (!Social.localUser.authenticated)
            {
                // Authenticate
                mWaitingForAuth = true;
                mStatusText = "Authenticating...";
                // The callback clears the wait flag, so buttons reappear whether sign-in worked or
                // failed.
                Social.localUser.Authenticate((bool success) =>
                     {
                         mWaitingForAuth = false;

                         if (success)
                         {
                             mStatusText = "Welcome " + Social.localUser.userName;
                         }
                         else
                         {
                             mStatusText = "Authentication failed.";
                         }
                     });
            }
            else
            {
                // Sign out
                mStatusText = "Signing out.";
                ((PlayGamesPlatform)Social.Active).SignOut();
            }
        }
    }

	/***********************
	 * savedgame methods 
	 * ***********************/
	// SNAPSHOTSS
    public void OnSavedGameSelected(SelectUIStatus status, ISavedGameMetadata game)
    {
        if (status == SelectUIStatus.SavedGameSelected)
        {
            mStatusText = "Save Game UI success";
            // handle selected game save
            string filename = game.Filename;

            Debug.Log("opening saved game:  " + game);

            // When saving to a new slot with no filename, one is built from the current time's
            // binary form.
            if (mSaving)
            {
                if (filename == null || filename.Length == 0)
                {
                    filename = "save" + System.DateTime.Now.ToBinary();
                }
            }

            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,
                                                                                                                                                           ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpened);
        }
        else
        {
            mStatusText = "Save Game UI error";
        }
    }
    public void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("Filename : " + game.Filename);

            // handle reading or writing of saved game.
            if (mSaving)
            {
                // SaveGame encodes this text as UTF-8 before committing it.
                SaveGame(game, "테스트 화이팅!");
            }
            else
            {
                ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, OnSavedGameLoaded);
            }
        }
        else
        {
            mStatusText = "OnSavedGameOpened error.";
        }
    }
    /// <summary>
    /// Loaded bytes are decoded as UTF-8 and shown as the status, so a loaded save displays the
    /// text written on save.
    /// </summary>
    public void OnSavedGameLoaded(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("SaveGameLoaded, success=" + status);
            // handle processing the byte array data
            mStatusText = Encoding.UTF8.GetString(data);
        }
        else
        {
            Debug.LogWarning("Error reading game: " + status);
        }
    }

    /***********************
     * handle savedGame data as string
     * ***********************/
    private void SaveGame(ISavedGameMetadata game, string savedData)
    {
        mStatusText = "Save Game ....";

        // One tick, 100 nanoseconds, is recorded as play time.
        System.TimeSpan playedTime = new TimeSpan(1);

        SaveGame(game, System.Text.Encoding.UTF8.GetBytes(savedData), playedTime);
    }
    private void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime)
    {
        // Commits the bytes with updated play time and a description holding the current time;
        // OnSavedGameWritten reports the result.
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        SavedGameMetadataUpdate.Builder builder;

        builder = new SavedGameMetadataUpdate.Builder();

        builder = builder
            .WithUpdatedPlayedTime(totalPlaytime)
            .WithUpdatedDescription("Saved game at " + DateTime.Now);

        SavedGameMetadataUpdate updatedMetadata = builder.Build();

        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
    }
    public void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            mStatusText = "writing of saved game";
        }
        else
        {
            mStatusText = "OnSavedGameWritten error.";
        }
    }

    /***********************
     * achievement methods
     * ***********************/
    private void DoAchievementHarf()
    {
        mStatusText = "harf achievement...";
        // Reports 50 percent progress for the given ID; the callback only updates the status text.
        Social.ReportProgress("ACHIEVEMENT_ID_HALF", 50.0, (bool success) =>
        {
            mStatusText = success ? "Unlocked successfully." : "*** Failed to unlock ach.";
        });
    }
    private void DoAchievementUnlock()
    {
        mStatusText = "Unlocking achievement...";
        Social.ReportProgress("ACHIEVEMENT_ID_UNLOCK", 100.0, (bool success) =>
        {
            mStatusText = success ? "Unlocked successfully." : "*** Failed to unlock ach.";
        });
    }
    private void DoListAchievements()
    {
        // Shows the count, then id, percent, hidden and completed for each achievement on its own
        // line.
        Social.LoadAchievements((IAchievement[] achievements) =>
        {
            mStatusText = "Loaded " + achievements.Length + " achievments";
            foreach (IAchievement ach in achievements)
            {
                mStatusText += "\n    " + ach.id + ": " + ach.percentCompleted + ": "
                    + ach.hidden + ": " + ach.completed;
            }
        });
    }
}
