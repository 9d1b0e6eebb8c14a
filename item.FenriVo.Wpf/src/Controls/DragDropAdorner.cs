/*
 * Draws a floating copy of dragged content over a DragDropContainer and keeps it under the cursor.
 * It adds itself to the container's adorner layer when constructed and renders a single
 * ContentPresenter. That presenter is placed by a translation equal to the OS cursor position
 * minus the point where the drag was grabbed. The container calls UpdatePosition during drag
 * feedback and RemoveContent when the drag ends.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace item.FenriVo.Wpf.Controls {
  internal class DragDropAdorner : Adorner {
    [DllImport("user32.dll")]
    private static extern bool GetCursorPos(out lpPoint point);

    /// <summary>
    /// Two ints laid out like the Win32 POINT that GetCursorPos fills, with an implicit conversion
    /// so the value can be passed to PointFromScreen.
    /// </summary>
    public struct lpPoint {
      public static implicit operator Point(lpPoint point) {
        return new Point(point.X, point.Y);
      }

      public int X;
      public int Y;
    }

    protected override int VisualChildrenCount => 1;

    private ContentPresenter _contentPresenter;
    private AdornerDecorator _adornerDecorator;
    private AdornerLayer _adornerLayer;
    private Point _offset;

    public DragDropAdorner(DragDropContainer parent, object content, DataTemplate template) : base(parent) {
      _adornerDecorator = parent.GetVisual<AdornerDecorator>();
      _adornerLayer     = _adornerDecorator.AdornerLayer;

      HorizontalAlignment = HorizontalAlignment.Left;
      VerticalAlignment = VerticalAlignment.Top;

      // Must be read before the container clears DragOrigin, which it does right after
      // constructing this adorner.
      _offset = parent.DragOrigin.Value;

      // The minimum sizes keep the preview at least as large as the container.
      _contentPresenter = new ContentPresenter() {
        MinHeight = parent.ActualHeight,
        MinWidth = parent.ActualWidth,
        ContentTemplate = template,
        Content = content
      };

      _adornerLayer.Add(this);
    }

    /// <summary>
    /// The incoming transform is discarded, so the preview is placed only by the cursor
    /// translation. Example: grabbed at (10, 5) with the cursor at (200, 100) in layer coordinates
    /// gives a translation of (190, 95).
    /// </summary>
    public override GeneralTransform GetDesiredTransform(GeneralTransform transform) {
      Point position = GetAdornerPosition();

      GeneralTransformGroup group = new GeneralTransformGroup();
      TranslateTransform translate = new TranslateTransform(position.X, position.Y);
      group.Children.Add(translate);

      return group;
    }
    private Point GetMousePosition(UIElement fromElement) {
      lpPoint point;
      GetCursorPos(out point);
      return fromElement.PointFromScreen(point);
    }

    private Point GetAdornerPosition() {
      Point mouse = GetMousePosition(_adornerLayer);

      mouse.X -= _offset.X;
      mouse.Y -= _offset.Y;

      return mouse;
    }

    protected override Size MeasureOverride(Size constraint) {
      _contentPresenter.Measure(constraint);
      return _contentPresenter.DesiredSize;
    }
    protected override Size ArrangeOverride(Size finalSize) {
      _contentPresenter.Arrange(new Rect(finalSize));
      return finalSize;
    }

    protected override Visual GetVisualChild(int index) {
      return _contentPresenter;
    }

    public void UpdatePosition() {
      if(_adornerLayer != null) {
        // Update makes the layer query GetDesiredTransform again, which reads the current cursor
        // position.
        _adornerLayer.Update(AdornedElement);
      }
    }
    public void RemoveContent() {
      _adornerLayer.Remove(this);
    }
  }
}
