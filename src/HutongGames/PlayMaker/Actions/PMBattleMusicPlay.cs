/*
 * PlayMaker action that plays one battle track from musicSource, picked by a static index shared
 * by every instance, either on state entry or on exit as actionInStateExit chooses. After playing
 * it sets the master volume from the FSM and mutes music when the music setting is zero.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory( "GameObject" )]
	public class PMBattleMusicPlay : FsmStateAction
	{
		public bool actionInStateExit;
		
		public AudioClip[]		musicSource;
		
		public FsmFloat			volume;
		
		public float			fadeOut;
		public float			fadeIn;

		static int				count = 0;
		static int				order = 0;

		public override void Reset()
		{
			actionInStateExit = false;
			musicSource = null;
		}

		public override void OnEnter()
		{
			if( actionInStateExit == false )
			{
				// count is always above zero right after the increment, so each entry advances
				// order: with three clips, plays go 1, 2, 0, 1.
				++count;

				if( count > 0 )
				{
					count = 0;
					++order;
					if( order >= musicSource.Length )
					{
						order = 0;
					}
				}
				
				global::MusicManager.play( musicSource[ order ], fadeOut, fadeIn );
				global::MusicManager.masterVolume = volume.Value;
				global::MusicManager.setVolume( global::SettingData.Instance.musicVolume == 0 ? 0 : 1, 0 );
			}
			Finish();
		}

		public override void OnExit()
		{
			if( actionInStateExit == true )
			{
				// The exit path replays the current index without advancing it.
				global::MusicManager.play( musicSource[ order ], fadeOut, fadeIn );
				global::MusicManager.masterVolume = volume.Value;
				global::MusicManager.setVolume( global::SettingData.Instance.musicVolume == 0 ? 0 : 1, 0 );
			}
		}
	}
}
