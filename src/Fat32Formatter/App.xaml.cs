using System.Windows;

namespace Fat32Formatter
{
    public partial class App : Application
    {
    }
}
