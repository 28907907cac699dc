using System.Windows;

namespace Fenbera.Applications.DrawAnywhere.Widgets
{
    /// <summary>
    /// A widget that holds text.
    /// </summary>
    [WidgetValueProperty("TextProperty", Category = "Text")]
    public class TextBase : Widget
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBase));

        /// <summary>
        /// The text of the widget.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
