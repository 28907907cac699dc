/*
 * A widget listed as "Ellipse" that takes its text behaviour from SimpleText; its constructor only
 * loads the markup paired with this partial class.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Shapes;
using System.Windows.Markup;
using System.Xml.Serialization;

namespace Fenbera.Applications.DrawAnywhere.Widgets
{
    /// <summary>
    /// Interaction logic for EllipseText.xaml
    /// </summary>
    [Widget("Ellipse", Description = "Ellipse that can contain text.")]
    public partial class EllipseText : SimpleText
    {
        public EllipseText()
        {
            // Builds the elements declared in the XAML; without this call the control has no
            // visual content.
            InitializeComponent();
        }
    }
}
