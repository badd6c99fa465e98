using System.Windows;

namespace RECentral
{
    /// <summary>The program's start.</summary>
    public partial class App : Application
    {
    }
}
