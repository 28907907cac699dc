using System.Collections.ObjectModel;

namespace Fenbera.Applications.DrawAnywhere {
    /// <summary>
    /// The layers of one canvas, in the order they were added.
    /// </summary>
    public class LayerCollection : ObservableCollection<Layer> {
    }
}
