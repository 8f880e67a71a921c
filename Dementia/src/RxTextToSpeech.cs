/*
 * Speaks a text string and returns a string from GetStr.
 */
namespace Dementia
{
    public interface RxTextToSpeech
    {
        void Speak(string text);
        string GetStr();
    }
}
