using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Fenbera.Applications.DrawAnywhere {
    /// <summary>
    /// Interaction logic for DrawAnywhereCanvas.xaml
    /// </summary>
    public partial class DrawAnywhereCanvas : UserControl {
		#region Dependency Properties
		/// <summary>
        /// Defines the Status property, which allows the instance
        /// to get or set its internal "status" marker
        /// </summary>
        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register("Status",
                                        typeof(string),
                                        typeof(DrawAnywhereCanvas));
        /// <summary>
        /// Defines the Layers property which holds the list of
        /// Layer objects of this instance.
        /// </summary>
        public static readonly DependencyProperty LayersProperty =
            DependencyProperty.Register("Layers",
                                         typeof(Layers),
                                         typeof(DrawAnywhereCanvas));
		/// <summary>
		/// Created lazily by the first ShowStatusBarText call and reused afterwards, so each new
		/// message restarts the same timer instead of adding another one.
		/// </summary>
		private DispatcherTimer hideStatusBarTimer;
		#endregion
		#region Attributes
		/// <summary>
        /// Holds the internal canvas drawing preferences
        /// </summary>
        private DrawingAttributes currentDrawingAttributes;
        private DrawingAttributesCollection DrawingAttributesCollection;
        private ColorCollection ForegroundColorCollection;
        private ColorCollection BackgroundColorCollection;
        private ColorCollection LayerBackgroundColorCollection;
        #endregion
        #region Constructor
        /// <summary>
        /// Initialization of the UserControl.
        /// </summary>
        public DrawAnywhereCanvas() {
            // Both binding sets are created before the control loads because the Loaded handler
            // switches to InputBindingsNotSelected, and callers may fill them before that.
            this.InputBindingsNotSelected = new InputBindingCollection();
            this.InputBindingsWidgetsFocused = new InputBindingCollection();
            InitializeComponent();
            this.Loaded += this.DrawAnywhereCanvas_Loaded;
        }

        /// <summary>
        /// The Layers instance, its handlers and the pen and colour collections are set up only
        /// here. CurrentLayer and the command handlers all need them, so they can't be used before
        /// Loaded has run.
        /// </summary>
        private void DrawAnywhereCanvas_Loaded(object sender, RoutedEventArgs e) {
            // A second Loaded, such as one after re-parenting, keeps the layers, thumbnails and
            // command bindings that the first one set up.
            if (this.Layers != null) return;
            this.Layers = new Layers { OwnerDrawAnywhereCanvas = this };
            
            List<CommandBinding> commandBindings = new List<CommandBinding>{
				// this is an example how to create a new command binding inline:
				new CommandBinding(DrawAnywhereCommands.ArrowToBeginning, // command to bind 
					(x, ex) => this.CurrentLayer.ToArrowBeginning()),  // command handler

				new CommandBinding(DrawAnywhereCommands.ArrowToEnd,
					(x, ex) => this.CurrentLayer.ToArrowEnding()),

				new CommandBinding(DrawAnywhereCommands.Line,
					(x, ex) => this.CurrentLayer.ToLine()),

                new CommandBinding(DrawAnywhereCommands.PlaceWidget,
                    (x, ex) => this.CurrentLayer.PlaceWidget(ex.Parameter as string)),
                        
                new CommandBinding(DrawAnywhereCommands.Next,
					(x, ex) => this.Next()),

				new CommandBinding(DrawAnywhereCommands.Previous,
					(x, ex) => this.Previous()),

				new CommandBinding(DrawAnywhereCommands.New,
					(x, ex) => this.New()),

				new CommandBinding(DrawAnywhereCommands.DeleteOrUndo,
					(bsender, be) => this.DeleteOrUndo()),

				new CommandBinding(DrawAnywhereCommands.SelectAll,
					(x, ex) => this.SelectAll()),

				new CommandBinding(DrawAnywhereCommands.NextPen,
					(x, ex) => this.NextPen()),

				new CommandBinding(DrawAnywhereCommands.PreviousPen,
					(x, ex) => this.PreviousPen()),

                new CommandBinding(DrawAnywhereCommands.CycleForegroundColor,
					(x, ex) => this.CycleForegroundColor()),

                new CommandBinding(DrawAnywhereCommands.CycleBackgroundColor,
					(x, ex) => this.CycleBackgroundColor()),

                new CommandBinding(DrawAnywhereCommands.CycleLayerBackgroundColor,
					(x, ex) => this.CycleLayerBackgroundColor()),

                new CommandBinding(DrawAnywhereCommands.Clear,
					(x, ex) => {this.Clear(); this.ShowStatusBarText("Layer cleared... Press CTRL-Z to Undo.");}),

				new CommandBinding(DrawAnywhereCommands.GoTo,
					(x, ex) => { try{
					// A missing or non-numeric parameter leaves the current layer as it is. The
					// parameter is zero-based, while the status text counts from one, so "2"
					// shows "Layer 3.".
					int LayerNo;
					if (!int.TryParse(ex.Parameter as string, out LayerNo)) return;
						this.Layers.GoTo(LayerNo);
						this.ShowStatusBarText(String.Format("Layer {0}.", LayerNo+1));
					} catch (ArgumentOutOfRangeException) {
						// if no layer with this LayerNo is present don't change the current layer
					}
				})
            };
            CommandBindingHelper.AddCommandBindings(this.CommandBindings, commandBindings);

            // Subscribing before New() means the first layer's Add notification already creates
            // its thumbnail and puts it into layersPanel.
            this.Layers.LayersChanged += this.Layers_LayersChanged;
            this.Layers.CurrentLayerChanged += this.Layers_CurrentLayerChanged;
            this.Layers.SelectionChanged += this.Layers_SelectionChanged;

            // Each collection is looked up only if it is still null, so a second Loaded event,
            // such as one after re-parenting, does not repeat the resource lookups.
            if (this.DrawingAttributesCollection == null)
                this.DrawingAttributesCollection = (DrawingAttributesCollection)this.FindResource("Pens");
            if (this.ForegroundColorCollection == null)
                this.ForegroundColorCollection = (ColorCollection)this.FindResource("ForegroundColors");
            if (this.BackgroundColorCollection == null)
                this.BackgroundColorCollection = (ColorCollection)this.FindResource("BackgroundColors");
            if (this.LayerBackgroundColorCollection == null)
                this.LayerBackgroundColorCollection = (ColorCollection)this.FindResource("LayerBackgroundColors");

            // set the current DrawingAttributes from the first element
            this.CurrentDrawingAttributes = this.DrawingAttributesCollection.ElementAt(0);
            // At least one layer must exist before any command runs, since CurrentLayer, Next()
            // and the colour cycling methods all dereference it. CurrentDrawingAttributes must
            // already be set because New() passes it to the Layer.
            this.New();
            // No selection exists yet, so the control starts out with the bindings for the
            // unselected state.
            this.SwitchInputBindings(this.InputBindingsNotSelected);
        }
		#endregion
		#region Public methods
		#region Common interaction methods
		/// <summary>
        /// Selects all objects on the current layer.
        /// </summary>
        public void SelectAll() {
            this.CurrentLayer.SelectAll();
        }

		/// <summary>
        /// Gets or sets the value of the instance's internal status marker
        /// </summary>
        public string Status {
            get { return (string)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        /// <summary>
        /// Each call replaces the message and restarts the three-second countdown, so rapid calls
        /// keep the bar visible until three seconds after the last one.
        /// </summary>
        public void ShowStatusBarText(String Text) {
            this.Status = Text;
            VisualStateManager.GoToState(this, "ShowStatusBar", true);
            if (hideStatusBarTimer == null)
                hideStatusBarTimer = new DispatcherTimer(new TimeSpan(0,0,0,3,0),
                    DispatcherPriority.Normal,
                    (sender, args) => {
                        // Stopping the timer inside its own tick makes it fire only once per
                        // message instead of hiding the bar every three seconds.
                        VisualStateManager.GoToState(this, "HideStatusBar", true);
                        hideStatusBarTimer.Stop();
                    },
                    this.Dispatcher);
            // Calling Stop before Start resets an interval that is already running, so the full
            // three seconds count from this call.
            hideStatusBarTimer.Stop();
            hideStatusBarTimer.Start();
        }

		/// <summary>
        /// Triggered when the current layer is changed. Colors the appropriate thumbnail's border for better indication.
        /// </summary>
        void Layers_CurrentLayerChanged(object sender, RoutedPropertyChangedEventArgs<Layer> e) {
            // Every thumbnail is visited so that exactly one is in the Selected state and the
            // previously selected one goes back to UnSelected.
            foreach (Thumbnail thumbnail in this.thumbnailsPanel.Children) {
                if (thumbnail.ThumbnailedElement == e.NewValue)
                    VisualStateManager.GoToState(thumbnail, "Selected", true);
                else
                    VisualStateManager.GoToState(thumbnail, "UnSelected", true);
            }
        }

		/// <summary>
        /// Deletes selected objects or performs undo operation.
        /// </summary>
        public void DeleteOrUndo() {
            // A selection takes priority, so Undo runs only when nothing is selected.
            if (this.CurrentLayer.HasSelecteds())
                this.CurrentLayer.DeleteSelecteds();
            else {
                try {
                    // An InvalidOperationException here is treated as having nothing left to undo
                    // and is ignored.
                    this.CurrentLayer.InkCanvasExt.Undo();
                } catch (InvalidOperationException) {
                    // the stack of the InkCanvas... no further undos...
                }
            }
        }

		/// <summary>
        /// Clears the current layer.
        /// </summary>
        public void Clear() {
            this.CurrentLayer.Clear();
        }

		/// <summary>
        /// Enables or disables the InputBindings if WidgetsFocus have changed.
        /// </summary>
        void Layers_SelectionChanged(object sender, EventArgs e) {
            Layer senderLayer = (Layer)sender;
            // Only the layer that raised the event is checked, and any selected element at all
            // switches the control to the widget-focused bindings.
            if (senderLayer.InkCanvasExt.GetSelectedElements().Count == 0)
                this.SwitchInputBindings(this.InputBindingsNotSelected);
            else
                this.SwitchInputBindings(this.InputBindingsWidgetsFocused);
        }

		/// <summary>
        /// Triggered whenever the collection of layers is changed. Indication of layer addition is performed here.
        /// </summary>
        void Layers_LayersChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            if (e.Action == NotifyCollectionChangedAction.Add) {
                foreach (Layer newLayer in e.NewItems) {
                    // The header is read after the layer has been added, so it shows the new count
                    // and the first layer gets the header "1". This works only if Layers has
                    // already added the item when the event is raised.
                    Thumbnail thumbnail = new Thumbnail { ThumbnailedElement = newLayer, Header = String.Format("{0}", this.Layers.Count) };
                    // The closure captures newLayer from this iteration, so each thumbnail button
                    // always goes to its own layer.
                    thumbnail.Button.Click += (bsender, be) => this.Layers.GoTo(newLayer);
                    this.thumbnailsPanel.Children.Add(thumbnail);
                    // Layers are stacked in one Grid in the order they were added, so later layers
                    // sit above earlier ones.
                    this.layersPanel.Children.Add(newLayer);
                }
            }
        }
		/// <summary>
        /// Gets the current "actual" layer
        /// </summary>
        public Layer CurrentLayer {
            get { return this.Layers.CurrentLayer; }
        }

        /// <summary>
        /// Gets or sets the current drawing attributes
        /// </summary>
        public DrawingAttributes CurrentDrawingAttributes {
            get { return this.currentDrawingAttributes; }
            set {
                this.currentDrawingAttributes = value;
                // This null check matters during Loaded, where the property is set before New()
                // has created the first layer.
                if (this.Layers.CurrentLayer!=null)
                if (this.CurrentLayer.InkCanvasExt!=null)
                    // if the current layer exists 
                    // set the current layer's inkcanvas drawingattributes to the new value 
                    this.CurrentLayer.InkCanvasExt.DefaultDrawingAttributes = this.currentDrawingAttributes;
            }
        }
        #endregion
        #region Input handling
        /// <summary>
        /// Returns alternative InputBindings collection for the case some widget has focus.
        /// </summary>
        public InputBindingCollection InputBindingsWidgetsFocused {
            get;
            set;
        }
        /// <summary>
        /// Returns alternative InputBindings collection for the case no widget has focus.
        /// </summary>
        public InputBindingCollection InputBindingsNotSelected {
            get;
            set;
        }
		#endregion
		#region Layer management
		/// <summary>
        /// The collection of layers.
        /// </summary>
        public Layers Layers {
            get { return (Layers)GetValue(LayersProperty); }
            set { SetValue(LayersProperty, value); }
        }
        #endregion
		#region Pen and drawing attributes management

		/// <summary>
        /// Sets the input bindings of the UserControl to a given collection.
        /// </summary>
        /// <param name="ibc">The input bindings to set.</param>
        public void SwitchInputBindings(InputBindingCollection ibc) {
            // The current bindings are replaced rather than merged, so each set has to be complete
            // on its own.
            this.InputBindings.Clear();
            foreach (InputBinding inputBinding in ibc)
                this.InputBindings.Add(inputBinding);
        }
		#region Drawing attributes
		/// <summary>
        /// Switches all drawing attributes' colors to specified color.
        /// </summary>
        private void switchPenColor(Color color) {
            foreach (DrawingAttributes drAttrs in DrawingAttributesCollection) {
                // Highlighter pens keep their own colour when the colour is cycled.
                if (drAttrs.IsHighlighter) continue; // highlighter always pure yellow
                drAttrs.Color = color; // set new color
            }
        }
		#endregion
		#region Thumbnails
		/// <summary>
        /// Shows thumbnails.
        /// </summary>
        public void ShowThumbnails() {
            this.thumbnailsPanel.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Hides thumbnails.
        /// </summary>
        public void HideThumbnails() {
            this.thumbnailsPanel.Visibility = Visibility.Hidden;
        }
		#endregion
        /// <summary>
        /// Cycles the background color of the current layer.
        /// </summary>
        public void CycleLayerBackgroundColor() {
            // This cast assumes the layer background is a SolidColorBrush. New() sets one, but any
            // other brush type would throw an InvalidCastException here.
            this.CurrentLayer.Background = new SolidColorBrush(this.LayerBackgroundColorCollection.GetNextOrFirst(((SolidColorBrush)this.CurrentLayer.Background).Color));
        }
        /// <summary>
        /// Cycles the background color of the current layer's selected objects.
        /// </summary>
        public void CycleBackgroundColor() {
            // Selected elements that are not Widgets are left unchanged.
            var selectedElements = this.CurrentLayer.GetSelectedElements().OfType<Widgets.Widget>().ToList();
            if (selectedElements.Count == 0) return;
            // The next colour comes from the first selected widget, so a mixed selection ends up
            // with one shared colour.
            Color nextBackgroundColor = this.BackgroundColorCollection.GetNextOrFirst(selectedElements[0].BackgroundColor);
            foreach (Widgets.Widget widget in selectedElements)
                widget.BackgroundColor = nextBackgroundColor;
        }
        /// <summary>
        /// Cycles the foreground color of the current layer's selected objects and the current pen drawing attributes.
        /// </summary>
        public void CycleForegroundColor() {
            // The pen colour is the reference point, so strokes and widgets get the colour that
            // follows the pen's colour, not their own. For example, if the pen is at entry 2,
            // everything selected gets entry 3. A highlighter keeps its colour, so with one as the
            // current pen the first other pen is the reference.
            DrawingAttributes referencePen = this.CurrentDrawingAttributes.IsHighlighter
                ? this.DrawingAttributesCollection.FirstOrDefault(drAttrs => !drAttrs.IsHighlighter) ?? this.CurrentDrawingAttributes
                : this.CurrentDrawingAttributes;
            Color nextColor = this.ForegroundColorCollection.GetNextOrFirst(referencePen.Color);
            switchPenColor(nextColor);
            foreach (Stroke stroke in this.CurrentLayer.GetSelectedStrokes())
                stroke.DrawingAttributes.Color = nextColor;
            // Selected elements that are not Widgets are left unchanged.
            foreach (UIElement element in this.CurrentLayer.GetSelectedElements())
                if (element is Widgets.Widget)
                    ((Widgets.Widget)element).ForegroundColor = nextColor;
        }
        /// <summary>
        /// Switches to the next pen drawing attributes.
        /// </summary>
        public void NextPen() {
            try {
                // A pen that is not in the collection leaves the current pen as it is.
                this.CurrentDrawingAttributes = this.DrawingAttributesCollection.GetNext(this.CurrentDrawingAttributes);
            } catch (ArgumentOutOfRangeException) {
                // element was not present in collection
            }
        }
        /// <summary>
        /// Switches to the previous pen drawing attributes.
        /// </summary>
        public void PreviousPen() {
            try {
                this.CurrentDrawingAttributes = this.DrawingAttributesCollection.GetPrevious(this.CurrentDrawingAttributes);
            } catch (ArgumentOutOfRangeException) {
                // element was not present in collection
            }
        }
		#endregion
		#region Layer management
		/// <summary>
        /// Creates a new layer.
        /// </summary>
        public Layer New() {
            // A new layer always starts with the first layer-background colour and the current
            // pen.
            Layer newLayer = new Layer(this.CurrentDrawingAttributes) {
                Background = new SolidColorBrush(this.LayerBackgroundColorCollection.ElementAt(0))
            };
            return this.Layers.New(newLayer);
        }
        /// <summary>
        /// Goes to the next "virtual" or already existing layer.
        /// </summary>
        public void Next() {
            // A new layer is appended only when the last one has content, so repeated Next calls
            // add at most one empty layer at the end.
            if (!this.Layers.Last().IsEmpty())
                this.New();
            try {
                this.Layers.Next();
            } catch (ArgumentOutOfRangeException) {
                // element was not present in collection
            }
        }

        /// <summary>
        /// Goes to the previous "virtual" or already existing layer.
        /// </summary>
        public void Previous() {
            try {
                this.Layers.Previous();
            } catch (ArgumentOutOfRangeException) {
                // element was not present in collection
            }
        }
		#endregion
		#endregion
    }
}
