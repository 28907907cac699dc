/*
 * Application entry that, on startup, runs the base startup work and then
 * Widget.CacheXmlSerializers once.
 */
using System.Windows;
using Fenbera.Applications.DrawAnywhere.Widgets;

namespace Fenbera.Applications.DrawAnywhere
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Widget.CacheXmlSerializers();
        }
    }
}
