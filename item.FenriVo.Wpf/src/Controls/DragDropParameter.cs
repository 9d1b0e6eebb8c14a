/*
 * Carries the dropped data and the drop target's DataContext to a drop command.
 */
namespace item.FenriVo.Wpf.Controls {
  public class DragDropParameter {
    public object Source { get; private set; }
    public object Target { get; private set; }

    internal DragDropParameter(object source, object target) {
      Source = source;
      Target = target;
    }
  }
}
