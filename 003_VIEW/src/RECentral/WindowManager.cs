using System.Windows;

namespace RECentral
{
    /// <summary>
    /// Holds the main window CRecMain was given.
    /// </summary>
    public class WindowManager
    {
        private static WindowManager m_objInstance = new WindowManager();

        public static WindowManager Singleton
        {
            get { return m_objInstance; }
        }

        public Window MainWindow { get; set; }
    }
}
