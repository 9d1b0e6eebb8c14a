/*
 * Base for drag and drop definitions, holding the effect and the data format name they share. As a
 * FrameworkContentElement it lets both values be bound against the DataContext the container
 * assigns; the defaults are None and "Unknown".
 */
using System;
using System.Windows;

namespace item.FenriVo.Wpf.Controls {
  public abstract class DragDropDefinition : FrameworkContentElement {
    public static readonly DependencyProperty 
      ActionsProperty     = DependencyProperty.Register("Action", typeof(DragDropEffects), typeof(DragDropDefinition), new FrameworkPropertyMetadata(DragDropEffects.None));
    public static readonly DependencyProperty
      DataFormatProperty  = DependencyProperty.Register("DataFormat", typeof(string), typeof(DragDropDefinition), new FrameworkPropertyMetadata("Unknown"));

    public DragDropEffects Action {
      get { return (DragDropEffects)GetValue(ActionsProperty); }
      set { SetValue(ActionsProperty, value); }
    }
    public string DataFormat {
      get { return (string)GetValue(DataFormatProperty); }
      set { SetValue(DataFormatProperty, value); }
    }
  }
}
