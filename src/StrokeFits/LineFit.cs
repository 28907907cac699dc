/*
 * Decides whether a stroke is a straight line by fitting a least-squares line through its stylus
 * points, trimming it to the projections of the first and last points, and testing whether a thick
 * copy of that two-point stroke covers the original. Fit and Convert both build the line through
 * ConvertToLine, which relies on linearRegression and closestPointInLine. replace then swaps the
 * original stroke for the straight one in the layer's stroke collection.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media;


namespace Fenbera.Applications.DrawAnywhere.StrokeFits {

    public class LineFit : StrokeFit {
        bool debug = false;
        public LineFit(Layer layer) : base(layer) {}

        public override object Convert(Stroke stroke) {
            return ConvertToLine(stroke);
        }

        protected override bool replace(Stroke convertedStroke, object convertedObject) {
            layer.InkCanvasExt.Strokes.Replace(convertedStroke, new StrokeCollection { convertedObject as Stroke });
            return true;
        }

        public override double Fit(Stroke stroke) {
            var newstroke = Convert(stroke) as Stroke;
            var rect = stroke.GetBounds();
            // The tolerance band is the larger side of the bounds, capped at 40: bounds of 100 by
            // 10 give 40, and 20 by 5 give 20.
            var width = Math.Min(Math.Max(rect.Width, rect.Height),40);

            // change colors for debug
            var cs = newstroke.Clone();
            cs.DrawingAttributes = new DrawingAttributes() {
                Width = width, Height = width, Color = Colors.Blue, IsHighlighter = true
            };
            if(debug) layer.InkCanvasExt.Strokes.Add(cs);

            // The stroke counts as a line only if the widened straight stroke's filled geometry
            // fully contains the stroke's own geometry.
            if(!cs.GetGeometry().FillContains(stroke.GetGeometry())) return 0;
            return 1;
        }

        public static Stroke ConvertToLine(Stroke stroke) {
            // Fit calls Convert without a catch, so a one-point stroke makes Fit throw this
            // exception as well.
            if (stroke.StylusPoints.Count < 2) throw new NotConvertibleException("There must be at least two points to make a line.");
            var pointsToFitTo = new System.Collections.Generic.List<Point>();
            foreach (StylusPoint p in stroke.StylusPoints) pointsToFitTo.Add(p.ToPoint());
            var linearResult = linearRegression(pointsToFitTo.ToArray());

            var lastPoint = pointsToFitTo.Last();
            var firstPoint = pointsToFitTo[0];
            var firstPointOnLine = closestPointInLine(firstPoint, linearResult.ToMathLine());
            var lastPointOnLine = closestPointInLine(lastPoint, linearResult.ToMathLine());
            // For a vertical stroke the regression divisor is zero, so the slope and intercept
            // come out infinite or NaN and the projection gives NaN. In that case the raw endpoint
            // is kept instead.
            if (Double.IsNaN(firstPointOnLine.X) || Double.IsNaN(firstPointOnLine.Y)) firstPointOnLine = firstPoint;
            if (Double.IsNaN(lastPointOnLine.X) || Double.IsNaN(lastPointOnLine.Y)) lastPointOnLine = lastPoint;

            return new Stroke(new StylusPointCollection(new[] { firstPointOnLine, lastPointOnLine }), stroke.DrawingAttributes);
        }

        struct MathLine {
            public double A, B;
            public double Calc(double x) { return A * x + B; }
        }

        static Point closestPointInLine(Point pointOutside, MathLine line) {
            var x1 = pointOutside.X; var y1 = pointOutside.Y;
            var m = line.A; var b = line.B;
            // This is the foot of the perpendicular from the point to the line y = m x + b. For
            // example, m = 1, b = 0 and the point (0, 2) give x = (1*2 + 0) / 2 = 1, so the result
            // is (1, 1).
            var x = (m * (y1 - b) + x1) / (1 + Math.Pow(m, 2));
            var y = line.Calc(x);
            return new Point(x, y);
        }

        struct LinearRegressionResult {
            public double Intercept;
            public double Slope;
            public double Calc(double x) { return Slope * x + Intercept; }
            public MathLine ToMathLine() { 
                return new MathLine { A = Slope, B = Intercept }; 
            }
        }

        /// <summary>
        /// Ordinary least squares of Y on X, from the sums of X, Y, X squared and X times Y.
        /// </summary>
        static LinearRegressionResult linearRegression(Point[] Data) {
            double sumX = 0.0;
            double sumY = 0.0;
            double sumSquare = 0.0;
            double sumOfProduct = 0.0;
            double ssxx = 0.0;
            foreach (var p in Data) {
                sumX += p.X;
                sumY += p.Y;
                sumSquare += (p.X * p.X);
                sumOfProduct += (p.X * p.Y);

            }
            // n*Sxx - (Sx)^2; zero when all X values match. Example: X = 0, 1, 2 gives 3*5 - 9 =
            // 6. Rounding leaves a tiny remainder for a shared fractional X, so that case is set
            // to zero outright.
            ssxx = Data.All(p => p.X == Data[0].X) ? 0.0 : (Data.Length * sumSquare) - (sumX * sumX);
            LinearRegressionResult ls = new LinearRegressionResult();
            // Both formulas share the divisor ssxx, so the intercept and slope are infinite or NaN
            // whenever ssxx is zero.
            ls.Intercept = ((sumY * sumSquare) - (sumOfProduct * sumX)) / ssxx;
            ls.Slope = ((Data.Length * sumOfProduct) - (sumY * sumX)) / ssxx;
            return ls;
        }
    }
}
