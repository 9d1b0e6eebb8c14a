/*
 * Lets the user drag a rectangle over its content with the left mouse button and gathers the
 * elements it covers. A left press captures the mouse, records the start point and puts a
 * SelectionAdorner on the adorner layer. Each preview mouse move while captured rebuilds the
 * rectangle from the start point to the pointer, redraws the adorner and sets the attached
 * InSelection flag on the elements under it. Release drops capture, removes the adorner, clears
 * every flag and hands the DataContexts of the covered elements to Command. The elements set
 * carries the flagged elements from one move to the next so each update can clear them first.
 */
namespace item.FenriVo.Wpf.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Input;
	using System.Windows.Media;

	using Point = System.Windows.Point;
	using Rect = System.Windows.Rect;
	using Style = System.Windows.Style;
	using Size = System.Windows.Size;

	/// <summary>
	/// Represents a content area that you can drag to select.
	/// </summary>
	public class DragSelectContainer : ContentControl
	{
		/// <summary>
		/// Type looked for among hit-test results; while it is null nothing is flagged and Command
		/// never runs.
		/// </summary>
		public static readonly System.Windows.DependencyProperty ElementTypeProperty = System.Windows.DependencyProperty.Register("ElementType", typeof(Type), typeof(DragSelectContainer));
		public static readonly System.Windows.DependencyProperty RectangleStyleProperty = System.Windows.DependencyProperty.Register("RectangleStyle", typeof(Style), typeof(DragSelectContainer));
		public static readonly System.Windows.DependencyProperty CommandProperty = System.Windows.DependencyProperty.Register("Command", typeof(ICommand), typeof(DragSelectContainer));
      
      /// <summary>
      /// Set to true on each element inside the current rectangle during a drag and cleared again,
      /// so element styles can react to being covered.
      /// </summary>
      public static readonly System.Windows.DependencyProperty InSelectionProperty =
         System.Windows.DependencyProperty.RegisterAttached("InSelection", typeof(bool), typeof(DragSelectContainer));

		/// <summary>
		/// Draws a single Rectangle sized from SelectionRect in MeasureOverride and offset by the
		/// translate added in GetDesiredTransform, so the shape itself is arranged at the origin.
		/// </summary>
		public class SelectionAdorner : Adorner
		{
			public Rect SelectionRect { get; set; }

			public Style RectangleStyle
			{
				get { return rectangle.Style; }
				set { rectangle.Style = value; }
			}

			private System.Windows.Shapes.Rectangle rectangle = new System.Windows.Shapes.Rectangle();

			public SelectionAdorner(DragSelectContainer container)
				: base(container)
			{
			}

			/// <summary>
			/// The translate comes after the layer's own transform, moving the origin-placed shape
			/// to the rectangle's top-left corner.
			/// </summary>
			public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
			{
				var result = new GeneralTransformGroup();
				result.Children.Add(transform);
				result.Children.Add(new TranslateTransform(SelectionRect.Left, SelectionRect.Top));
				return result;
			}

			protected override Size MeasureOverride(Size constraint)
			{
				rectangle.Width = SelectionRect.Width;
				rectangle.Height = SelectionRect.Height;
				rectangle.Measure(SelectionRect.Size);
				return rectangle.DesiredSize;
			}

			protected override Size ArrangeOverride(Size finalSize)
			{
				rectangle.Arrange(new Rect(finalSize));
				return finalSize;
			}

			protected override Visual GetVisualChild(int index)
			{
				return rectangle;
			}

			protected override int VisualChildrenCount
			{
				get { return 1; }
			}
		}

		private SelectionAdorner adorner;
		private AdornerLayer adornerLayer;
		private Point selectOrigin;
		/// <summary>
		/// Elements currently carrying InSelection; UpdateElementState replaces it with a fresh set
		/// and ClearElementState empties it.
		/// </summary>
		private ISet<DependencyObject> elements;

		public DragSelectContainer()
		{
			adorner = new SelectionAdorner(this);
			elements = new HashSet<DependencyObject>();
		}

		public Type ElementType
		{
			get { return (Type)GetValue(ElementTypeProperty); }
			set { SetValue(ElementTypeProperty, value); }
		}

		public Style RectangleStyle
		{
			get { return (Style)GetValue(RectangleStyleProperty); }
			set { SetValue(RectangleStyleProperty, value); }
		}

		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}
      
      public static void SetInSelection(DependencyObject element, bool value)
      {
         element.SetValue(InSelectionProperty, value);
      }

      public static bool GetInSelection(DependencyObject element)
      {
         return (bool)element.GetValue(InSelectionProperty);
      }

      private void BeginSelection(Point mousePosition)
		{
			this.selectOrigin = mousePosition;
			adorner.RectangleStyle = RectangleStyle;
			// Starts as a zero-size rectangle at (0,0) until the first mouse move.
			adorner.SelectionRect = new Rect();
			adornerLayer = AdornerLayer.GetAdornerLayer(this);
			// Removing before adding keeps the adorner from sitting on the layer twice if an
			// earlier drag left it there.
			adornerLayer.Remove(adorner);
			adornerLayer.Add(adorner);
		}

		private void EndSelection(Point mousePosition)
		{
			adornerLayer.Remove(adorner);
			adornerLayer = null;

			ClearElementState();

			if (ElementType != null && Command != null)
			{
				// Hit-tests the rectangle from the last mouse move again, because
				// ClearElementState above has already emptied the flagged set.
				var elements = FindSelectedElements(adorner.SelectionRect);
				var selectedObjects = elements
					.OfType<FrameworkElement>()
					.Select(x => x.DataContext)
					.ToList();

				if (Command.CanExecute(selectedObjects, this))
					Command.Execute(selectedObjects, this);
			}
		}

		private void UpdateSelection(Point mousePosition)
		{
			// Update selection.

			ClearElementState();

			if (adornerLayer != null)
			{
				// Rect(Point, Point) normalises the corners, so dragging from (100,80) back to
				// (40,20) gives a rectangle at (40,20) sized 60 by 60.
				adorner.SelectionRect = new Rect(selectOrigin, mousePosition);
				adornerLayer.Update(this);
				UpdateElementState();
			}
		}

		private ISet<DependencyObject> FindSelectedElements(Rect selectionRect)
		{
			var elements = new HashSet<DependencyObject>();

			var area = new RectangleGeometry(selectionRect);
			var parameters = new GeometryHitTestParameters(area);
			HitTestResultCallback callback = delegate(HitTestResult result)
				{
                    // A HashSet is used, so several visuals hit inside one element add that
                    // element only once; Continue lets the test visit every visual under the
                    // geometry.
                    var element = WpfExtensions.GetVisual(result.VisualHit, ElementType);
					if (element != null)
						elements.Add(element);
					return HitTestResultBehavior.Continue;
				};

			VisualTreeHelper.HitTest(this, null, callback, parameters);

			return elements;
		}

		private void ClearElementState()
		{
			foreach (var element in elements)
				element.ClearValue(InSelectionProperty);
			elements.Clear();
		}

		private void UpdateElementState()
		{
			if (ElementType != null)
			{
				elements = FindSelectedElements(adorner.SelectionRect);
				foreach (var element in elements)
					element.SetValue(InSelectionProperty, true);
			}
		}

		protected override void OnPreviewMouseMove(MouseEventArgs e)
		{
			base.OnPreviewMouseMove(e);

			if (IsMouseCaptured)
				UpdateSelection(e.GetPosition(this));
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			// The selection starts only if capture succeeds; capture is what later gates
			// UpdateSelection and EndSelection.
			if (CaptureMouse())
				BeginSelection(e.GetPosition(this));
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);

			if (IsMouseCaptured)
			{
				ReleaseMouseCapture();
				EndSelection(e.GetPosition(this));
			}
		}
	}
}
