using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;

namespace RECentral.CONFIG.LANGUAGE
{
    /// <summary>
    /// The UI languages: one string dictionary per culture, RESOURCE/LANGUAGE/&lt;culture&gt;.xaml, merged into the
    /// application's resources; changing the culture swaps that dictionary.
    /// </summary>
    public class CLangRes
    {
        private const string LANGUAGE_FOLDER = "RESOURCE/LANGUAGE/";

        private static CLangRes m_objInstance = new CLangRes();
        private List<CultureInfo> m_listSupportCultures = null;

        public static CLangRes Signleton
        {
            get { return m_objInstance; }
        }

        public CultureInfo CurrentCulture { get; private set; } = Thread.CurrentThread.CurrentUICulture;

        /// <summary>
        /// The cultures whose dictionary ships in this assembly.
        /// </summary>
        public IEnumerable<CultureInfo> SupportCultures
        {
            get
            {
                if (m_listSupportCultures == null)
                    m_listSupportCultures = FindSupportCultures();
                return m_listSupportCultures;
            }
        }

        public bool ChangeCulture(CultureInfo culture)
        {
            if (culture == null || Application.Current == null)
                return false;

            CultureInfo supported = SupportCultures.FirstOrDefault(c => string.Compare(c.Name, culture.Name, StringComparison.OrdinalIgnoreCase) == 0);
            if (supported == null)
                return false;

            ResourceDictionary dictLanguage = new ResourceDictionary();
            dictLanguage.Source = new Uri(LANGUAGE_FOLDER + supported.Name + ".xaml", UriKind.Relative);

            Collection<ResourceDictionary> merged = Application.Current.Resources.MergedDictionaries;
            ResourceDictionary dictOld = merged.FirstOrDefault(d => d.Source != null &&
                d.Source.OriginalString.IndexOf(LANGUAGE_FOLDER, StringComparison.OrdinalIgnoreCase) >= 0);
            if (dictOld != null)
                merged[merged.IndexOf(dictOld)] = dictLanguage;
            else
                merged.Add(dictLanguage);

            CurrentCulture = supported;
            Thread.CurrentThread.CurrentUICulture = supported;
            return true;
        }

        private static List<CultureInfo> FindSupportCultures()
        {
            List<CultureInfo> listCultures = new List<CultureInfo>();
            Assembly asm = Assembly.GetExecutingAssembly();
            using (Stream stream = asm.GetManifestResourceStream(asm.GetName().Name + ".g.resources"))
            {
                if (stream == null)
                    return listCultures;

                using (ResourceReader reader = new ResourceReader(stream))
                {
                    string strFolder = LANGUAGE_FOLDER.ToLowerInvariant();
                    foreach (DictionaryEntry entry in reader)
                    {
                        string strKey = entry.Key as string;
                        if (strKey == null || !strKey.StartsWith(strFolder) || !strKey.EndsWith(".baml"))
                            continue;
                        try
                        {
                            listCultures.Add(new CultureInfo(Path.GetFileNameWithoutExtension(strKey)));
                        }
                        catch (CultureNotFoundException)
                        {
                        }
                    }
                }
            }
            return listCultures;
        }
    }
}
