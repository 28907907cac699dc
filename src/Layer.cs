using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using Fenbera.Applications.DrawAnywhere.StrokeFits;
using Fenbera.Applications.DrawAnywhere.Widgets;

namespace Fenbera.Applications.DrawAnywhere {
    /// <summary>
    /// One layer of a DrawAnywhereCanvas: an InkCanvasExt over the layer's Background.
    /// </summary>
    public class Layer : UserControl {
        #region Pen marks
        /// <summary>
        /// Property data that marks a pen for drawing straight lines.
        /// </summary>
        public static readonly Guid LineMark = new Guid("5b0f6a4e-1c2d-4e8a-9f31-7d2c8e4b6a01");
        /// <summary>
        /// Property data that marks a pen for an arrow to the beginning of each stroke.
        /// </summary>
        public static readonly Guid ArrowBeginningMark = new Guid("5b0f6a4e-1c2d-4e8a-9f31-7d2c8e4b6a02");
        /// <summary>
        /// Property data that marks a pen for an arrow to the ending of each stroke.
        /// </summary>
        public static readonly Guid ArrowEndingMark = new Guid("5b0f6a4e-1c2d-4e8a-9f31-7d2c8e4b6a03");
        #endregion
        #region Events
        /// <summary>
        /// Occurs when the selection of the layer's InkCanvasExt changes, after each widget
        /// knows whether it is selected.
        /// </summary>
        public event EventHandler SelectionChanged;
        #endregion
        #region Constructor
        /// <summary>
        /// Creates a layer whose ink canvas draws with the given pen.
        /// </summary>
        public Layer(DrawingAttributes drawingAttributes) {
            this.InkCanvasExt = new InkCanvasExt { DefaultDrawingAttributes = drawingAttributes };
            this.InkCanvasExt.SelectionChanged += this.InkCanvasExt_SelectionChanged;
            this.InkCanvasExt.StrokeCollected += this.InkCanvasExt_StrokeCollected;
            this.Content = this.InkCanvasExt;
        }
        #endregion
        #region Properties
        /// <summary>
        /// The ink canvas of this layer.
        /// </summary>
        public InkCanvasExt InkCanvasExt {
            get;
            private set;
        }

        /// <summary>
        /// The Layers that hold this layer.
        /// </summary>
        public Layers OwnerLayers {
            get;
            set;
        }
        #endregion
        #region Selection
        /// <summary>
        /// Selects every stroke of the layer.
        /// </summary>
        public void SelectAll() {
            // Select switches to Select mode; with no stroke the selection would stay empty, and
            // no SelectionChanged would bring the layer back to Ink mode.
            if (this.InkCanvasExt.Strokes.Count > 0)
                this.InkCanvasExt.Select(this.InkCanvasExt.Strokes);
        }

        /// <summary>
        /// Gets the selected elements.
        /// </summary>
        public ReadOnlyCollection<UIElement> GetSelectedElements() {
            return this.InkCanvasExt.GetSelectedElements();
        }

        /// <summary>
        /// Gets the selected strokes.
        /// </summary>
        public StrokeCollection GetSelectedStrokes() {
            return this.InkCanvasExt.GetSelectedStrokes();
        }

        /// <summary>
        /// Tells whether any stroke or element is selected.
        /// </summary>
        public bool HasSelecteds() {
            return this.GetSelectedStrokes().Count > 0 || this.GetSelectedElements().Count > 0;
        }

        /// <summary>
        /// Gets a new collection of the selected strokes, else of the last stroke drawn, else an
        /// empty one.
        /// </summary>
        public StrokeCollection GetSelectedOrLastStrokes() {
            // InkCanvas.GetSelectedStrokes already hands out a collection of its own.
            StrokeCollection selectedStrokes = this.GetSelectedStrokes();
            if (selectedStrokes.Count > 0)
                return selectedStrokes;
            if (this.InkCanvasExt.Strokes.Count > 0)
                return new StrokeCollection { this.InkCanvasExt.Strokes.Last() };
            return new StrokeCollection();
        }

        /// <summary>
        /// Removes the selected strokes and elements, in one step that Undo takes back.
        /// </summary>
        public void DeleteSelecteds() {
            StrokeCollection strokes = this.GetSelectedStrokes();
            var elements = this.GetSelectedElements().ToList();
            // A removed widget may hold the keyboard focus, which would then leave the canvas.
            this.InkCanvasExt.Focus();
            // Leaving Select mode clears the selection and raises SelectionChanged; removing
            // selected elements alone would not.
            this.InkCanvasExt.EditingMode = InkCanvasEditingMode.Ink;
            this.InkCanvasExt.Batch(() => {
                this.InkCanvasExt.Strokes.Remove(strokes);
                foreach (UIElement element in elements)
                    this.InkCanvasExt.RemoveElement(element);
            });
        }
        #endregion
        #region Content
        /// <summary>
        /// Removes every stroke and widget, in one step that Undo takes back.
        /// </summary>
        public void Clear() {
            this.InkCanvasExt.EditingMode = InkCanvasEditingMode.Ink;
            this.InkCanvasExt.Batch(() => {
                this.InkCanvasExt.Strokes.Clear();
                foreach (UIElement element in this.InkCanvasExt.Children.Cast<UIElement>().ToList())
                    this.InkCanvasExt.RemoveElement(element);
            });
        }

        /// <summary>
        /// Tells whether the layer holds no stroke and no element.
        /// </summary>
        public bool IsEmpty() {
            return this.InkCanvasExt.Strokes.Count == 0 && this.InkCanvasExt.Children.Count == 0;
        }

        /// <summary>
        /// Places a widget on this layer, as a change that Undo takes back.
        /// </summary>
        public void AddWidget(Widget widget) {
            widget.OwnerLayer = this;
            this.InkCanvasExt.AddElement(widget);
            widget.OnPlaced(EventArgs.Empty);
        }

        /// <summary>
        /// Turns the selected or last strokes into widgets of the given type, in one step.
        /// </summary>
        /// <param name="widgetName">The class name of the widget, such as "EllipseText".</param>
        public void PlaceWidget(string widgetName) {
            this.InkCanvasExt.Batch(() => {
                foreach (Widget widget in Widget.GetWidgets(widgetName, this))
                    this.AddWidget(widget);
            });
        }
        #endregion
        #region Pen marks
        /// <summary>
        /// Toggles the line mark of the current pen.
        /// </summary>
        public void ToLine() {
            this.toggleMark(LineMark);
        }

        /// <summary>
        /// Toggles the mark of the current pen for an arrow to the beginning.
        /// </summary>
        public void ToArrowBeginning() {
            this.toggleMark(ArrowBeginningMark);
        }

        /// <summary>
        /// Toggles the mark of the current pen for an arrow to the ending.
        /// </summary>
        public void ToArrowEnding() {
            this.toggleMark(ArrowEndingMark);
        }

        /// <summary>
        /// The mark is property data of the pen, so the strokes that the pen draws carry it.
        /// </summary>
        private void toggleMark(Guid mark) {
            DrawingAttributes pen = this.InkCanvasExt.DefaultDrawingAttributes;
            if (pen.ContainsPropertyData(mark))
                pen.RemovePropertyData(mark);
            else
                pen.AddPropertyData(mark, true);
        }

        /// <summary>
        /// Adds an arrowhead at the first or the last point of a stroke: two wings back along the
        /// direction of that end, added to the stroke's own points.
        /// </summary>
        private static void addArrowhead(Stroke stroke, bool atEnding) {
            StylusPointCollection points = stroke.StylusPoints;
            int tip = atEnding ? points.Count - 1 : 0;
            int far = points.Count - 1 - tip;
            int step = atEnding ? -1 : 1;
            double length = Math.Max(12, stroke.DrawingAttributes.Width * 4);
            StylusPoint tipPoint = points[tip];
            // The direction comes from the first point one wing away, so that the jitter at the
            // end of a drawn stroke does not turn the head.
            int from = tip;
            while (from != far && (points[from].ToPoint() - tipPoint.ToPoint()).Length < length)
                from += step;
            Vector back = points[from].ToPoint() - tipPoint.ToPoint();
            if (back.Length == 0)
                return;
            back *= length / back.Length;
            Matrix rotation = Matrix.Identity;
            rotation.Rotate(25);
            Vector leftWing = rotation.Transform(back);
            rotation.Rotate(-50);
            Vector rightWing = rotation.Transform(back);
            StylusPoint left = tipPoint, right = tipPoint;
            left.X += leftWing.X;
            left.Y += leftWing.Y;
            right.X += rightWing.X;
            right.Y += rightWing.Y;
            // The pen goes out along one wing, back to the tip and out along the other.
            int at = atEnding ? points.Count : 0;
            points.Insert(at, right);
            points.Insert(at, tipPoint);
            points.Insert(at, left);
        }
        #endregion
        #region Event handlers
        /// <summary>
        /// Tells each widget whether it is selected, goes back to Ink mode once nothing is
        /// selected, and passes the change on.
        /// </summary>
        private void InkCanvasExt_SelectionChanged(object sender, EventArgs e) {
            ReadOnlyCollection<UIElement> selectedElements = this.GetSelectedElements();
            foreach (Widget widget in this.InkCanvasExt.Children.OfType<Widget>())
                widget.IsSelected = selectedElements.Contains(widget);
            if (!this.HasSelecteds())
                this.InkCanvasExt.EditingMode = InkCanvasEditingMode.Ink;
            if (this.SelectionChanged != null)
                this.SelectionChanged(this, e);
        }

        /// <summary>
        /// Straightens and tips a stroke drawn with a marked pen; a stroke with no mark that
        /// fits an ellipse becomes an EllipseText.
        /// </summary>
        private void InkCanvasExt_StrokeCollected(object sender, InkCanvasStrokeCollectedEventArgs e) {
            Stroke stroke = e.Stroke;
            bool line = stroke.DrawingAttributes.ContainsPropertyData(LineMark);
            bool arrowBeginning = stroke.DrawingAttributes.ContainsPropertyData(ArrowBeginningMark);
            bool arrowEnding = stroke.DrawingAttributes.ContainsPropertyData(ArrowEndingMark);
            if (!line && !arrowBeginning && !arrowEnding) {
                EllipseFit ellipseFit = new EllipseFit(this);
                if (ellipseFit.Fit(stroke) == 1)
                    this.InkCanvasExt.Batch(() => ellipseFit.Replace(stroke));
                return;
            }
            // Replace puts the straight line where the stroke was.
            int index = this.InkCanvasExt.Strokes.IndexOf(stroke);
            if (line && new LineFit(this).Replace(stroke))
                stroke = this.InkCanvasExt.Strokes[index];
            if (arrowBeginning)
                addArrowhead(stroke, false);
            if (arrowEnding)
                addArrowhead(stroke, true);
        }
        #endregion
    }
}
