/*
 * Speaks text with Android's TextToSpeech engine. The first Speak call only creates the engine and
 * stores the text; the engine's OnInit callback then applies the chosen language and speaks it.
 * Later calls speak straight away. Choosing a language also starts the platform check for
 * installed voice data, handing MainActivity a callback that starts the voice data install screen.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Android.Speech.Tts;
using Android.Util;
using System.Collections.Generic;
using Java.Util;

[assembly: Dependency(typeof(Dementia.Droid.RxTextToSpeech_Droid))]
namespace Dementia.Droid
{
    public class RxTextToSpeech_Droid : Java.Lang.Object, RxTextToSpeech, TextToSpeech.IOnInitListener
    {
        /// <summary>
        /// This field is static, so the engine names and labels appended on every successful init
        /// accumulate across instances; GetStr returns them.
        /// </summary>
        public static string _DebugStr = string.Empty;
        TextToSpeech speaker;
        string toSpeak;
        Locale _Language;
        int NeedLang = 103;
        static Action<MainActivity> agn;

        public RxTextToSpeech_Droid()
        {
        }
        public string GetStr()
        {
            return _DebugStr;
        }

        public void SetLanguage(string pLanguage)
        {
            // _Language stays null when no available locale has this language code.
            _Language = Java.Util.Locale.GetAvailableLocales().FirstOrDefault(t => t.Language == pLanguage); // some variation of "nl"
            // The same NeedLang code is used both when registering the callback and when starting
            // this intent.
            var intent = new global::Android.Content.Intent();
            intent.SetAction("android.speech.tts.engine.CHECK_TTS_DATA");

            MainActivity.instance.AddActivityResult(NeedLang, 
            new Action<MainActivity>(
                delegate (MainActivity pMainActivity)
                    {
                        var AppIntent = new global::Android.Content.Intent();
                        AppIntent.SetAction("android.speech.tts.engine.INSTALL_TTS_DATA");
                        pMainActivity.StartAppActivity(AppIntent);
                        // Do Nothing as we need to restart the App
                    }
                )
            );
            MainActivity.instance.StartAppActivity(intent,NeedLang);
        }

        public void Speak(string text)
        {
            var c = Forms.Context;
            toSpeak = text;
            if (speaker == null)
            {
                speaker = new TextToSpeech(c, this, "com.android.tts");
                SetLanguage("nl");
            }
            else
            {
                var map = new Dictionary<string, string>();
                // Flush drops anything still queued or playing, so only the newest text is heard.
                speaker.Speak(toSpeak, QueueMode.Flush, map);
            }
        }

        #region IOnInitListener implementation
        public void OnInit(OperationResult status)
        {
            if (status.Equals(OperationResult.Success))
            {
                var map = new Dictionary<string, string>();
                if (speaker != null && speaker.Engines != null)
                    foreach (var engine in speaker.Engines)
                        _DebugStr += "[Engione:" + engine.Name + "," + engine.Label;
                if (_Language != null)
                    speaker.SetLanguage(_Language);
                // The language is set before speaking; if no locale matched, the engine's default
                // is kept. Any status other than Success speaks nothing.
                speaker.Speak(toSpeak, QueueMode.Flush, null);
            }
        }
        #endregion
    }
}
