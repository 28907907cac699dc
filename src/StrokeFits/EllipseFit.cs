using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using Fenbera.Applications.DrawAnywhere.Widgets;

namespace Fenbera.Applications.DrawAnywhere.StrokeFits {
    /// <summary>
    /// Scores a stroke against an ellipse and replaces it with an EllipseText widget built from the
    /// stroke.
    /// </summary>
    public class EllipseFit : StrokeFit {
        bool debug = false;
        public EllipseFit(Layer layer) : base(layer) {}

        public override object Convert(Stroke stroke) {
            return Widget.CreateFromStroke<EllipseText>(stroke);
        }

        /// <summary>
        /// The widget is added before the stroke is removed so the drawing is never left without
        /// either.
        /// </summary>
        protected override bool replace(Stroke convertedStroke, object convertedObject) {
            layer.AddWidget(convertedObject as EllipseText);
            layer.InkCanvasExt.Strokes.Remove(convertedStroke);
            return true;
        }

        /// <summary>
        /// Calculate how well the Stroke stroke fits to an ellipse.
        /// </summary>
        /// <param name="stroke">The stroke to check</param>
        /// <returns>1 if the stroke fits, otherwise 0</returns>
        public override double Fit(Stroke stroke) {
            // the difference between inner and outer ellipse depends on the size of the bounds of the stroke
            // dependence: the weird circle has to be within the bigger ellipse
            // and the smaller ellipse has to be within the weird circle
            var rect = stroke.GetBounds();
            // Band width between the two test ellipses is a quarter of the larger bound side, kept
            // within 8 to 60. Example: a 100 by 60 stroke gives 25; a 20 by 20 stroke gives 8.
            var diff = Math.Min(Math.Max(8.0, Math.Max(rect.Width, rect.Height) / 4.0),60);

            Rect outsideellipse = new Rect(rect.TopLeft, rect.Size);
            outsideellipse.Inflate(diff / 2, diff / 2);
            // Inflate grows each side, so the outer rect gains diff plus twice the pen size in
            // each dimension, letting the stroke's thickness stay inside.
            outsideellipse.Inflate(stroke.DrawingAttributes.Width, stroke.DrawingAttributes.Height); // take into account width of stroke
            // A stroke too thin or small to leave room for the inner ellipse is no ellipse: the
            // shrunk rect would be empty, and Inflate or EllipseGeometry throw on an empty rect.
            if (rect.Width <= diff + 2 * stroke.DrawingAttributes.Width || rect.Height <= diff + 2 * stroke.DrawingAttributes.Height)
                return 0;
            Rect insideellipse = new Rect(rect.TopLeft, rect.Size);
            insideellipse.Inflate(-diff / 2, -diff / 2);
            insideellipse.Inflate(-stroke.DrawingAttributes.Width, -stroke.DrawingAttributes.Height); // take into account width of stroke
            EllipseGeometry outerEllipse = new EllipseGeometry(outsideellipse);
            EllipseGeometry innerEllipse = new EllipseGeometry(insideellipse);
            if (debug) {
                DebugEllipseFromRect(outsideellipse, Brushes.Yellow);
                DebugEllipseFromRect(insideellipse, Brushes.Violet);
            }

            // make a number of lines that scan the ellipses
            var hitspots = createHitSpotsForEllipse(outerEllipse, innerEllipse, 25, layer);
            // Fits only when the stroke stays inside the outer ellipse, never touches the inner
            // one, and crosses more than 75 percent of the 25 radial lines, so an arc that leaves
            // a gap fails.
            if (outerEllipse.FillContains(stroke.GetGeometry())
                && innerEllipse.FillContainsWithDetail(stroke.GetGeometry()) == IntersectionDetail.Empty
                && hitspots.PercentOf(g => g.FillContainsWithDetail(stroke.GetGeometry()) == IntersectionDetail.Intersects) > 0.75)
                    return 1;
                else return 0;
        }

        /// <summary>
        /// Calculate the outline between the to ellipses
        /// The number of points used is the number specified by count
        /// </summary>
        /// <param name="outerEllipse">The outher ellipse</param>
        /// <param name="innerEllipse">The inner ellipse</param>
        /// <param name="count">Number of outline points</param>
        /// <param name="layer">The Layer view</param>
        /// <returns>An array of geometries</returns>
        Geometry[] createHitSpotsForEllipse(EllipseGeometry outerEllipse, EllipseGeometry innerEllipse, uint count, Layer layer) {
            // Each spot is a radial segment from the inner to the outer ellipse at angles 2π/count
            // apart; with count 25 that is about 14.4 degrees.
            var spots = new LineGeometry[count];
            for (int j = 1; j <= count; j++) {
                double angle = 2 * Math.PI / count * j;
                Point outerEdgePoint = getEdgePointInEllipse(outerEllipse, angle);
                Point innerEdgePoint = getEdgePointInEllipse(innerEllipse, angle);
                spots[j - 1] = new LineGeometry(innerEdgePoint, outerEdgePoint);
                if (debug) {
                    var col = layer.InkCanvasExt.Children;
                    var polyline = new System.Windows.Shapes.Polyline {
                        Stroke = Brushes.Blue,
                        StrokeThickness = 3
                    };
                    polyline.Points.Add(innerEdgePoint);
                    polyline.Points.Add(outerEdgePoint);
                    col.Add(polyline);
                }
            }
            return spots;
        }

        /// <summary>
        /// Parametric point on the ellipse; the angle is the parameter, not the true polar angle,
        /// unless the radii are equal.
        /// </summary>
        static Point getEdgePointInEllipse(EllipseGeometry ellipse, double radianAngle) {
            double newx = ellipse.RadiusX * Math.Cos(radianAngle) + ellipse.Center.X;
            double newy = ellipse.RadiusY * Math.Sin(radianAngle) + ellipse.Center.Y;
            return new Point(newx, newy);
        }

        /// <summary>
        /// Create an ellipse based of a rectangle.
        /// </summary>
        /// <param name="inner">The rect</param>
        /// <param name="brush">The brush</param>
        void DebugEllipseFromRect(Rect inner, Brush brush) {
            var col = layer.InkCanvasExt.Children;
            var ellipse = new System.Windows.Shapes.Ellipse() {
                Fill = brush,
                Width = inner.Width,
                Height = inner.Height,
                Margin = new Thickness(inner.Left, inner.Top, 0, 0)
            };
            col.Add(ellipse);
        }
    }
}
