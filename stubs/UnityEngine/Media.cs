// Stand-in for the Unity engine's sound (state only, no device), GUITexture, immediate-mode GUI (recorded for the
// host to print and click), the on-screen keyboard, and the Android Java bridge for java/util/Locale.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>Every one-shot heard, in order, and the volume each was heard at (there is no sound device).</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        public readonly List<float> oneShotVolumes = new List<float>();

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add(clip); oneShotVolumes.Add(volume * volumeScale); }
    }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public static class GUI
    {
        /// <summary>What OnGUI drew in the last frame: labels, fields and buttons, as text.</summary>
        public static List<string> Drawn = new List<string>();
        static List<string> drawing = new List<string>();
        static string typed = string.Empty, clicked;

        /// <summary>The host's side: characters for the text field, a click on a button's text.</summary>
        public static void Type(string text) { typed += text; }
        public static void Click(string text) { clicked = text; }

        internal static void Reset() { Drawn = new List<string>(); drawing = new List<string>(); typed = string.Empty; clicked = null; }
        internal static void BeginFrame() { drawing = new List<string>(); }
        internal static void EndFrame() { Drawn = drawing; clicked = null; }

        public static void Label(Rect position, string text) { drawing.Add("label: " + text); }

        public static string TextField(Rect position, string text)
        {
            text += typed;
            typed = string.Empty;
            drawing.Add("field: " + text);
            return text;
        }

        internal static bool Button(string text)
        {
            drawing.Add("button: " + text);
            return clicked == text;
        }
    }

    public static class GUILayout
    {
        public static void Label(string text) { GUI.Label(new Rect(), text); }
        public static bool Button(string text) { return GUI.Button(text); }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
    }

    public enum iPhoneKeyboardType { Default }

    public class iPhoneKeyboard
    {
        // No on-screen keyboard here: the host types into the GUI text field.
        public static iPhoneKeyboard Open(string text, iPhoneKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
        {
            Debug.Log("keyboard opened");
            return new iPhoneKeyboard();
        }
    }

    // java/util/Locale only: answered from the process culture (LANG). As in Unity, the bridge exists on Android only.
    public class AndroidJavaObject
    {
        internal readonly CultureInfo culture;
        internal AndroidJavaObject(CultureInfo culture) { this.culture = culture; }

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName != "getDisplayLanguage") throw new NotSupportedException(methodName);
            string lang = culture.TwoLetterISOLanguageName;
            return (T)(object)(lang == "zh" ? "Chinese" : lang == "ja" ? "Japanese" : lang == "en" || lang == "iv" ? "English" : CultureInfo.GetCultureInfo(lang).EnglishName.Split(' ')[0]);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(CultureInfo.InvariantCulture)
        {
            if (Application.platform != RuntimePlatform.Android) throw new InvalidOperationException("AndroidJavaClass is only supported on Android");
            if (className != "java/util/Locale") throw new NotSupportedException(className);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (methodName != "getDefault") throw new NotSupportedException(methodName);
            return (T)(object)new AndroidJavaObject(Culture());
        }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName != "US") throw new NotSupportedException(fieldName);
            return (T)(object)new AndroidJavaObject(CultureInfo.GetCultureInfo("en-US"));
        }

        static CultureInfo Culture()
        {
            string lang = Environment.GetEnvironmentVariable("LC_ALL") ?? Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
            lang = lang.Split('.')[0].Replace('_', '-');
            try { return lang == string.Empty || lang == "C" || lang == "POSIX" ? CultureInfo.InvariantCulture : CultureInfo.GetCultureInfo(lang); }
            catch (CultureNotFoundException) { return CultureInfo.InvariantCulture; }
        }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        // There is no art or sound here: every load gives a blank placeholder asset of the asked name.
        public static Object Load(string path, System.Type systemTypeInstance)
        {
            Object asset = (Object)System.Activator.CreateInstance(systemTypeInstance);
            asset.name = path;
            return asset;
        }
    }
}
