using System.Windows;

namespace ClockSource
{
    public partial class App : Application
    {
    }
}
