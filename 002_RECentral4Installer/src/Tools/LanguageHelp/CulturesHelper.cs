using System;
using System.Windows;

namespace Tools.LanguageHelp
{
    /// <summary>
    /// 把介面字串 (LAB_*) 的語言字典加入視窗資源, 視窗以 TryFindResource 取用
    /// </summary>
    public class CulturesHelper
    {
        private static readonly Uri LANGUAGE_URI = new Uri("/RECentral4_Installer;component/Resource/Language/StringResource.xaml", UriKind.Relative);

        public CulturesHelper(Window window)
        {
            window.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = LANGUAGE_URI });
        }
    }
}
