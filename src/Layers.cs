using System;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Collections.Specialized;

namespace Fenbera.Applications.DrawAnywhere
{
    /// <summary>
    /// Holds the stack of layers for one canvas. Only the current layer is shown: the previous
    /// current layer is collapsed, and a layer that was never current stays hidden.
    /// </summary>
    public class Layers : DependencyObject
    {
        /// <summary>
        /// Identifies the CurrentLayer dependency property
        /// </summary>
        public static readonly DependencyProperty CurrentLayerProperty = DependencyProperty.Register("CurrentLayer", typeof(Layer), typeof(Layers), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnCurrentLayerChanged)));  

        /// <summary>
        /// Gets/sets the CurrentLayer property.
        /// </summary>
        public Layer CurrentLayer
        {
            get
            {
                return (Layer)GetValue(CurrentLayerProperty);
            }
            set
            {
                SetValue(CurrentLayerProperty, value);
            }
        }

        /// <summary>
        /// Handles changes to the CurrentLayer property.
        /// </summary>
        private static void OnCurrentLayerChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            Layers layers = (Layers)obj;
            RoutedPropertyChangedEventArgs<Layer> currentLayerArgs = new RoutedPropertyChangedEventArgs<Layer>((Layer)args.OldValue, (Layer)args.NewValue, CurrentLayerChangedEvent);
            layers.OnCurrentLayerChanged(currentLayerArgs);
        }   
 
        /// <summary> 
        /// Provides derived classes an opportunity to handle changes to the CurrentLayer property. 
        /// </summary> 
        protected virtual void OnCurrentLayerChanged(RoutedPropertyChangedEventArgs<Layer> args)
        {
            // A layer that stops being current is Collapsed, so it takes no layout space. A layer
            // that was never current is only Hidden.
            if (args.OldValue != null)
                args.OldValue.Visibility = Visibility.Collapsed;

            if (args.NewValue != null)
                args.NewValue.Visibility = Visibility.Visible;

            // This uses the plain CLR event; the routed event identifier only tags the arguments.
            if (CurrentLayerChanged != null)
                CurrentLayerChanged(this, args);
        }

        /// <summary> 
        /// CurrentLayer events. 
        /// </summary> 
        public static readonly RoutedEvent CurrentLayerChangedEvent = EventManager.RegisterRoutedEvent("CurrentLayerChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Layer>), typeof(Layers));

        /// <summary> 
        /// Occurs when the value of the CurrentLayer property changes. 
        /// </summary> 
        public event RoutedPropertyChangedEventHandler<Layer> CurrentLayerChanged;

        LayerCollection LayerCollection = new LayerCollection();
        
        public int Count
        {
            get 
            { 
                return LayerCollection.Count(); 
            }
        }

        DrawAnywhereCanvas ownerDrawAnywhereCanvas;
        /// <summary>
        /// Owner of this layer.
        /// </summary>
        public DrawAnywhereCanvas OwnerDrawAnywhereCanvas 
        {
            get 
            {
                return ownerDrawAnywhereCanvas; 
            }
            set
            {
                // The owner can be set once, and only to a non-null value. A second assignment or
                // a null throws.
                if (ownerDrawAnywhereCanvas == null && value != null)
                    ownerDrawAnywhereCanvas = value;
                else
                    throw new NotSupportedException("You cannot reset the owner of layer.");
            }
        }

        public Layers()
        {
            LayerCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(LayerCollection_CollectionChanged);
        }

        void LayerCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnLayersChanged(e);
        }

        /// <summary>
        /// Occurs when the layer collection is changed.
        /// </summary>
        public event NotifyCollectionChangedEventHandler LayersChanged;

        protected virtual void OnLayersChanged(NotifyCollectionChangedEventArgs e)
        {
            if (LayersChanged != null)
            {
                LayersChanged(this, e);
            }
        }

        /// <summary>
        /// Adds a new layer on top of the Layer collection and goes to it if current layer is not set.
        /// </summary>
        public Layer New(Layer newLayer)
        {
            // The handler is attached before the layer joins the collection, so its selection
            // changes are forwarded from the start.
            newLayer.SelectionChanged += new EventHandler(Layer_SelectionChanged);
            // The layer stays Hidden until it becomes current. The CurrentLayer callback then
            // makes it Visible.
            newLayer.Visibility = Visibility.Hidden; 

            // LayersChanged handlers run here, before OwnerLayers is assigned on the new layer.
            LayerCollection.Add(newLayer);
            newLayer.OwnerLayers = this;

            // The first layer added becomes current and therefore visible.
            if (CurrentLayer == null)
                CurrentLayer = newLayer;
            
            newLayer.InkCanvasExt.EraserShape = new RectangleStylusShape(15, 15);
            // A new layer inks with the current layer's attributes. For the first layer,
            // CurrentLayer is the new layer itself.
            newLayer.InkCanvasExt.DefaultDrawingAttributes = CurrentLayer.InkCanvasExt.DefaultDrawingAttributes;

            return newLayer;
        }

        void Layer_SelectionChanged(object sender, EventArgs e)
        {
            OnSelectionChanged((Layer) sender, e);
        }

        protected virtual void OnSelectionChanged(Layer layer, EventArgs e)
        {
            // The layer, not this collection, is passed as the sender.
            if (SelectionChanged != null)
            {
                SelectionChanged(layer, e);
            }
        }

        /// <summary>
        /// Occurs when the selection in any of the Layer collection items changes.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Goes to given Layer index position and makes it current Layer.
        /// </summary>
        public Layer GoTo(int layerIndex)
        {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException from ElementAt.
            return GoTo(LayerCollection.ElementAt(layerIndex));
        }

        /// <summary>
        /// Goes to given Layer and makes it current Layer.
        /// </summary>
        public Layer GoTo(Layer layer)
        {
            if (LayerCollection.IndexOf(layer) == -1)
                throw new ArgumentOutOfRangeException("Given layer is not part of collection of layers.");

            try
            {
                // The layer being left goes back to Ink mode, so it does not reopen in select or
                // erase mode.
                if (CurrentLayer.InkCanvasExt != null)
                    CurrentLayer.InkCanvasExt.EditingMode = InkCanvasEditingMode.Ink;

                CurrentLayer = layer;
            }
            catch { }
 
            return CurrentLayer;
        }

        /// <summary>
        /// Goes to the layer added after the current Layer and makes it current.
        /// Goes to the first Layer if current Layer not found.
        /// </summary>
        public Layer Next()
        {
            return GoTo(LayerCollection.GetNextOrFirst(CurrentLayer));
        }

        /// <summary>
        /// Goes to the layer added before the current Layer and makes it current.
        /// Goes to the first Layer if current Layer not found.
        /// </summary>
        public Layer Previous()
        {
            return GoTo(LayerCollection.GetPreviousOrFirst(CurrentLayer));
        }

        /// <summary>
        /// Returns the last Layer
        /// </summary>
        public Layer Last()
        {
            return LayerCollection.Last();
        }
    }
}
