using System;
using System.Linq;
using System.Text;
using System.Windows.Ink;
using System.Runtime.Serialization;

namespace Fenbera.Applications.DrawAnywhere.StrokeFits {
    /// <summary>
    /// A base (abstract) class for classes implementing decomposition of existing strokes into
    /// widgets which are more meaningful in certain context than mere path of ink.
    /// </summary>
    public abstract class StrokeFit {
        #region Attributes
        /// <summary>
        /// Holds the <link>Layer</link> on which considered strokes appear.
        /// </summary>
        protected Layer layer;
        #endregion
        #region Constructor
        /// <summary>
        /// Takes a <see cref="DrawAnywhere.Layer">Layer</see>.
        /// </summary>
        public StrokeFit(Layer layer) {
            // Subclasses use this layer in replace to swap a stroke for a widget.
            this.layer = layer;
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Converts the specified stroke to correspondent widget.
        /// </summary>
        /// <param name="stroke">A stroke to convert.</param>
        /// <returns>An instance of widget appropriate to the input stroke.</returns>
        public abstract Object Convert(Stroke stroke);
        /// <summary>
        /// Replaces the specified stroke by appropriate widget.
        /// </summary>
        /// <param name="convertedStroke">Stroke to replace.</param>
        /// <param name="convertedObject">Instance of widget to replace the stroke by.</param>
        /// <returns>True when the replacemment was successful. False otherwise.</returns>
        protected abstract bool replace(Stroke convertedStroke, Object convertedObject);
        /// <summary>
        /// Replaces the specified stroke by a widget (if possible).
        /// </summary>
        /// <param name="stroke">The stroke to replace.</param>
        /// <returns>True when the replacemment was successful. False otherwise.</returns>
        /// <remarks>A wrapper method around <link>StrokeFit::Convert</link>, <link>StrokeFit::replace</link>.</remarks>
        public bool Replace(Stroke stroke) {
            try {
                // Convert runs first. If it throws a NotConvertibleException, replace is never
                // called and the stroke stays, so the result is false. Any other exception is
                // passed on to the caller.
                return replace(stroke, this.Convert(stroke));
            } catch (NotConvertibleException) {
                return false;
            }
        }
        /// <summary>
        /// Computes a value approximating the 'closeness' of a stroke to an appropriate widget.
        /// </summary>
        /// <param name="stroke">The specified stroke.</param>
        /// <returns>Value from range &lt; 0; 1 &gt;, where 1 is a perfect match and 0 is a completely unrelated stroke.</returns>
        public abstract double Fit(Stroke stroke);
        #endregion
    }
    /// <summary>
    /// A help exception class.
    /// Used when no conversion from stroke to widget is possible.
    /// Used by <link>StrokeFit::Replace</link> to emphasize boolean return value.
    /// </summary>
    [Serializable()]
    public class NotConvertibleException : System.ArgumentException {
        /// <summary>
        /// Derives from ArgumentException, so a catch for ArgumentException also catches this one.
        /// </summary>
        public NotConvertibleException() { }
        public NotConvertibleException(string message) : base(message) { }
        public NotConvertibleException(string message, Exception inner) : base(message, inner) { }
        protected NotConvertibleException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context) { }
    }
}
