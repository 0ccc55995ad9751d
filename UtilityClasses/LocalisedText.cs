using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UtilityClasses
{
    /// <summary>
    /// This class provides an interface to the localised text.
    /// </summary>
    public class LocalisedText
    {
        //File read constants.
        private const string FilePrefix = "RV_LocalisedText_";
        private const string FileExtension = ".txt";

        /// <summary>  
        /// Event raised when the UI language changes.
        /// </summary>
        public static event EventHandler UiLanguageChanged;

        /// <summary>
        /// Provides the localised text accessor.
        /// </summary>
        public static LocalisedText Current
        {
            // The first access loads language 1 from the assembly's folder. If that file is
            // missing, _current stays null and this returns null; the code stays 0, so the next
            // access tries again.
            get
            {
                if (_current == null)
                {
                    //Set the current language to english.
                    ChangeUILanguage(1);
                }
                return _current;
            }
        }

        /// <summary>
        /// Accessor to the actual localised text strings.
        /// Returns the string corresponding to the code (or Label) to look up.
        /// If the code does not exist, a blank string is returned.
        /// </summary>
        /// <param name="name">The name (or code) to look up.</param>
        /// <returns>The localised text string.</returns>
        public string this[string name]
        {
            get
            {
                string val;
                // A missing code yields "", never null; a null name throws ArgumentNullException
                // from the dictionary.
                return _text.TryGetValue(name, out val) ? val : "";
            }
            set { _text[name] = value; }
        }

        private readonly Dictionary<string, string> _text = new Dictionary<string, string>();

        public LocalisedText(string localePath, int language)
        {
            string fileName = GetLocaleFile(localePath, language);
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            // Files are decoded as UTF-7, so changing this changes how non-ASCII text in existing
            // files reads.
            using (var sr = new StreamReader(fileName, Encoding.UTF7))
            {
                while (!sr.EndOfStream)
                {
                    string strLine = sr.ReadLine();

                    if (!string.IsNullOrEmpty(strLine))
                    {
                        // Each line is code TAB text. Text after a second tab is dropped, a line
                        // without a tab maps its code to "", and a repeated code keeps its last value.
                        string[] vals = strLine.Split('\t');
                        if (vals.Length > 1)
                        {
                            _text[vals[0]] = vals[1];
                        }
                        else if (vals.Length == 1)
                        {
                            _text[vals[0]] = "";
                        }
                    }
                }
            }
        }

        /// <summary>  
        /// Change the current UI language globally.
        /// The language code will determine the locale file used to set the UI text.
        /// 1 = English, 2 = Italian, 3 = Spanish, 4 = French, 5 = Portuguese, 6 = German
        /// </summary>
        /// <param name="language">An integer which is the language code corresponding to the locale file to read.</param>
        public static void ChangeUILanguage(int language)
        {
            // Indexed by language − 1. A code outside 1–6 whose file exists is already current by
            // this point and throws IndexOutOfRangeException at the lookup.
            string[] culture = new[] { "en-GB", "it-IT", "es-ES", "fr-FR", "pt-PT", "de-DE" };
            // _currentLanguageCode starts at 0, so the first call always loads. Asking again for
            // the current code does nothing and raises no event.
            if (language != _currentLanguageCode)
            {
                var assembly = Assembly.GetExecutingAssembly();
                var thisDirectory = Path.GetDirectoryName(assembly.Location);
                var obj = new LocalisedText(thisDirectory, language);
                // With no file or no entries, the culture is left as it was and no event is
                // raised.
                if (obj._text.Count > 0)
                {
                    _current = obj;
                    _currentLanguageCode = language;
                    SetDefaultCulture(culture[language - 1]);
                    if (UiLanguageChanged != null)
                    {
                        // The sender is the assembly and the args are null, so handlers must not
                        // read EventArgs.
                        UiLanguageChanged.Invoke(assembly, null);
                    }
                }
            }
        }

        /// <summary>
        /// Set the global default culture to the passed culture.
        /// </summary>
        /// <param name="c">The culture to set.</param>
        private static void SetDefaultCulture(string c)
        {
            // Sets CultureInfo's private static default-culture fields by reflection. Both
            // spellings are tried, each pair in its own try, so an absent name is ignored. If
            // neither exists, the culture stays as it was and no error is raised.
            var def = new System.Globalization.CultureInfo(c);
            var info = typeof(System.Globalization.CultureInfo);
            try
            {
                info.InvokeMember("s_userDefaultCulture", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Static, null, def, new object[] { def });
                info.InvokeMember("s_userDefaultUICulture", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Static, null, def, new object[] { def });
            }
            catch
            {
            }
            try
            {
                info.InvokeMember("m_userDefaultCulture", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Static, null, def, new object[] { def });
                info.InvokeMember("m_userDefaultUICulture", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Static, null, def, new object[] { def });
            }
            catch
            {
            }
        }

        //Get the relevant locale file to read.
        private static string GetLocaleFile(string path, int language)
        {
            // For example, language 3 reads "RV_LocalisedText_3.txt" beside the assembly.
            string fileName = Path.Combine(path, FilePrefix + language + FileExtension);
            if (!File.Exists(fileName))
            {
                return "";
            }

            return fileName;
        }

        //Localised Text.
        private static LocalisedText _current;
        private static int _currentLanguageCode;
    }
}
