using System.Windows;

namespace FastBoot
{
    public partial class App : Application
    {
    }
}
