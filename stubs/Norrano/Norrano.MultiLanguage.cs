// Stand-in for the maker's language library (Norrano.MultiLanguage), which can't be had. The
// language is the value Language of the current user's registry key Software\Norrano, a
// three-letter ISO 639-2 code ("eng" for English), else the current UI culture's; a timer reads it
// once a second and raises MultiLanguageChanged, on the timer's thread, when it changes.
// MultiLanguageResource sets the texts of a window's named elements from a language file.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Win32;

namespace Norrano.MultiLanguage
{
    public class MultiLanguageChangedEventArg : EventArgs
    {
    }

    public class MultiLanguagePath : IDisposable
    {
        private const string REG_KEY_NAME = @"Software\Norrano";

        public delegate void MultiLanguageChangedEventHandler(object sender, MultiLanguageChangedEventArg e);

        private readonly Timer m_timer;
        private string m_language;

        public event MultiLanguageChangedEventHandler MultiLanguageChanged;

        public MultiLanguagePath()
        {
            GetLanguage(out m_language);
            m_timer = new Timer(ReadLanguage, null, 1000, 1000);
        }

        public void GetLanguage(out string pLanguage)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_KEY_NAME))
            {
                pLanguage = key == null ? null : key.GetValue("Language") as string;
            }

            if (string.IsNullOrEmpty(pLanguage))
            {
                pLanguage = CultureInfo.CurrentUICulture.ThreeLetterISOLanguageName;
            }
        }

        public bool IsSupport(string languageAbbreviation)
        {
            return CultureInfo.GetCultures(CultureTypes.AllCultures).Any(culture =>
                string.Equals(culture.ThreeLetterISOLanguageName, languageAbbreviation, StringComparison.OrdinalIgnoreCase));
        }

        public void Dispose()
        {
            m_timer.Dispose();
        }

        private void ReadLanguage(object state)
        {
            string language;
            GetLanguage(out language);

            if (language == m_language)
                return;

            m_language = language;
            MultiLanguageChangedEventHandler handler = MultiLanguageChanged;
            if (handler != null) { handler(this, new MultiLanguageChangedEventArg()); }
        }
    }

    public class MultiLanguageResource
    {
        private readonly FrameworkElement m_owner;
        private readonly string m_rootName;
        private readonly string m_languageElementName;
        private readonly string m_path;

        public MultiLanguageResource(FrameworkElement owner, string rootName, string languageElementName, string folder, string fileName)
        {
            m_owner = owner;
            m_rootName = rootName;
            m_languageElementName = languageElementName;
            m_path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder, fileName);
        }

        /// <summary>
        /// Sets the text of each element of the owner that the language's entry names; names the
        /// owner lacks are skipped, and a language the file lacks changes nothing.
        /// </summary>
        public void LoadResource(string language, bool ignoreCase)
        {
            foreach (XElement languageElement in XDocument.Load(m_path).Elements(m_rootName).Elements(m_languageElementName))
            {
                if (string.Compare((string)languageElement.Attribute("Name"), language, ignoreCase) != 0)
                    continue;

                foreach (XElement text in languageElement.Elements())
                {
                    object target = m_owner.FindName(text.Name.LocalName);
                    if (target is TextBlock)
                        ((TextBlock)target).Text = text.Value;
                    else if (target is ContentControl)
                        ((ContentControl)target).Content = text.Value;
                }
            }
        }
    }
}
