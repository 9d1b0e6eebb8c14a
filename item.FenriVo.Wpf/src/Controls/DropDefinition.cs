/*
 * Describes one kind of data a DragDropContainer accepts. Data found under DataFormat is wrapped
 * with the container's DataContext into a DragDropParameter and handed to Command.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace item.FenriVo.Wpf.Controls {
  public class DropDefinition : DragDropDefinition {
    public static readonly DependencyProperty
      CommandProperty  = DependencyProperty.Register("Command", typeof(ICommand), typeof(DropDefinition));

    public ICommand Command {
      get { return (ICommand)GetValue(CommandProperty); }
      set { SetValue(CommandProperty, value); }
    }

    private DragDropParameter GetParameter(IDataObject source, DragDropContainer target) {
      var data = source.GetData(DataFormat);
      var parameters = new DragDropParameter(data, target.DataContext);

      return parameters;
    }
    /// <summary>
    /// Command must be set, because it is called without a null check during DragEnter.
    /// </summary>
    internal bool CanExecute(IDataObject source, DragDropContainer target) {
      var parameters = GetParameter(source, target);
      return Command.CanExecute(parameters, target);
    }
    internal void Execute(IDataObject source, DragDropContainer target) {
      var parameters = GetParameter(source, target);
      // Checked again at drop time, so a command that stopped accepting after DragEnter does not
      // run.
      if(Command.CanExecute(parameters, target)) {
        Command.Execute(parameters, target);
      }
    }

    public class Collection : ObservableCollection<DropDefinition> { internal Collection() { } }
  }
}
