using System.Windows.Input;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Ink;
using System.Windows.Media;


namespace Fenbera.Applications.DrawAnywhere {
    /// <summary>
    /// Commands defined by the DrawAnywhere project.
    /// </summary>
    public static class DrawAnywhereCommands {
        /// <summary>
        /// Marks the current pen for arrow to ending.
        /// </summary>
        public static RoutedCommand ArrowToEnd = new RoutedCommand();
        /// <summary>
        /// Marks the current pen for arrow to beginning.
        /// </summary>
        public static RoutedCommand ArrowToBeginning = new RoutedCommand();
        /// <summary>
        /// Marks the current pen for drawing lines.
        /// </summary>
        public static RoutedCommand Line = new RoutedCommand();

        /// <summary>
        /// Moves to the next layer.
        /// </summary>
        public static RoutedCommand Next = new RoutedCommand();
        /// <summary>
        /// Moves to the previous layer.
        /// </summary>
        public static RoutedCommand Previous = new RoutedCommand();
        /// <summary>
        /// Creates a new layer.
        /// </summary>
        public static RoutedCommand New = new RoutedCommand();
        /// <summary>
        /// Select all the objects in the current layer. Only "standard" objects like strokes are supported.
        /// </summary>
        public static RoutedCommand SelectAll = new RoutedCommand();
        /// <summary>
        /// Move to a specific layer indicated by the command parameter.
        /// </summary>
        public static RoutedCommand GoTo = new RoutedCommand();

        /// <summary>
        /// Switches to the next pen.
        /// </summary>
        public static RoutedCommand NextPen = new RoutedCommand();
        /// <summary>
        /// Switches to the previous pen.
        /// </summary>
        public static RoutedCommand PreviousPen = new RoutedCommand();
        /// <summary>
        /// Cycles the foreground color of the current DrawAnywhereCanvas.
        /// </summary>
        public static RoutedCommand CycleForegroundColor = new RoutedCommand();
        /// <summary>
        /// Cycles the background color of the selected objects of the current DrawAnywhereCanvas.
        /// </summary>
        public static RoutedCommand CycleBackgroundColor = new RoutedCommand();
        /// <summary>
        /// Cycles the background color of the current layer.
        /// </summary>
        public static RoutedCommand CycleLayerBackgroundColor = new RoutedCommand();
        /// <summary>
        /// Clears the current layer of all elements.
        /// </summary>
        public static RoutedCommand Clear = new RoutedCommand();
        /// <summary>
        /// Deletes selected elements or clears last action depending on selection.
        /// </summary>
        public static RoutedCommand DeleteOrUndo = new RoutedCommand();
        /// <summary>
        /// Place an widget on the current layer as specified in the command parameter.
        /// </summary>
        public static RoutedCommand PlaceWidget = new RoutedCommand();

    }
    
    /// <summary>
    /// Collection of pens.
    /// </summary>
    public class DrawingAttributesCollection : ObservableCollection<DrawingAttributes> {
        /// <summary>
        /// A named non-generic subclass, so that XAML resources such as "Pens" can create it.
        /// </summary>
        public DrawingAttributesCollection() {
        }
    }
    
    /// <summary>
    /// Collection of colors.
    /// </summary>
    public class ColorCollection : ObservableCollection<Color> {
        /// <summary>
        /// A named non-generic subclass, so that XAML resources such as "ForegroundColors" can
        /// create it.
        /// </summary>
        public ColorCollection() {
        }
    }
}
