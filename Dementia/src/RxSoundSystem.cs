
/*
 * Plays, stops and changes the volume of named sound assets through the platform IAudio service
 * found with DependencyService. The alarm, call and chat helpers choose a name by using the user's
 * sound setting as an index into a fixed array; the game helpers use fixed names and only take the
 * volume from the user. Play first stops any earlier instance of the same name and records the new
 * handle in _Handles, so a later Stop or SetVolume by name reaches the latest instance. Volumes
 * are passed in as percentages and scaled by 0.01, so 80 becomes 0.8.
 */
using Xamarin.Forms;

namespace Dementia
{
	public class RxSoundSystem
	{
		/// <summary>
		/// Maps each sound name to the handle of its last instance started through Play(name,
		/// volume); Stop(name) removes the entry.
		/// </summary>
		public static System.Collections.Generic.Dictionary<string, int> _Handles = new System.Collections.Generic.Dictionary<string, int>();

		/// <summary>
		/// The user's SettingAlarmSound must be 0 to 3 and the call and chat settings 0 to 2; any
		/// other value makes the array access throw an IndexOutOfRangeException.
		/// </summary>
		public static string[] _AlarmSnds = new string[]{"sndalarm1", "sndalarm2", "sndalarm3", "sndalarm4" };
		public static string[] _CallSnds = new string[]{"sndcall1", "sndcall2", "sndcall3" };
		public static string[] _ChatSnds = new string[]{"sndchat1", "sndchat2", "sndchat3" };
		public static string[] _GameSnds = new string[]{"sndcards", "sndspelfout", "sndspelgoed", "sndspelwin" };


		public RxSoundSystem()
		{
		}

		//-------------------------------------------------------------------

		//static members

		public static void PlayAlarmSound(User pUser)
		{
			if (pUser == null)
				return;
			// The user's alarm volume setting is cast to float and is treated as a percentage by
			// Play.
			Play(_AlarmSnds[pUser.SettingAlarmSound], (float)pUser.SettingAlarmVolume);
		}

		//-------------------------------------------------------------------

		public static void PlayAlarmSound(User pUser, float pVolume)
		{
			if (pUser == null)
				return;
			// Same sound selection as above, but the caller's volume replaces the stored setting,
			// still in percent.
			Play(_AlarmSnds[pUser.SettingAlarmSound], pVolume);
		}

		//-------------------------------------------------------------------

		public static void PlayCallSound(User pUser)
		{
			if (pUser == null)
				return;
			Play(_CallSnds[pUser.SettingContactSound], (float)pUser.SettingContactVolume);
		}

		//-------------------------------------------------------------------

		public static void PlayChatSound(User pUser)
		{
			if (pUser == null)
				return;
			Play(_ChatSnds[pUser.SettingChatSound], (float)pUser.SettingChatVolume);
		}

		//-------------------------------------------------------------------

		public static void PlayGameCardSound(User pUser)
		{
			if (pUser == null)
				return;
			// The game helpers use literal names that match the entries of _GameSnds; the user
			// supplies only the volume, and a null user skips the call.
			Play("sndcards", (float)pUser.SettingGameVolume);
		}

		//-------------------------------------------------------------------

		public static void PlayGameErrorSound(User pUser)
		{
			if (pUser == null)
				return;
			Play("sndspelfout", (float)pUser.SettingGameVolume);
		}

		//-------------------------------------------------------------------

		public static void PlayGameCorrectSound(User pUser)
		{
			if (pUser == null)
				return;
			Play("sndspelgoed", (float)pUser.SettingGameVolume);
		}

		//-------------------------------------------------------------------

		public static void PlayGameWinSound(User pUser)
		{
			if (pUser == null)
				return;
			Play("sndspelwin", (float)pUser.SettingGameVolume);
		}

		//-------------------------------------------------------------------
		//-------------------------------------------------------------------

		public static int Play(string pFilename, float pVolume)
		{
			IAudio lAudio = DependencyService.Get<IAudio>();
			if (lAudio != null)
			{
				// Stops and forgets the previous instance of this name first, so repeated calls
				// never leave two tracked copies of the same sound playing.
				Stop(pFilename);
				_Handles[pFilename] = lAudio.Play(pFilename);
				lAudio.SetVolume((float)pVolume * 0.01f, _Handles[pFilename]);
				return _Handles[pFilename];
			}
			return -1;
		}

		//-------------------------------------------------------------------

		public static int Play(string pFilename)
		{
			IAudio lAudio = DependencyService.Get<IAudio>();
			if (lAudio != null)
			{
				Stop(pFilename);
				// The handle is returned but not stored in _Handles, so a later Stop or SetVolume
				// by name does not reach this instance.
				return lAudio.Play(pFilename);
			}
			return -1;
		}

		//-------------------------------------------------------------------

		public static bool Stop(int pHandle = -1)
		{
			IAudio lAudio = DependencyService.Get<IAudio>();
			if (lAudio != null)
			{
				lAudio.SetVolume(0, pHandle);
				return lAudio.Stop(pHandle);
			}
			return true;
		}

		//-------------------------------------------------------------------

		public static bool Stop(string pFilename)
		{
			if (_Handles.ContainsKey(pFilename))
			{
				int lHandle = _Handles[pFilename];
				_Handles.Remove(pFilename);
				return Stop(lHandle);
			}
			return false;
		}

		//-------------------------------------------------------------------

		public static void StopAlarmSound(User pUser)
		{
			if (pUser == null)
				return;
			Stop(_AlarmSnds[pUser.SettingAlarmSound]);
		}

		//-------------------------------------------------------------------

		public static void StopCallSound(User pUser)
		{
			if (pUser == null)
				return;
			Stop(_CallSnds[pUser.SettingContactSound]);
		}

		//-------------------------------------------------------------------

		public static void StopChatSound(User pUser)
		{
			if (pUser == null)
				return;
			Stop(_ChatSnds[pUser.SettingChatSound]);
		}

		//-------------------------------------------------------------------

		public static void StopGameCardSound(User pUser)
		{
			if (pUser == null)
				return;
			Stop("sndcards");
		}

		//-------------------------------------------------------------------

		public static void StopGameErrorSound(User pUser)
		{
			if (pUser == null)
				return;
			Stop("sndspelfout");
		}

		//-------------------------------------------------------------------

		public static void StopGameCorrectSound(User pUser)
		{
			if (pUser == null)
				return;
			Stop("sndspelgoed");
		}

		//-------------------------------------------------------------------

		public static void StopGameWinSound(User pUser)
		{
			if (pUser == null)
				return;
			Stop("sndspelwin");
		}

		//-------------------------------------------------------------------

		public static void SetVolume(string pFilename, int pVolume)
		{
			if (_Handles.ContainsKey(pFilename))
			{
				int lHandle = _Handles[pFilename];
				if (lHandle >= 0)
				{
					IAudio lAudio = DependencyService.Get<IAudio>();
					if (lAudio != null)
						lAudio.SetVolume((float)pVolume * 0.01f, lHandle);
				}
			}
		}

		//-------------------------------------------------------------------

		public static void SetVolumeAlarmSound(User pUser, int pVolume)
		{
			// Uses the same alarm index as PlayAlarmSound, so it only reaches the sound while the
			// user's setting is unchanged since it was played.
			if (pUser == null)
				return;
			SetVolume(_AlarmSnds[pUser.SettingAlarmSound], pVolume);
		}

		//-------------------------------------------------------------------

		public static void SetVolumeCallSound(User pUser, int pVolume)
		{
			if (pUser == null)
				return;
			SetVolume(_CallSnds[pUser.SettingContactSound], pVolume);
		}

		//-------------------------------------------------------------------

		public static void SetVolumeChatSound(User pUser, int pVolume)
		{
			if (pUser == null)
				return;
			SetVolume(_ChatSnds[pUser.SettingChatSound], pVolume);
		}

		//-------------------------------------------------------------------

		public static void SetVolumeGameCardSound(User pUser, int pVolume)
		{
			if (pUser == null)
				return;
			SetVolume("sndcards", pVolume);
		}

		//-------------------------------------------------------------------

		public static void SetVolumeGameErrorSound(User pUser, int pVolume)
		{
			if (pUser == null)
				return;
			SetVolume("sndspelfout", pVolume);
		}

		//-------------------------------------------------------------------

		public static void SetVolumeGameCorrectSound(User pUser, int pVolume)
		{
			if (pUser == null)
				return;
			SetVolume("sndspelgoed", pVolume);
		}

		//-------------------------------------------------------------------

		public static void SetVolumeGameWinSound(User pUser, int pVolume)
		{
			if (pUser == null)
				return;
			SetVolume("sndspelwin", pVolume);
		}
	}
}
