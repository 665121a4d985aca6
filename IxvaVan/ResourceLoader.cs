/*
 * Picks a XAML string dictionary from the current culture's two-letter language code, merges it
 * into the application's resources and answers lookups from it. One lazily created instance holds
 * the dictionary and language, so SetCulture must run before LoadString or GetLanguageSelected.
 */
using System;
using System.Linq;
using System.Windows;

namespace IxvaVan
{
    public sealed class ResourceLoader
    {
        private ResourceDictionary resourceDictionary;
        private static ResourceLoader instance = null;
        private string language;
        public Action ResourceLoadNotify;
        private ResourceLoader() {
        }

        public static ResourceLoader Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ResourceLoader();
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns the entry as text, or an empty string when the key is absent.
        /// </summary>
        public string LoadString(string key) {
            if (this.resourceDictionary.Contains(key)) {
                return this.resourceDictionary[key].ToString();
            }
            return string.Empty;
        }

        public void SetCulture()
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            // The file name is appended below; for de this yields .../Resources/German.xaml inside
            // this assembly.
            string pathString = "pack://application:,,,/" + assembly + ";component/Resources/";
            this.language = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            switch (this.language) {
                case "ja":
                    pathString += "Japanese.xaml";
                    break;
                case "es":
                    pathString += "Spanish.xaml";
                    break;
                case "de":
                    pathString += "German.xaml";
                    break;
                case "it":
                    pathString += "Italian.xaml";
                    break;
                case "ko":
                    pathString += "Korean.xaml";
                    break;
                case "nl":
                    pathString += "Dutch.xaml";
                    break;
                case "fr":
                    pathString += "French.xaml";
                    break;
                case "pt":
                    // Only the exact culture name pt-BR gets the Brazilian file; pt-PT or neutral
                    // pt get the Portugal file.
                    string lang = System.Globalization.CultureInfo.CurrentCulture.Name;
                    if (string.Equals("pt-BR", lang))
                    {
                        pathString += "Brazil-pt.xaml"; // Brazil
                    }
                    else {
                        pathString += "Portugal-pt.xaml"; // Portugal
                    }
                    break;
                case "tr":
                    pathString += "Turkish.xaml";
                    break;
                default:
                    pathString += "English.xaml";
                    break;
            }
            this.resourceDictionary = new ResourceDictionary();
            this.resourceDictionary.Source = new Uri(pathString);
            
            // Each call adds another merged dictionary, and WPF resolves keys from the last-added
            // one first, so the newest culture wins.
            Application.Current.Resources.MergedDictionaries.Add(this.resourceDictionary);
            ResourceLoadNotify?.Invoke();
        }

        /// <summary>
        /// Null until SetCulture runs; both Portuguese variants report pt.
        /// </summary>
        public string GetLanguageSelected() {
            return this.language;
        }
    }
}
