using System.Windows.Controls;

namespace Fenbera.Applications.DrawAnywhere.Widgets
{
    /// <summary>
    /// A text widget whose view holds its text in a TextBox named textBox.
    /// </summary>
    public class SimpleText : TextBase
    {
        protected override void OnIsSelectedChanged(IsSelectedChangedArgs args)
        {
            // The base handler runs first, so selection state is updated before focus moves.
            base.OnIsSelectedChanged(args);

            // Focus moves to the text box only when this widget is the sole selected element. This
            // keeps a multi-selection from giving focus to one item.
            if (args.IsSelected && this.OwnerLayer.GetSelectedElements().IsOnlyItem(this))
                ((TextBox)this.FindName("textBox")).Focus();
        }
    }
}
