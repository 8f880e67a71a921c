/*
 * Plays audio files. Play returns an int handle, and the per-sound methods take an optional handle
 * that defaults to -1.
 */
namespace Dementia
{
	public interface IAudio
	{
		int Play(string fileName);
        bool IsPlaying(int pHandle = -1);
        bool Stop(int pHandle = -1);
        void SetVolume(float pVolume, int pHandle = -1);
        void SetMasterVolume(float pVolume);
	}
}
