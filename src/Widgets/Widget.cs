/*
 * Base WPF control for drawn shapes: it turns ink strokes into positioned, sized and coloured
 * widgets, raises selection, placement and load events, and saves and restores itself as XML. What
 * gets persisted is every public property marked WidgetValue plus every dependency property named
 * by a class-level WidgetValueProperty attribute. Each is written and read through an
 * XmlSerializer held in a static cache keyed by type name and element name. CacheXmlSerializers
 * can fill that cache on a worker thread, and ReadXml and WriteXml join that thread before
 * touching the cache. Clone is a full XML round trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Ink;
using System.Reflection;
using System.Threading;

namespace Fenbera.Applications.DrawAnywhere.Widgets
{
    /// <summary>
    /// Each attribute names a static DependencyProperty field, suffix included;
    /// loopWidgetValuePropertyAttributes strips the suffix to get the XML element name, so
    /// "BackgroundColorProperty" is stored as element "BackgroundColor".
    /// </summary>
    [WidgetValueProperty("BackgroundColorProperty", Category="Appearance")]
    [WidgetValueProperty("ForegroundColorProperty", Category="Appearance")]
    [WidgetValueProperty("DrawingThicknessProperty", Category="Appearance")]
    public class Widget : UserControl, IXmlSerializable, ICloneable
    {
        #region DependencyProperties
        /// <summary>
        /// No metadata is given, so both colours default to default(Color); WriteXml emits them
        /// only when a local value has been set.
        /// </summary>
        public static readonly DependencyProperty ForegroundColorProperty = DependencyProperty.Register("ForegroundColor", typeof(Color), typeof(Widget));
        public static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.Register("BackgroundColor", typeof(Color), typeof(Widget));
        /// <summary>
        /// Default is 3 on every side; CreateFromStroke overwrites it with the stroke width.
        /// </summary>
        public static readonly DependencyProperty DrawingThicknessProperty = DependencyProperty.Register("DrawingThickness", typeof(Thickness), typeof(Widget), new FrameworkPropertyMetadata(new Thickness(3)));

        /// <summary>
        /// Every change of IsSelected goes through the static OnIsSelectedChanged callback, which
        /// forwards to the instance's virtual handler.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected",
            typeof(bool), typeof(Widget), new FrameworkPropertyMetadata(OnIsSelectedChanged)); 
        
        #endregion

        /// <summary>
        /// A plain field, not a property, so the WidgetValue loop never sees it and it is not
        /// written to XML or carried by Clone.
        /// </summary>
        public Layer OwnerLayer;

        #region Properties

        /// <summary>
        /// Position lives in the InkCanvas Left/Top attached properties on the widget itself, so it
        /// only affects layout inside an InkCanvas.
        /// </summary>
        [WidgetValue(Category="Layout")]
        public Point WidgetPosition
        {
            get
            {
                return new Point(InkCanvas.GetLeft(this), InkCanvas.GetTop(this));
            }
            set
            {
                InkCanvas.SetTop   (this, value.Y);
                InkCanvas.SetLeft(this, value.X);
            }
        }
        /// <summary>
        /// This attribute applies to WidgetSize below, the blank line notwithstanding.
        /// </summary>
        [WidgetValue(Category="Layout")]

        public Size WidgetSize
        {
            get
            {
                return new Size(this.Width, this.Height);
            }
            set
            {
                this.Width = value.Width;
                this.Height = value.Height;
            }
        }
        public Color ForegroundColor
        {
            get { return (Color)GetValue(ForegroundColorProperty); }
            set { SetValue(ForegroundColorProperty, value); }
        }
        public Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        public Thickness DrawingThickness
        {
            get { return (Thickness)GetValue(DrawingThicknessProperty); }
            set { SetValue(DrawingThicknessProperty, value); }
        }  
        #endregion

        /// <summary>
        /// IsSelected is neither a WidgetValue property nor listed in the class attributes, so it
        /// is not saved or cloned.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
   
        private static void OnIsSelectedChanged(
            DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            Widget widget = (Widget)obj;

            widget.OnIsSelectedChanged(
                new IsSelectedChangedArgs((bool)args.NewValue, (bool)args.OldValue));
        }

        public static readonly RoutedEvent IsSelectedChangedEvent = EventManager.RegisterRoutedEvent(
            "IsSelectedChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<bool>), typeof(Widget));
        /// <summary>
        /// Overrides must call the base method, or IsSelectedChanged subscribers stop being
        /// notified.
        /// </summary>
        protected virtual void OnIsSelectedChanged(IsSelectedChangedArgs args)
        {
            if (IsSelectedChanged != null)
                IsSelectedChanged(this, args);
        }

        public event IsSelectedChangedHandler IsSelectedChanged;

        // Factory method
        public static WidgetList CreateFromLayer<T>(Layer layer) where T : Widget, new()
        {
            // Each selected (or last) stroke of the layer is turned into a T and then removed from
            // the canvas, so the ink is replaced by widgets rather than duplicated.
            var widgets = new WidgetList();
            foreach (Stroke s in layer.GetSelectedOrLastStrokes())
            {
                widgets.Add(CreateFromStroke<T>(s));
                layer.InkCanvasExt.Strokes.Remove(s);
            }

            return widgets;
        }

        /// <summary>
        /// The widget takes the stroke's bounding box: a stroke spanning (10,20) to (110,70) gives
        /// position (10,20) and size 100x50. The stroke width becomes a uniform thickness, and the
        /// stroke colour becomes the foreground colour.
        /// </summary>
        public static T CreateFromStroke<T>(Stroke stroke) where T : Widget, new()
        {
            var item    = new T();

            Rect bounds = stroke.GetBounds();
            item.WidgetPosition = bounds.TopLeft;
            item.WidgetSize = bounds.Size;
            item.DrawingThickness = new Thickness(stroke.DrawingAttributes.Width);
            item.ForegroundColor = stroke.DrawingAttributes.Color;

            return item;
        }

        // Events for Placed and Load
        private EventHandler callbackPlaced;
        public event EventHandler Placed
        {
            add { callbackPlaced += value; }
            remove { callbackPlaced -= value; }
        }
        /// <summary>
        /// Public, unlike OnLoadedFromFile, so the code that places a widget can raise Placed from
        /// outside.
        /// </summary>
        public virtual void OnPlaced(EventArgs args)
        {
            if (callbackPlaced != null)
                this.callbackPlaced(this, args);
        }

        //*** Load
        private EventHandler callbackLoadedFromFile;
        public event EventHandler LoadedFromFile
        {
            add { this.callbackLoadedFromFile += value; }
            remove { this.callbackLoadedFromFile -= value; }
        }
        /// <summary>
        /// Called from the Loaded handler that ReadXml attaches. That handler is never detached, so
        /// this runs on every Loaded event of a deserialized widget.
        /// </summary>
        protected virtual void OnLoadedFromFile(EventArgs args)
        {
            if (this.callbackLoadedFromFile != null)
                this.callbackLoadedFromFile(this, args);
        }


        // method for loading widgets from layer
        public static WidgetList GetWidgets(string widgetName, Layer layer)
        {
            // The name is resolved inside this namespace only, e.g. "SimpleText" becomes
            // "Fenbera.Applications.DrawAnywhere.Widgets.SimpleText". A name without an assembly
            // lets Type.GetType search only the calling assembly and mscorlib.
            var fullname = string.Format("Fenbera.Applications.DrawAnywhere.Widgets.{0}", widgetName);
            Type widgetType = Type.GetType(fullname);
            if (widgetType == null)
                throw new NotSupportedException(string.Format("Given widget `{0}` is not supported, it does not exist.", widgetName));
            if (!widgetType.IsSubclassOf(typeof(Widget)))
                throw new NotSupportedException(string.Format("Given widget `{0}` is not supported, it does not inherit from Widget.", widgetName));

            // Without FlattenHierarchy this finds only a CreateFromLayer declared on the subclass
            // itself. If there is none, Widget's generic version is closed over the type;
            // MakeGenericMethod throws if the type lacks a public parameterless constructor.
            var CreateFromLayerMethod = widgetType.GetMethod("CreateFromLayer", BindingFlags.Public | BindingFlags.Static);
            if (CreateFromLayerMethod == null)
            {
                var method = typeof(Widget).GetMethod("CreateFromLayer", BindingFlags.Public | BindingFlags.Static);
                var generic = method.MakeGenericMethod(widgetType);
                return (WidgetList)generic.Invoke(null, new object[] { layer });
            }
            else
            {
                return (WidgetList)CreateFromLayerMethod.Invoke(null, new object[] { layer });
            }
        }

        #region Serialization
        /// <summary>
        /// Outer key is the type's short Name and inner key the element name. Types sharing a short
        /// name across namespaces would therefore share entries.
        /// </summary>
        private static Dictionary<string, Dictionary<string, XmlSerializer>> xmlSerializers = new Dictionary<string, Dictionary<string, XmlSerializer>>();
        /// <summary>
        /// Returning null is what IXmlSerializable expects of implementers.
        /// </summary>
        public virtual XmlSchema GetSchema()
        {
            return null;
        }
        /// <summary>
        /// Each serializer uses the property name as its root element, so Serialize writes the
        /// value as &lt;PropertyName&gt; and Deserialize expects that element. Once cached, the
        /// entry is returned for that name whatever PropertyType is passed later.
        /// </summary>
        protected static XmlSerializer getXmlSerializer(string WidgetName,  string PropertyName, Type PropertyType)
        {
            if (xmlSerializers.Keys.Contains(WidgetName))
            {
                if (xmlSerializers[WidgetName].Keys.Contains(PropertyName))
                    return xmlSerializers[WidgetName][PropertyName];
            }
            else
                xmlSerializers[WidgetName] = new Dictionary<string, XmlSerializer>();
            xmlSerializers[WidgetName][PropertyName] = new XmlSerializer(PropertyType, new XmlRootAttribute(PropertyName));
            return xmlSerializers[WidgetName][PropertyName];

        }
        /// <summary>
        /// Plain lookup with no creation; it throws KeyNotFoundException for an unknown type or
        /// element name, so callers populate the cache first.
        /// </summary>
        protected static XmlSerializer getXmlSerializer(string WidgetName, string PropertyName)
        {
            return xmlSerializers[WidgetName][PropertyName];
        }

        /// <summary>
        /// Only the first call starts the thread; later calls return even after it has finished.
        /// The thread is not a background thread, so it keeps the process alive until it completes.
        /// </summary>
        public static void CacheXmlSerializers()
        {
            if (cachingXmlSerializersThread != null)
                return;
            

            cachingXmlSerializersThread = new Thread(() =>
            {
                populateXmlSerializers(typeof(Widget));
                populateXmlSerializers(typeof(Matrix));
                populateXmlSerializers(typeof(TextBase));
                populateXmlSerializers(typeof(SimpleText));
                populateXmlSerializers(typeof(EllipseText));
                populateXmlSerializers(typeof(RectangleText));
                populateXmlSerializers(typeof(EmptyText));

            });
            cachingXmlSerializersThread.Start();
        }
        private delegate void Empty();
        /// <summary>
        /// A type counts as done as soon as any serializer exists for it.
        /// </summary>
        protected static void populateXmlSerializers(Type WidgetType)
        {
            var WidgetName = WidgetType.Name;
            if (xmlSerializers.Keys.Contains(WidgetName))
                return;
            loopWidgetValueAttributes(WidgetType, null);
            loopWidgetValuePropertyAttributes(WidgetType, null);

        }
        // xml
        public virtual void ReadXml(XmlReader reader)
        {
            // Joining first keeps ReadXml from reading the dictionary while the worker thread is
            // still writing it.
            if (cachingXmlSerializersThread != null && cachingXmlSerializersThread.IsAlive)
                cachingXmlSerializersThread.Join();

            var WidgetType = this.GetType();
            var WidgetName = WidgetType.Name;

            populateXmlSerializers(WidgetType);

            // The outer element must carry the runtime type's short name; every child element is
            // one property value.
            reader.ReadStartElement(WidgetName);
            while (true)
            {
                // Each Deserialize call consumes one whole property element and leaves the reader
                // on the next node, so the loop stops at the widget's end tag. Any non-element
                // node, such as unignored whitespace, throws.
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == WidgetName)
                    break;
                if (!(reader.NodeType == XmlNodeType.Element))
                    throw new FormatException("Widget reader expects properties as elements...");

                // An element name with no cached serializer throws here, before any property is
                // set.
                var xmlSerializer = Widget.getXmlSerializer(WidgetName, reader.Name);

                // Dependency-property elements use the short name, which matches the CLR wrapper;
                // "BackgroundColor" sets the BackgroundColor property.
                PropertyInfo prop = this.GetType().GetProperty(reader.Name);
                prop.SetValue(this, xmlSerializer.Deserialize(reader), null);
            }
            reader.ReadEndElement();

            // LoadedFromFile cannot be raised yet because the widget is not in a visual tree, so
            // it is deferred to the Loaded event.
            Loaded += Widget_Loaded;
        }
        private void Widget_Loaded(object sender, RoutedEventArgs e)
        {
            OnLoadedFromFile(new EventArgs());
        }

        private delegate void callbackOnWidgetValueAttribute(PropertyInfo property, XmlSerializer xmlSerializer);
        private delegate void callbackOnWidgetValuePropertyAttribute(DependencyProperty dependencyProperty, XmlSerializer xmlSerializer);

        /// <summary>
        /// Ensures a serializer exists for every public property carrying WidgetValue. It then
        /// hands each property to the callback; a null callback only warms the cache.
        /// </summary>
        private static void loopWidgetValueAttributes(Type WidgetType, callbackOnWidgetValueAttribute callbackLoopNormalProperty)
        {
            var WidgetName = WidgetType.Name;
            var PropertyInfos = WidgetType.GetProperties();

            foreach (PropertyInfo prop in PropertyInfos)
            {
                var customAttr = Attribute.GetCustomAttribute(prop, typeof(WidgetValueAttribute));
                if (customAttr != null)
                {
                    XmlSerializer xmlSerializer = getXmlSerializer(WidgetName, prop.Name, prop.PropertyType);
                    if (callbackLoopNormalProperty != null)
                        callbackLoopNormalProperty(prop, xmlSerializer);
                }
            }

        }
        private static void loopWidgetValuePropertyAttributes(Type WidgetType, callbackOnWidgetValuePropertyAttribute callbackLoopDependencyProperty)
        {
            var WidgetName = WidgetType.Name;
            var PropertyAttrs = Attribute.GetCustomAttributes(WidgetType, typeof(WidgetValuePropertyAttribute));

            foreach (WidgetValuePropertyAttribute propAttr in PropertyAttrs)
            {
                var propertyName = propAttr.DependencyPropertyName;

                // The suffix is required because it is cut off to form the element and CLR
                // property name.
                if (!propertyName.EndsWith("Property"))
                    throw new FormatException(String.Format("Dependency property `{0}` should end with name `Property`", propertyName));

                // For example, "DrawingThicknessProperty" minus its eight-character suffix gives
                // "DrawingThickness".
                var shortPropName = propertyName.Remove(propertyName.Length - "Property".Length);

                // FlattenHierarchy lets a subclass find static fields declared on Widget, such as
                // ForegroundColorProperty.
                var fieldInfo = WidgetType.GetField(propertyName, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                var dependencyProperty = (DependencyProperty)fieldInfo.GetValue(null);

                var xmlSerializer = getXmlSerializer(WidgetName, shortPropName, dependencyProperty.PropertyType);

                if (callbackLoopDependencyProperty != null)
                    callbackLoopDependencyProperty(dependencyProperty, xmlSerializer);
            }
        }

        // threading for performance - skips having to compile dynamic xml serializers
        static Thread cachingXmlSerializersThread;
        static ThreadStart StartCachingXmlSerializersMethod;

        public virtual void WriteXml(XmlWriter writer)
        {
            // The wrapper element is written by the caller's serializer, so only child elements
            // are written here; ReadXml consumes the wrapper itself.
            if (cachingXmlSerializersThread != null && cachingXmlSerializersThread.IsAlive)
                cachingXmlSerializersThread.Join();

            var WidgetType = this.GetType();
            var WidgetName = WidgetType.Name;

            // Only locally set values are written; defaults and values from styles or bindings are
            // skipped and come back as defaults on read.
            loopWidgetValuePropertyAttributes(WidgetType, delegate(DependencyProperty dp, XmlSerializer xmls)
            {
                var value = this.ReadLocalValue(dp);
                if (value != DependencyProperty.UnsetValue)
                    xmls.Serialize(writer, value);
            });

            // Every WidgetValue property is written, whatever its value, after all the dependency
            // properties.
            loopWidgetValueAttributes(WidgetType, delegate(PropertyInfo property, XmlSerializer xmls)
            {
                xmls.Serialize(writer, property.GetValue(this, null));
            });
            
        }
        #endregion
        #region ICloneable
        /// <summary>
        /// XmlSerializer calls this type's WriteXml and ReadXml, so the copy holds only the
        /// serialized values. It has no OwnerLayer, no selection state and no event subscribers,
        /// and it raises LoadedFromFile when it is loaded.
        /// </summary>
        public object Clone()
        {
            var xmls = new XmlSerializer(this.GetType());
            using(var ms = new MemoryStream()) {
                xmls.Serialize(ms, this);
                ms.Flush();
                ms.Position = 0;
                return xmls.Deserialize(ms);
            }
        }
        #endregion
    }
}
