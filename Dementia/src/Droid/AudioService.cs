/*
 * Plays raw audio resources through a small pool of Android MediaPlayer objects, each addressed by
 * an integer handle. Play finds the resource by name and puts a new player in the lowest free
 * slot. When the pool is full, it first stops and releases the oldest player. _mediaPlayers maps
 * handles to players and _mediaPlayerQueue keeps them in creation order, so both collections must
 * change together. _LastHandle is the default target for IsPlaying, Stop and SetVolume whenever
 * they are given a negative handle.
 */
using Android.App;
using Android.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Java.IO;
using Dementia;
using Dementia.Droid;

[assembly: Dependency(typeof(AudioService))]
namespace Dementia.Droid 
{
    public class AudioService : IAudio
	{
        /// <summary>
        /// Handle of the most recently started player, or -1 when Play failed or the pool emptied.
        /// </summary>
        int _LastHandle = 0;
        Dictionary <int, MediaPlayer> _mediaPlayers = new Dictionary<int, MediaPlayer>();
        /// <summary>
        /// Players in creation order; index 0 is the oldest and is the one purged when the pool is
        /// full.
        /// </summary>
        List <MediaPlayer> _mediaPlayerQueue = new List<MediaPlayer>();
        /// <summary>
        /// Pool size; valid handles are 0 to 3.
        /// </summary>
        int _MaxID = 4;

        public AudioService()
        {

        }

        public int Play (string fileName)
        {
            var context = Android.App.Application.Context;
            int rID = -1;

			// The resource is looked up by name in the package's raw folder; 0 means not found, so
			// the method returns -1.
			if (context != null && context.Resources != null )
            	rID = context.Resources.GetIdentifier(fileName, "raw", context.PackageName);
            
            _LastHandle = -1; 
            if (rID <= 0)
            {
                System.Console.WriteLine ("Missing: " + fileName + " not in resource.");
            }
            else
            {
                // Evicts the oldest player so the loop below is guaranteed to find a free handle.
                if (_mediaPlayerQueue.Count >= _MaxID) //maxout
                {
                    MediaPlayer purge = _mediaPlayerQueue [0];
                    purge.Stop ();
                    purge.Release ();
                    for (int i = 0; purge != null && i < _MaxID; i++)
                    {
                        if (_mediaPlayers[i] == purge)
                        {
                            _mediaPlayers.Remove (i);
                            _mediaPlayerQueue.Remove (purge);
                            break;
                        }
                    }
                }
            
                // Takes the lowest free handle; if MediaPlayer.Create returns null the loop still
                // breaks and -1 is returned.
                for (int i = 0; i < _MaxID; i++)
                {
                    if (_mediaPlayers.ContainsKey(i) == false)
                    {
                        MediaPlayer aPlayer = MediaPlayer.Create (context, rID);

                        if (aPlayer != null)
                        {
                            _LastHandle = i;
                            _mediaPlayers [_LastHandle] = aPlayer;
                            _mediaPlayers [_LastHandle].Start ();
                            _mediaPlayers [_LastHandle].SetVolume (_MasterVolume, _MasterVolume);
                            _mediaPlayerQueue.Add (_mediaPlayers[_LastHandle]);
                            // Completion only logs, so a finished player keeps its slot until Stop
                            // or eviction frees it.
                            aPlayer.Completion += (object sender, EventArgs e) => {
                                System.Console.WriteLine(fileName + " played and completed" );};
                        }
                        break;
                    }
                }
            }
            return _LastHandle;
        }

        public bool IsPlaying(int pHandle = -1)
        {
            if (pHandle < 0) pHandle = _LastHandle;
			if (_mediaPlayers.ContainsKey (pHandle) && _mediaPlayers [pHandle] != null)
				return _mediaPlayers [pHandle].IsPlaying;
            return false;
        }

        public bool Stop(int pHandle = -1)
        {
			if (pHandle < 0) pHandle = _LastHandle;
            if (pHandle >= 0 && _mediaPlayers.ContainsKey(pHandle) && _mediaPlayers[pHandle] != null) 
            {
                _mediaPlayers [pHandle].Stop ();
                _mediaPlayers [pHandle].Release ();
                _mediaPlayerQueue.Remove (_mediaPlayers [pHandle]);
                _mediaPlayers.Remove(pHandle);
                // After a stop, the default handle falls back to the newest remaining player, or
                // -1 if none are left.
                if (_mediaPlayerQueue.Count <= 0)
                    _LastHandle = -1;
                else
                {
                    MediaPlayer last = _mediaPlayerQueue[_mediaPlayerQueue.Count - 1];
                    for (int i = 0; last != null && i < _MaxID; i++)
                    {
                        if (_mediaPlayers.ContainsKey(i) && _mediaPlayers [i] == last)
                        {
                            _LastHandle = i;
                            break;
                        }
                    }
                }
            }

            // Returns true even when the handle was unknown and nothing was stopped.
            return true;
        }

        public void SetVolume (float pVolume, int pHandle = -1)
        {
            if (pHandle < 0) pHandle = _LastHandle;
            // Only a currently playing player is adjusted, and the level is scaled by master
            // volume: 0.5 with master 0.8 gives 0.4.
            if (pHandle >= 0 && IsPlaying(pHandle))
                _mediaPlayers[pHandle].SetVolume(pVolume * _MasterVolume, pVolume * _MasterVolume);
        }

        public void SetMasterVolume (float pVolume)
        {
            // Already running players keep their level; the new value applies to later Play and
            // SetVolume calls.
            _MasterVolume = pVolume;
        }

        /// <summary>
        /// Static, so every AudioService instance shares one master volume.
        /// </summary>
        private static float _MasterVolume = 1.0f;
	}
}
