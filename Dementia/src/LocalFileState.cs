/*
 * States of a local file: missing, downloading, available, paused, or paused after an error.
 */
namespace Dementia
{
    public enum LocalFileState
    {
        DoesNotExist,
		Downloading,
		Available,
        Paused,
        PausedByError
    }
}
