using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace Agilent.SA.Measurements.DigitalVideo
{
    /// <summary>
    /// List of XYPairs.  It is sorted by X so it can be used to find the value of Y at any X efficiently.
    /// </summary>
    public class XYList : IEnumerable
    {
        /// <summary>
        /// Kept sorted by X in ascending order; FindX, YatX and Add all depend on that order, and
        /// equal X values may repeat.
        /// </summary>
        private List<XYPair> points;
        private double defaultValue;

        /// <summary>
        /// The default value is what YatX returns for any X outside the stored range, including
        /// when the list is empty.
        /// </summary>
        public XYList(double defaultValue)
        {
            points = new List<XYPair>();
            DefaultValue = defaultValue;
        }
        public int Length
        {
            get
            {
                return points.Count;
            }
        }
        public XYPair this[int index]
        {
            get
            {
                return points[index];
            }
        }
        /// <summary>
        /// Throws on an empty list, so callers must check Length first.
        /// </summary>
        public double LastX
        {
            get
            {
                return this[points.Count - 1].X;
            }
        }

        /// <summary>
        /// Changing the default also rewrites every stored Y that equals the old default, so points
        /// placed at the default level follow it to the new value.
        /// </summary>
        public double DefaultValue
        {
            get
            {
                return defaultValue;
            }
            set
            {
                for (int i = 0; i < points.Count; i++)
                {
                    if (this[i].Y == defaultValue)
                    {
                        this[i].Y = value;
                    }
                }
                defaultValue = value;
            }
        }

        /// <summary>
        /// Interpolates linearly between the two points around x. For example, with (0,10) and
        /// (10,20) and x = 4, the result is 10 + 10 * 4 / 10 = 14.
        /// </summary>
        public double YatX(double x)
        {
            int i = FindX(x);
            if (i == -1)
            {
                return DefaultValue;
            }
            else if (x == this[i].X)
            {
                // An exact hit is taken as is, so it never reaches the division. That division
                // would be zero over zero when two points share the same X.
                return this[i].Y;
            }
            else
            {
                // FindX never returns the last index, so i + 1 is always in range here.
                return this[i].Y + (this[i + 1].Y - this[i].Y) * (x - this[i].X) / (this[i + 1].X - this[i].X);
            }
        }

        // returns the index of the point x lies above, or -1 if x is out of range (below [0].X,
        // or above [Length - 1].X).  This routine will never return Length-1, because you can't
        // be above the last point.  If you're equal to the last point you get back Length-2.
        private int FindX(double x)
        {
            int len = points.Count;

            // Out of range at either end gives -1, and the caller then falls back to the default
            // value.
            if (len == 0 || x < this[0].X || x > LastX)
            {
                return -1;
            }
            else if (x == this[0].X)
            {
                return 0;
            }
            // The search starts in the middle with a step of about a quarter of the length, and
            // the step halves down to 1. It stops when [lower].X <= x < [lower+1].X.
            int lower = len >> 1;
            int step = (lower + 1) >> 1;

            // An x equal to LastX cannot satisfy [lower+1].X > x. The loop then settles where
            // [lower+1].X == x, so the result is Length-2 as described above.
            while (this[lower].X > x || (this[lower + 1].X <= x && lower + 1 < len - 1))
            {
                if (this[lower].X > x)
                {
                    lower -= step;
                }
                else if (this[lower + 1].X < x)
                {
                    lower += step;
                }
                else
                {
                    lower++;
                }
                if (step > 1)
                {
                    step >>= 1;
                }
            }
            return lower;
        }
        public void Add(XYPair val)
        {
            // Appending is the fast path for data arriving in X order. A duplicate of the last X
            // goes after the existing points.
            if (points.Count == 0 || val.X >= LastX)
            {
                points.Add(val);
                return;
            }
            int insert = FindX(val.X);
            // The new point goes just after the segment that contains its X, which keeps the list
            // sorted.
            points.Insert(insert + 1, val);
        }
        public void Remove(XYPair val)
        {
            // Finds the start of points equal xval then tries to find one equal val

            int i = FindX(val.X);
            // FindX returns the segment start, so a match is only possible when that point's X
            // equals val.X exactly.
            if (i == -1 || this[i].X != val.X)
            {
                return;
            }

            // Walks back through points with the same X until it finds one with a matching Y,
            // comparing Y exactly. At most one point is removed.
            while (i > 0 && this[i].X == val.X && this[i].Y != val.Y)
            {
                i--;
            }
            if (this[i].X == val.X && this[i].Y == val.Y)
            {
                points.RemoveAt(i);
            }
        }

        public void import(string xy)
        {
        }

        public void toArray(out double[] x, out double[] y)
        {
            x = new double[Length];
            y = new double[Length];
            for (int i = 0; i < Length; i++)
            {
                x[i] = points[i].X;
                y[i] = points[i].Y;
            }
        }

        /// <summary>
        /// The output is a flat "x,y,x,y" list using the current culture's number format. The
        /// buffer is sized at about 20 characters per point.
        /// </summary>
        public string export()
        {
            StringBuilder result = new StringBuilder(20 * points.Count);

            foreach (XYPair pair in this)
            {
                result.Append(pair.X.ToString() + "," + pair.Y.ToString() + ",");
            }

            // Drops the trailing comma. An empty list gives an empty string.
            if (result.Length > 0)
            {
                result.Length = result.Length - 1;
            }
            return result.ToString();
        }

        /// <summary>
        /// The source points are added onto any points already in this list rather than replacing
        /// them. The default is assigned directly, so existing Y values are not remapped.
        /// </summary>
        public void Copy(XYList list)
        {
            defaultValue = list.defaultValue;
            foreach (XYPair pair in list)
            {
                Add(pair);
            }
        }
        /// <summary>
        /// Create a hull that fits the trace for the upper or lower half.
        /// </summary>
        public void Build(IXYData trace, bool upper)
        {
            Build4(trace, upper);
        }
        public void Build1(IXYData trace, bool upper)
        {
            // The weights are mirrored between the upper and lower hull. Only their ratio is used
            // when mixing the max and min of neighbouring samples.
            double inside = upper ? 32 : 0; // how hard does a heavy rubber band inside the trace pull?
            double outside = upper ? 0 : 32; // how hard does a heavy rubber band outside the trace pull?
            double slant = upper ? 3 : 0; // how hard does a light rubber band inside the trace pull?
            double slant2 = upper ? 0 : 3; // how hard does a light rubber band outside the trace pull?
            double dcWeight = 3; // how strongly do we prefer a straight line?

            // There is one vertex at the midpoint between each pair of neighbouring samples, plus
            // the two trace ends, so there are NumValidPoints + 1 vertices.
            int vertices = trace.NumValidPoints + 1;
            points.Clear();

            // The later code reads yvalues[1] and lvalues[1], so in practice the trace needs at
            // least three valid points.
            if (vertices < 2)
            {
                return;
            }

            double[] xvalues = new double[vertices];
            double[] yvalues = new double[vertices];
            for (int i = 1; i < vertices - 1; i++)
            {
                xvalues[i] = (trace.X[i - 1] + trace.X[i]) / 2;
                yvalues[i] = (Math.Max(trace.Y[i - 1], trace.Y[i]) * inside
                              + Math.Min(trace.Y[i - 1], trace.Y[i]) * outside)
                              / (inside + outside);
            }

            // Pin the edge points to the ends of the trace.
            xvalues[0] = trace.X[0];
            yvalues[0] = yvalues[1];
            xvalues[vertices - 1] = trace.X[vertices - 2];
            yvalues[vertices - 1] = yvalues[vertices - 2];

            double[] yvalues2 = new double[vertices - 2],
                     lvalues = new double[vertices - 2],
                     frequency = new double[vertices - 2],
                     db = new double[vertices - 2];
            for (int i = 0; i < vertices - 2; i++)
            {
                yvalues2[i] = yvalues[i + 1];
                // Converts dB to linear power. For example, 20 dB gives 100.
                lvalues[i] = Math.Pow(10, yvalues2[i] / 10);
            }

            for (int i = 1; i < vertices - 3; i++)
            {
                // The local variation is the mean absolute change to each neighbour in linear
                // power. It is held at no less than 1% of the point's own power so that the log
                // below stays finite.
                frequency[i] = (Math.Abs(lvalues[i + 1] - lvalues[i]) + Math.Abs(lvalues[i] - lvalues[i - 1])) / 2; // Shape up the distribution
            }
            frequency[0] = Math.Abs(lvalues[1] - lvalues[0]);
            frequency[vertices - 3] = Math.Abs(lvalues[vertices - 3] - lvalues[vertices - 4]);
            for (int i = 0; i < vertices - 2; i++)
            {
                if (frequency[i] < .01 * lvalues[i])
                {
                    frequency[i] = .01 * lvalues[i];
                }
                db[i] = 10 * Math.Log10(frequency[i]);
            }

            // Fits a regression of the variation level in dB against the trace level in dB. This
            // relation gives the sensitivity of each point.
            LinearRegression lin = new LinearRegression(yvalues2, db); // Calculate the y = m x + b regression line

            // If the fit has no solution, a straight line between the two ends is the whole hull.
            if (lin.Degenerate)
            {
                points.Add(new XYPair(xvalues[0], yvalues[0]));
                points.Add(new XYPair(xvalues[xvalues.Length - 1], yvalues[xvalues.Length - 1]));
                return;
            }
            // The slope is capped at 1 dB per dB, so variation never grows faster than the level
            // itself.
            if (lin.Slope > 1)
            {
                lin.SetSlope(1, yvalues2, db); // I don't know why this should happen, but I also don't know why
                                               // the calculated regression line has a positively sloped Slope.
            }

            // Calculate the sensitivity at each point
            double[] sensitivity = new double[vertices];
            for (int i = 0; i < vertices; i++)
            {
                // This equals 10*log10(1 + 10^((f(y) - y)/10)). For example, when the fitted level
                // equals y, db2 = 10*log10(2) ≈ 3.01, so the sensitivity is about 0.33. Points far
                // above their expected variation get a higher weight.
                double db2 = 10 * Math.Log10(1 + Math.Pow(10, (lin.f(yvalues[i]) - yvalues[i]) / 10));
                sensitivity[i] = 1 / db2;
            }

            // Search for the hull.  At xvalues[i], yvalues[i] is the point and sensitivity[i]
            // is its sensitivity.
            int index = 0; // index of the point the current segment starts from
            XYPair before = new XYPair(xvalues[0], yvalues[0]); // the first point

            // Each pass emits the vertex where a segment starts. It then widens an upper and a
            // lower slope bound until they cross, and restarts from the crossing.
            while (index < vertices)
            {
                double correction = 0;
                int seek = index + 1;

                points.Add(before);

                double loSlope = (yvalues[seek] - before.Y) / (xvalues[seek] - before.X);
                double width = sensitivity[seek] * (xvalues[seek] - before.X);

                // The initial slope bounds are the slope to the next vertex, opened up by the pull
                // weights divided by the weighted width.
                SlopeStatus upper1 = new SlopeStatus(loSlope + inside / width, before.X, index);
                SlopeStatus lower1 = new SlopeStatus(loSlope - outside / width, before.X, index);

                for (seek = index + 1; seek < vertices; seek++)
                {

                    if (seek > upper1.End)
                    {
                        upper1.End = seek;

                        double y = (xvalues[seek] - before.X) * upper1.Slope + before.Y;

                        // Points already within the slant tolerance of the bound reset its
                        // accumulation rather than tightening it.
                        if (sensitivity[seek] * (y - yvalues[seek]) <= slant)
                        {
                            upper1.Reset(double.PositiveInfinity, xvalues[seek], seek);
                        }
                        else
                        {

                            loSlope = (yvalues[seek] - before.Y) / (xvalues[seek] - before.X);

                            if (loSlope >= upper1.BreakSlope)
                            {
                                upper1.BreakSlope = loSlope;
                                upper1.BreakEnd = seek;
                            }

                            upper1.Sensitivity += sensitivity[seek] * (xvalues[seek] - before.X);
                            upper1.Sum += sensitivity[seek] * (y - yvalues[seek]);

                            if (upper1.Sum > inside)
                            {
                                // The upper slope is lowered by just enough to bring the
                                // accumulated excess back to the inside weight.
                                double slope = upper1.Slope - (upper1.Sum - inside) / upper1.Sensitivity;

                                if (slope < upper1.BreakSlope)
                                {
                                    // Sigh.  We can't get over this point without hitting the lower
                                    // point, so use the greatest slope and move to the lower
                                    // point.
                                    if (upper1.BreakSlope < lower1.Slope)
                                    {
                                        correction = lower1.Slope;
                                        break;
                                    }
                                    else
                                    {
                                        upper1.Slope = upper1.BreakSlope;
                                        seek = upper1.BreakEnd;
                                        upper1.Reset(double.PositiveInfinity, xvalues[seek], seek);
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (slope < lower1.Slope)
                                    {
                                        correction = lower1.Slope;
                                        break;
                                    }
                                    else
                                    {
                                        upper1.Slope = slope;
                                        upper1.Sum = inside;
                                        if (yvalues[seek] >= (xvalues[seek] - before.X) * upper1.Slope + before.Y)
                                        {
                                            upper1.Reset(double.PositiveInfinity, xvalues[seek], seek);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (seek > lower1.End)
                    {
                        lower1.End = seek;

                        double y = (xvalues[seek] - before.X) * lower1.Slope + before.Y;

                        if (sensitivity[seek] * (yvalues[seek] - y) <= slant2)
                        {
                            lower1.Reset(double.NegativeInfinity, xvalues[seek], seek);
                        }
                        else
                        {

                            loSlope = (yvalues[seek] - before.Y) / (xvalues[seek] - before.X);

                            if (loSlope <= lower1.BreakSlope)
                            {
                                lower1.BreakSlope = loSlope;
                                lower1.BreakEnd = seek;
                            }

                            lower1.Sensitivity += sensitivity[seek] * (xvalues[seek] - before.X);
                            lower1.Sum += sensitivity[seek] * (yvalues[seek] - y);

                            if (lower1.Sum > outside)
                            {
                                double slope = lower1.Slope + (lower1.Sum - outside) / lower1.Sensitivity;

                                if (slope > lower1.BreakSlope)
                                {
                                    // Sigh.  We can't get over this point without hitting the upper
                                    // point, so use the least slope and move to the upper
                                    // point.
                                    if (lower1.BreakSlope > upper1.Slope)
                                    {
                                        correction = upper1.Slope;
                                        break;
                                    }
                                    else
                                    {
                                        lower1.Slope = lower1.BreakSlope;
                                        seek = lower1.BreakEnd;
                                        // Unlike the upper branch, there is no continue here, so
                                        // the lower bound goes on being checked at BreakEnd.
                                        lower1.Reset(double.NegativeInfinity, xvalues[seek], seek);
                                    }
                                }
                                else
                                {
                                    if (slope > upper1.Slope)
                                    {
                                        correction = upper1.Slope;
                                        break;
                                    }
                                    else
                                    {
                                        lower1.Slope = slope;
                                        lower1.Sum = outside;
                                        if (yvalues[seek] <= (xvalues[seek] - before.X) * lower1.Slope + before.Y)
                                        {
                                            lower1.Reset(double.NegativeInfinity, xvalues[seek], seek);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }	// End chunk of length/sensitivity
                // We've reached the end of the trace, so add the last point and leave.
                if (seek == vertices)
                {
                    points.Add(new XYPair(
                        xvalues[vertices - 1],
                        yvalues[vertices - 1]));
                    return;
                }

                // fromLower is not read after this.
                bool fromLower = yvalues[seek] > before.Y + correction * (xvalues[seek] - before.X);

                // seek is the vertex where the bounds crossed. The segment ends at or before the
                // vertex just before it.
                seek--;
                // Step back until a point lies close enough to the chosen line.
                for (; seek > index + 1; seek--)
                {

                    // The rise of the vertex is measured relative to the chosen line: y - before.Y
                    // + slope*dx. Note the sign on the correction term.
                    double y = yvalues[seek - 1] - before.Y + correction * (xvalues[seek - 1] - before.X);

                    if (y * sensitivity[seek - 1] <= dcWeight)
                    {
                        break;
                    }
                }
                // index only ever moves forward by at least one, so the outer loop ends. The next
                // start point is placed on the chosen line, not on the trace.
                index = seek;
                before = new XYPair(xvalues[index],
                           before.Y + correction * (xvalues[index] - before.X));
            }	// End of loop of XYs
        }

        /// <summary>
        /// Builds flat runs, each emitted as a start and end pair at one level. A run ends when the
        /// accumulated drop or rise in sensitivity-weighted dB passes idealDynamicRange.
        /// </summary>
        public void Build3(IXYData trace, bool upper)
        {
            double idealDynamicRange = 200;
            double vertexDropVariation = 1;
            int vertices = trace.NumValidPoints + 1;
            points.Clear();

            if (vertices < 2)
            {
                return;
            }

            double[] xvalues = new double[vertices];
            double[] yvalues = new double[vertices];
            for (int i = 1; i < vertices - 1; i++)
            {
                xvalues[i] = (trace.X[i - 1] + trace.X[i]) / 2;
                yvalues[i] = upper ? Math.Max(trace.Y[i - 1], trace.Y[i]) :
                               Math.Min(trace.Y[i - 1], trace.Y[i]);
            }

            // Pin the edge points to the ends of the trace.
            xvalues[0] = trace.X[0];
            yvalues[0] = yvalues[1];
            xvalues[vertices - 1] = trace.X[vertices - 2];
            yvalues[vertices - 1] = yvalues[vertices - 2];

            double[] yvalues2 = new double[vertices - 2],
                     lvalues = new double[vertices - 2],
                     frequency = new double[vertices - 2],
                     db = new double[vertices - 2];
            for (int i = 0; i < vertices - 2; i++)
            {
                yvalues2[i] = yvalues[i + 1];
                lvalues[i] = Math.Pow(10, yvalues2[i] / 10);
            }

            for (int i = 1; i < vertices - 3; i++)
            {
                frequency[i] = (Math.Abs(lvalues[i + 1] - lvalues[i]) + Math.Abs(lvalues[i] - lvalues[i - 1])) / 2; // Shape up the distribution
            }
            frequency[0] = Math.Abs(lvalues[1] - lvalues[0]);
            frequency[vertices - 3] = Math.Abs(lvalues[vertices - 3] - lvalues[vertices - 4]);
            for (int i = 0; i < vertices - 2; i++)
            {
                if (frequency[i] < .01 * lvalues[i])
                {
                    frequency[i] = .01 * lvalues[i];
                }
                db[i] = 10 * Math.Log10(frequency[i]);
            }

            LinearRegression lin = new LinearRegression(yvalues2, db); // Calculate the y = m x + b regression line

            if (lin.Degenerate)
            {
                points.Add(new XYPair(xvalues[0], yvalues[0]));
                points.Add(new XYPair(xvalues[xvalues.Length - 1], yvalues[xvalues.Length - 1]));
                return;
            }
            if (lin.Slope > 1)
            {
                lin.SetSlope(1, yvalues2, db); // I don't know why this should happen, but I also don't know why
                // the calculated regression line has a positively sloped Slope.
            }

            double[] sensitivity = new double[vertices];
            for (int i = 0; i < vertices; i++)
            {
                double db2 = 10 * Math.Log10(1 + Math.Pow(10, (lin.f(yvalues[i]) - yvalues[i]) / 10));
                sensitivity[i] = 1 / db2;
            }

            // Walk the trace and emit a flat segment for each run of points.
            int index = 0;
            while (index < vertices)
            {
                int seek = index + 1;
                double startY = yvalues[index];
                double accumulationL = 0;
                double low = startY;
                int maxWidth = 0;
                double minSize = 0;

                for (seek = index + 1; seek < vertices; seek++)
                {
                    // Each vertex removes a fixed allowance, so slow drifts do not add up to a
                    // break.
                    accumulationL -= vertexDropVariation / sensitivity[seek];
                    if (yvalues[seek] <= startY)
                    {
                        accumulationL += startY - yvalues[seek];
                        if (accumulationL * sensitivity[seek] > idealDynamicRange
                            && yvalues[seek] - yvalues[seek - 1] >= minSize / 2)
                        {
                            // A dip is found: step back while the points stay near the new
                            // start and well below the current level.
                            double newStart = yvalues[seek];
                            while ((yvalues[seek] - newStart) * sensitivity[seek] < vertexDropVariation
                                   && (startY - yvalues[seek]) * sensitivity[seek] > vertexDropVariation)
                            {
                                seek--;
                            }
                            break;
                        }
                        if (yvalues[seek - 1] > low)
                        {
                            low = yvalues[seek - 1];
                        }
                        if (minSize > yvalues[seek] - yvalues[seek - 1])
                        {
                            minSize = yvalues[seek] - yvalues[seek - 1];
                        }
                        maxWidth++;
                    }
                    else
                    { // we are going up in noise now!
                        // A rise is weighted by how far the run already reaches, so late rises end
                        // a run sooner.
                        accumulationL += (yvalues[seek] - startY) * (seek - index);
                        if (accumulationL * sensitivity[seek] > idealDynamicRange)
                        {
                            seek--;

                            // If we've been walking at all, step back to the point
                            // at the tracked level.
                            if (maxWidth <= 2)
                            {
                                break;
                            }

                            for (; yvalues[seek] > low; seek--) { }
                            startY = low;

                            break;
                        }
                        startY = yvalues[seek];
                    }
                }

                // If the inner loop runs off the end of the trace, the run is clamped to the last
                // vertex.
                if (seek >= vertices)
                {
                    seek = vertices - 1;
                }

                if (index <= seek)
                {
                    points.Add(new XYPair(xvalues[index], startY));
                    points.Add(new XYPair(xvalues[seek], startY));
                }
                index = seek + 1;
            }
        }

        /// <summary>
        /// Builds the hull as a set of plateaus joined by vertical segments.
        /// </summary>
        /// <param name="trace"></param>
        /// <param name="upper"></param>
        public void Build4(IXYData trace, bool upper)
        {
            // A plateau grows while the weighted excess over this 1 dB allowance stays under
            // pointsWithDifferential.
            double idealDynamicRange = 1; // Ideal DR in dB
            // This uses the full Y length, not NumValidPoints, so every sample in the array
            // counts.
            int N = trace.Y.Length + 1; // Number of vertices

            // The growth budget scales with the square root of the vertex count. For example, 400
            // samples give 401 vertices and a budget of about 200.
            double pointsWithDifferential = 10 * Math.Sqrt(N);

            points.Clear();

            if (N < 2)
                return;

            double[] xvalues = new double[N],
                yvalues = new double[N];

            // The hull is pushed 0.2 dB beyond the trace so it does not touch the peaks or
            // troughs.
            double limitSwitchDb = 0.2;
            for (int i = 1; i < N - 1; i++)
            {
                xvalues[i] = (trace.X[i - 1] + trace.X[i]) / 2;
                yvalues[i] = upper
                    ? Math.Max(trace.Y[i - 1], trace.Y[i]) + limitSwitchDb
                    : Math.Min(trace.Y[i - 1], trace.Y[i]) - limitSwitchDb;
            }

            // Pin the edge points to the ends of the trace.
            xvalues[0] = trace.X[0];
            yvalues[0] = yvalues[1];
            xvalues[N - 1] = trace.X[N - 2];
            yvalues[N - 1] = yvalues[N - 2];

            double[] yvalues2 = new double[N - 2],
                 lvalues = new double[N - 2],
                 frequency = new double[N - 2],
                 db = new double[N - 2];
            for (int i = 0; i < N - 2; i++)
            {
                yvalues2[i] = yvalues[i + 1];
                lvalues[i] = Math.Pow(10, yvalues2[i] / 10);
            }

            for (int i = 1; i < N - 3; i++)
                frequency[i] = (Math.Abs(lvalues[i + 1] - lvalues[i])
                    + Math.Abs(lvalues[i] - lvalues[i - 1])) / 2; // Shape up the distribution
            frequency[0] = Math.Abs(lvalues[1] - lvalues[0]);
            frequency[N - 3] = Math.Abs(lvalues[N - 3] - lvalues[N - 4]);
            for (int i = 0; i < N - 2; i++)
            {
                if (frequency[i] < .01 * lvalues[i]) frequency[i] = .01 * lvalues[i];
                db[i] = 10 * Math.Log10(frequency[i]);
            }

            LinearRegression lin = new LinearRegression(yvalues2, db); // Calculate the y = m x + b regression line

            if (lin.Degenerate)
            {
                points.Add(new XYPair(xvalues[0], yvalues[0]));
                points.Add(new XYPair(xvalues[xvalues.Length - 1], yvalues[xvalues.Length - 1]));
                return;
            }
            if (lin.Slope > 1)
                lin.SetSlope(1, yvalues2, db); // I don't know why this should happen, but I also don't know why
                                               // the calculated regression line has a positively sloped Slope.

            double[] sensitivity = new double[N];
            for (int i = 0; i < N; i++)
            {
                double db2 = 10 * Math.Log10(1 + Math.Pow(10, (lin.f(yvalues[i]) - yvalues[i]) / 10));
                sensitivity[i] = 1 / db2;
            }

            // NaN marks a vertex not yet assigned to a plateau. Each pass of the loop below
            // assigns at least one vertex.
            double[] plateau = new double[N];
            for (int i = 0; i < N; i++)
                plateau[i] = double.NaN;

            int which = 0;
            // Plateaus are seeded from the most extreme unassigned vertex, so higher plateaus (or
            // lower ones for the lower hull) claim their neighbours first.
            while (which < N)
            {
                // Find the tallest (upper) or shortest (lower) remaining point, and look at it and its
                // neighbors.

                int x0 = 0;
                double curval;
                if (upper)
                {
                    curval = double.MinValue;
                    // Scan the array forward from the start for the largest unhandled value.
                    for (int i = 0; i < N; i++)
                    {
                        if (double.IsNaN(plateau[i]) && curval < yvalues[i])
                        {
                            x0 = i;
                            curval = yvalues[i];
                        }
                    }
                }
                else
                {
                    curval = double.MaxValue;
                    // Scan the array forward from the start for the smallest unhandled value.
                    for (int i = 0; i < N; i++)
                    {
                        if (double.IsNaN(plateau[i]) && curval > yvalues[i])
                        {
                            x0 = i;
                            curval = yvalues[i];
                        }
                    }
                }

                int end = x0;
                int start = x0;
                // curval now holds the found level, and start and end are both at x0.
                double slant = upper ? sensitivity[x0] : -sensitivity[x0];

                start = end;

                double accumulation = 0;
                plateau[x0] = curval;

                // which counts assigned vertices. The for loop also adds one each time it grows
                // the plateau, so the outer loop ends once all N vertices are assigned.
                which++;
                for (; accumulation < pointsWithDifferential; which++)
                {
                    if (start > 0 && double.IsNaN(plateau[start - 1]))
                    {
                        // there is a neighbor which is not yet handled
                        if (end == N - 1 || !double.IsNaN(plateau[end + 1])
                            || (upper ? yvalues[start - 1] > yvalues[end + 1] : yvalues[start - 1] < yvalues[end + 1]))
                        {
                            // Extend the plateau towards that neighbor; accumulation is the
                            // cost of doing so, weighted by the slant.
                            accumulation += (curval - yvalues[start - 1]) * slant - idealDynamicRange;
                            // The cost is floored at zero, so a stretch of close points makes up
                            // for earlier gaps.
                            if (accumulation < 0)
                            {
                                accumulation = 0;
                            }
                            if (accumulation > pointsWithDifferential)
                            {
                                break;
                            }
                            start--;
                            plateau[start] = curval;
                            continue;
                        }
                    }
                    if (end >= N - 1 || !double.IsNaN(plateau[end + 1]))
                    {
                        break; // neighbor is defined
                    }
                    accumulation += (curval - yvalues[end + 1]) * slant - idealDynamicRange;
                    if (accumulation < 0)
                    {
                        accumulation = 0;
                    }
                    if (accumulation > pointsWithDifferential)
                    {
                        break;
                    }
                    end++;
                    plateau[end] = curval;
                }
            }

            // Impose monotonicity on the result
            if (upper)
            {
                // The first two passes flatten small steps that the trace does not actually cross.
                // The last two passes spread each plateau outward from higher values, so the hull
                // never dips below a neighbour's level.
                for (int i = 1; i < N; i++)
                {
                    if (plateau[i] > plateau[i - 1] && yvalues[i] <= plateau[i - 1])
                    {
                        plateau[i] = plateau[i - 1];
                    };
                }
                for (int i = N - 2; i >= 0; i--)
                {
                    if (plateau[i] > plateau[i + 1] && yvalues[i] <= plateau[i + 1])
                    {
                        plateau[i] = plateau[i + 1];
                    }
                }
                for (int i = 0; i < N - 1; i++)
                {
                    if (plateau[i + 1] > plateau[i])
                    {
                        plateau[i] = plateau[i + 1];
                    }
                }
                for (int i = N - 1; i > 0; i--)
                {
                    if (plateau[i - 1] > plateau[i])
                    {
                        plateau[i] = plateau[i - 1];
                    }
                }
            }
            else
            {
                for (int i = 1; i < N; i++)
                {
                    if (plateau[i] < plateau[i - 1] && yvalues[i] >= plateau[i - 1])
                    {
                        plateau[i] = plateau[i - 1];
                    }
                }
                for (int i = N - 2; i >= 0; i--)
                {
                    if (plateau[i] < plateau[i + 1] && yvalues[i] >= plateau[i + 1])
                    {
                        plateau[i] = plateau[i + 1];
                    }
                }
                for (int i = 0; i < N - 1; i++)
                {
                    if (plateau[i + 1] < plateau[i])
                    {
                        plateau[i] = plateau[i + 1];
                    }
                }
                for (int i = N - 1; i > 0; i--)
                {
                    if (plateau[i - 1] < plateau[i])
                    {
                        plateau[i] = plateau[i - 1];
                    }
                }
            }
            // Just find where the plateaus end to determine the the begin/end vertices.

            /*
             * Render the output in 3 pieces.  
             * 
             * 1) Construct an XY pair for the left-most (index 0)
             * 2) Construct pairs as a vertical set whenever vertices change
             * 3) Construct an XY pair for the right-most (index N-1)
             * 
             * */
            // Add the initial point
            points.Add(new XYPair(xvalues[0], plateau[0]));

            // Create the line output (at plateau boundaries) as a series of vertical segments.
            for (int i = 1; i < N - 1; i++)
            {
                if (plateau[i] != plateau[i - 1])
                {
                    // The vertical edge goes on the side of the higher plateau (or the lower one
                    // for the lower hull), so the step does not cut into the trace.
                    double use = upper ^ (plateau[i - 1] > plateau[i]) ? xvalues[i - 1] : xvalues[i];
                    points.Add(new XYPair(use, plateau[i - 1]));
                    points.Add(new XYPair(use, plateau[i]));
                }
            }
            // Add the final point.
            points.Add(new XYPair(xvalues[N - 1], plateau[N - 1]));
        }	// End of Build4.

        public IEnumerator GetEnumerator()
        {
            return points.GetEnumerator();
        }

        // ///////////////////inner class///////////////////// XYList
        private class SlopeStatus
        {
            public double Slope;
            public double Sum;
            public double Sensitivity;
            public double Crossover;
            public double BreakSlope;
            public int BreakEnd;
            public int End;

            public SlopeStatus(double direction, double x, int begin)
            {
                Slope = direction;
                Reset(direction, x, begin);
            }

            // Reset the accumulation and history.  You've just broken out of the old search, you've started
            // a new search from the new position, or whatever.  Basically a big smash so that the new crossover
            // can be anywhere.
            public void Reset(double direction, double x, int begin)
            {
                Sum = Sensitivity = 0;
                Crossover = x;
                BreakSlope = -direction;
                BreakEnd = End = begin;
            }
        }// end of inner class
    }
}
