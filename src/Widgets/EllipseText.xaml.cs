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
            InitializeComponent();
        }

        protected override void OnIsSelectedChanged(IsSelectedChangedArgs args)
        {
            // The base handler runs first, so selection state is updated before focus moves.
            base.OnIsSelectedChanged(args);

            // Focus moves to the text box only when this widget is the sole selected element. This
            // keeps a multi-selection from giving focus to one item.
            if (args.IsSelected && this.OwnerLayer.GetSelectedElements().IsOnlyItem(this))
                textBox.Focus();
        }
    }
}
