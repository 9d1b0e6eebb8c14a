/*
 * Describes one piece of data a DragDropContainer offers when a drag starts: Parameter is stored
 * in the drag data under DataFormat, and Action is added to the allowed effects.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace item.FenriVo.Wpf.Controls {
  public class DragDefinition : DragDropDefinition {
    public static readonly DependencyProperty
      ParameterProperty  = DependencyProperty.Register("Parameter", typeof(object), typeof(DragDefinition));

    public object Parameter {
      get { return GetValue(ParameterProperty); }
      set { SetValue(ParameterProperty, value); }
    }
    public class Collection : ObservableCollection<DragDefinition> { internal Collection() { } }
  }
}
