/*
 * Draws a list of optional samples as a line across the control and publishes the result as the
 * read-only Geometry property. Every OnRender rebuilds the whole path from ValueSource. A change
 * to ValueSource, to its items (when the list raises CollectionChanged), or to MinimumValue,
 * MaximumValue or ValueCount calls InvalidateVisual to trigger that. Samples are placed left to
 * right by index over ValueCount slots, and a null sample breaks the line.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace item.FenriVo.Wpf.Controls
{
    public class OscilloscopeGraph : Control
    {
        #region Public properties (DependencyProperties)

        /// <summary>
        /// Items may be null; each null leaves a gap in the drawn line.
        /// </summary>
        public static DependencyProperty ValueSourceProperty = DependencyProperty.Register("ValueSource", typeof(IList<Nullable<double>>), typeof(OscilloscopeGraph));

        public static DependencyProperty MinimumValueProperty = DependencyProperty.Register("MinimumValue", typeof(double), typeof(OscilloscopeGraph));

        public static DependencyProperty MaximumValueProperty = DependencyProperty.Register("MaximumValue", typeof(double), typeof(OscilloscopeGraph));

        /// <summary>
        /// Number of horizontal slots across ActualWidth. A shorter list leaves the right side
        /// empty; a longer one places points beyond the right edge.
        /// </summary>
        public static DependencyProperty ValueCountProperty = DependencyProperty.Register("ValueCount", typeof(int), typeof(OscilloscopeGraph));

        /// <summary>
        /// Divides each sample before the offset is added. Because each vertical step is a fixed
        /// tenth of the height, value / ValueScale + ValueOffset is the number of tenths above the
        /// vertical centre.
        /// </summary>
        public static DependencyProperty ValueScaleProperty = DependencyProperty.Register("ValueScale", typeof(double), typeof(OscilloscopeGraph));

        public static DependencyProperty ValueOffsetProperty = DependencyProperty.Register("ValueOffset", typeof(double), typeof(OscilloscopeGraph));

        public static DependencyProperty BrushProperty = DependencyProperty.Register("Brush", typeof(Brush), typeof(OscilloscopeGraph));

        /// <summary>
        /// Read-only, so only the control sets it. It holds an empty PathGeometry until the first
        /// render replaces it.
        /// </summary>
        private static DependencyPropertyKey GeometryPropertyKey = DependencyProperty.RegisterReadOnly("Geometry", typeof(PathGeometry), typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(new PathGeometry()));

        public static DependencyProperty GeometryProperty = GeometryPropertyKey.DependencyProperty;

        #endregion

        #region Derived properties and methods

        public double MinimumValue
        {
            get { return (double)GetValue(MinimumValueProperty); }
            set { SetValue(MinimumValueProperty, value); }
        }

        public double MaximumValue
        {
            get { return (double)GetValue(MaximumValueProperty); }
            set { SetValue(MaximumValueProperty, value); }
        }

        public IList<Nullable<double>> ValueSource
        {
            get { return (IList<Nullable<double>>)GetValue(ValueSourceProperty); }
            set { SetValue(ValueSourceProperty, value); }
        }

        public int ValueCount
        {
            get { return (int)GetValue(ValueCountProperty); }
            set { SetValue(ValueCountProperty, value); }
        }

        public double ValueScale
        {
            get { return (double)GetValue(ValueScaleProperty); }
            set { SetValue(ValueScaleProperty, value); }
        }

        public double ValueOffset
        {
            get { return (double)GetValue(ValueOffsetProperty); }
            set { SetValue(ValueOffsetProperty, value); }
        }

        public Brush Brush
        {
            get { return (Brush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }

        public PathGeometry Geometry
        {
            get { return (PathGeometry)GetValue(GeometryProperty); }
            private set { SetValue(GeometryPropertyKey, value); }
        }

        #region Derived methods

        /// <summary>
        /// X = ActualWidth / ValueCount * index, and Y = half the height minus (value / ValueScale
        /// + ValueOffset) tenths of the height. Example: a 400 by 200 control with ValueCount 100,
        /// ValueScale 2 and ValueOffset 0, at index 10 with value 4, gives X = 40 and Y = 100 - 20
        /// * 2 = 60.
        /// </summary>
        private PathSegment CalculatePathSegment(int index, double value, bool restart)
        {
            double vertDivisor = 10;
            Point point = new Point()
            {
                X = (ActualWidth / ValueCount) * index,
                Y = (ActualHeight / vertDivisor) * 5 - ((ActualHeight / vertDivisor) * (((value / ValueScale) + ValueOffset)))
            };

            // A restart segment is not stroked: the pen moves to the point without drawing. This
            // creates the gap after nulls and avoids drawing a line from the figure's (0,0) start.
            return new LineSegment(point, !restart);
        }

        private void RecalculateWholeGraph()
        {
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();

            bool restart = false;

            // A null ValueSource yields an empty graph; otherwise it is read on every render.
            foreach (int index in Enumerable.Range(0, ValueSource != null ? ValueSource.Count : 0))
            {
                if (ValueSource[index].HasValue)
                {
                    // Index 0 always restarts, so the line never draws in from the origin. Later
                    // indexes restart only if the previous sample was null. Example: samples 1,
                    // null, 3 give an unstroked move to 1, nothing for the null, then an unstroked
                    // move to 3. Lines appear only between consecutive non-null samples.
                    PathSegment segment = CalculatePathSegment(index, ValueSource[index].Value, index != 0 ? restart : true);
                    restart = false;
                    pathSegmentCollection.Add(segment);
                }
                else
                {
                    restart = true;
                }
            }

            // The figure starts at (0,0) and is not filled, so only the stroked segments show.
            PathFigure pathFigure = new PathFigure(new Point(0, 0), pathSegmentCollection, false);

            PathGeometry pathGeometry = new PathGeometry();
            pathGeometry.Figures.Add(pathFigure);

            // A new geometry object replaces the old one on every render, so anything bound to
            // Geometry is notified each time.
            Geometry = pathGeometry;
        }

        /// <summary>
        /// Any add, remove, replace or reset in the observed list requests a new render, which
        /// rebuilds every point.
        /// </summary>
        private void OnValueSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            InvalidateVisual();
        }

        #endregion

        #endregion

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == OscilloscopeGraph.ValueSourceProperty)
            {
                // The old list is unhooked before the new one is hooked, so a replaced list no
                // longer triggers renders of this control. Lists without CollectionChanged are
                // still read on the next render.
                if (e.OldValue is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)e.OldValue).CollectionChanged -= OnValueSourceCollectionChanged;
                }
                if (e.NewValue is INotifyCollectionChanged)
                {
                    ((INotifyCollectionChanged)e.NewValue).CollectionChanged += OnValueSourceCollectionChanged;
                }
                InvalidateVisual();
            }

            // These three properties only request a new render; MinimumValue and MaximumValue are
            // not used in the point calculation.
            if (e.Property == OscilloscopeGraph.MinimumValueProperty ||
                e.Property == OscilloscopeGraph.MaximumValueProperty ||
                e.Property == OscilloscopeGraph.ValueCountProperty)
            {
                InvalidateVisual();
            }

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Rebuilding here means the graph is recomputed each time WPF renders the control, using
        /// its current ActualWidth and ActualHeight.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // recalculate the whole graph
            RecalculateWholeGraph();

            base.OnRender(drawingContext);
        }
    }
}
