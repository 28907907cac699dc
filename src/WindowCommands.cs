/*
 * Static routed commands with no handlers of their own; a CommandBinding must supply what each
 * does.
 */
using System.Windows.Input;

namespace Fenbera.Applications.DrawAnywhere
{
    public static class WindowCommands
    {
        public static RoutedCommand ToggleFullScreen = new RoutedCommand();
        public static RoutedCommand Show = new RoutedCommand();
        public static RoutedCommand Hide = new RoutedCommand();
    }
}
