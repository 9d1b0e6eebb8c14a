/*
 * A content control that starts drags and accepts drops according to lists of drag and drop
 * definitions, which it points at its own DataContext. A left press records DragOrigin. Moving
 * past the system drag distance runs a blocking DoDragDrop with one data entry per drag
 * definition, while an adorner shows the Adorner content under the cursor. On the receiving side,
 * DragEnter picks the first matching drop definition, DragOver reports its effect and Drop runs
 * its command. DroppedData and DroppedFormat expose the pending data until the drop or leave.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace item.FenriVo.Wpf.Controls {
  public class DragDropContainer : ContentControl {
    public static readonly DependencyProperty
      AdornerProperty         = DependencyProperty.Register("Adorner", typeof(object), typeof(DragDropContainer), new FrameworkPropertyMetadata(null));
    public static readonly DependencyProperty
      AdornerTemplateProperty = DependencyProperty.Register("AdornerTemplate", typeof(DataTemplate), typeof(DragDropContainer), new FrameworkPropertyMetadata(null));

    private static readonly DependencyPropertyKey
      DroppedDataPropertyKey         = DependencyProperty.RegisterReadOnly("DroppedData", typeof(object), typeof(DragDropContainer), new FrameworkPropertyMetadata(null));
    public static readonly DependencyProperty
      DroppedDataProperty            = DroppedDataPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey
      DroppedFormatPropertyKey           = DependencyProperty.RegisterReadOnly("DroppedFormat", typeof(string), typeof(DragDropContainer), new FrameworkPropertyMetadata(null));
    public static readonly DependencyProperty
      DroppedFormatProperty              = DroppedFormatPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey
      IsDraggingPropertyKey                 = DependencyProperty.RegisterReadOnly("IsDragging", typeof(bool), typeof(DragDropContainer), new FrameworkPropertyMetadata(null));
    public static readonly DependencyProperty
      IsDraggingProperty                    = IsDraggingPropertyKey.DependencyProperty;

    /// <summary>
    /// Cursor position in this control at the last left press; null when no drag can start.
    /// </summary>
    internal Point? DragOrigin { get; private set; }

    public object Adorner {
      get { return GetValue(AdornerProperty); }
      set { SetValue(AdornerProperty, value); }
    }
    public DataTemplate AdornerTemplate {
      get { return (DataTemplate)GetValue(AdornerTemplateProperty); }
      set { SetValue(AdornerTemplateProperty, value); }
    }

    public object DroppedData {
      get { return GetValue(DroppedDataProperty); }
      private set { SetValue(DroppedDataPropertyKey, value); }
    }
    public string DroppedFormat {
      get { return (string)GetValue(DroppedFormatProperty); }
      private set { SetValue(DroppedFormatPropertyKey, value); }
    }
    public bool IsDragging {
      get { return (bool)GetValue(IsDraggingProperty); }
      private set { SetValue(IsDraggingPropertyKey, value); }
    }

    public DragDefinition.Collection DragDefinitions { get; } = new DragDefinition.Collection();
    public DropDefinition.Collection DropDefinitions { get; } = new DropDefinition.Collection();

    private DragDropAdorner _adorner;
    private DropDefinition _dropDefinition;

    static DragDropContainer() {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DragDropContainer), new FrameworkPropertyMetadata(typeof(DragDropContainer)));
    }
    public DragDropContainer() {
      DragDefinitions.CollectionChanged += OnDefinitionsChanged;
      DropDefinitions.CollectionChanged += OnDefinitionsChanged;
    }

    /// <summary>
    /// Definitions receive the new DataContext so that bindings inside them resolve against the
    /// same data as the control's content.
    /// </summary>
    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
      if(e.Property == FrameworkElement.DataContextProperty) {
        foreach(var dragDefinition in DragDefinitions) {
          dragDefinition.DataContext = e.NewValue;
        }
        foreach(var dropDefinition in DropDefinitions) {
          dropDefinition.DataContext = e.NewValue;
        }
      }

      base.OnPropertyChanged(e);
    }
    private void OnDefinitionsChanged(object sender, NotifyCollectionChangedEventArgs e) {
      if(e.NewItems != null) {
        foreach(var item in e.NewItems.Cast<DragDropDefinition>()) {
          // Newly added definitions receive the current DataContext at once, without waiting for
          // the next DataContext change.
          item.DataContext = this.DataContext;
        }
      }

      // Recomputed on every collection change, so removing the last drop definition turns drops
      // off again.
      this.AllowDrop = DropDefinitions.Any();
    }

    protected override void OnPreviewMouseDown(MouseButtonEventArgs e) {
      if(e.LeftButton == MouseButtonState.Pressed) {
        DragOrigin = e.GetPosition(this);
      }
      base.OnPreviewMouseDown(e);
    }
    protected override void OnPreviewMouseUp(MouseButtonEventArgs e) {
      base.OnPreviewMouseUp(e);
      DragOrigin = null;
    }
    protected override void OnPreviewMouseMove(MouseEventArgs e) {
      if(!DragOrigin.HasValue || !DragDefinitions.Any()) {
        return;
      }

      if(e.LeftButton != MouseButtonState.Pressed) {
        return;
      }

      Point mouse = e.GetPosition(this);
      // Example: if the minimum horizontal distance were 4, a move from (10, 10) to (15, 11) gives
      // a distance of 5 > 4 and starts the drag.
      Vector distance = DragOrigin.Value - mouse;

      if(Math.Abs(distance.X) > HorizontalDragDistance || Math.Abs(distance.Y) > VerticalDragDistance) {
        ExecuteDragAndDrop();
      }

      // Every move with the left button down after a press here is marked handled, even below the
      // threshold, so children do not see those moves.
      e.Handled = true;
    }
    private static readonly double
      HorizontalDragDistance  = SystemParameters.MinimumHorizontalDragDistance,
      VerticalDragDistance    = SystemParameters.MinimumVerticalDragDistance;

    protected override void OnGiveFeedback(GiveFeedbackEventArgs e) {
      // GiveFeedback is raised repeatedly on the drag source while the drag runs, which is what
      // moves the adorner with the cursor.
      _adorner.UpdatePosition();
      base.OnGiveFeedback(e);
    }

    private void CreateDragDropAdorner() {
      DataTemplate adornerTemplate = GetAdornerTemplate();
      _adorner                     = new DragDropAdorner(this, Adorner, adornerTemplate);
      // Cleared only after the adorner has read it as its offset. With no origin, further moves
      // return early until a new press.
      DragOrigin                   = null;
    }
    private void ClearDragDropAdorner() {
      _adorner.RemoveContent();
      _adorner = null;
    }
    private DataTemplate GetAdornerTemplate() {
      DataTemplate adornerTemplate = null;
      if(Adorner != null) {
        // An explicit AdornerTemplate wins; otherwise a resource keyed by the Adorner object's
        // type is tried. A null Adorner gives no template.
        adornerTemplate = AdornerTemplate ?? TryFindResource(Adorner.GetType()) as DataTemplate;
      }
      return adornerTemplate;
    }

    protected override void OnDragEnter(DragEventArgs e) {
      var formats = e.Data.GetFormats();
      // Action must be fully contained in the allowed effects: allowed Copy|Move matches Move,
      // because (Copy|Move) & Move == Move, but does not match Link. The first definition in list
      // order whose format is present and whose command can execute is chosen.
      var definition = DropDefinitions.FirstOrDefault(x => (e.AllowedEffects & x.Action) == x.Action
                                                        && formats.Contains(x.DataFormat)
                                                        && x.CanExecute(e.Data, this));

      // A container that is itself dragging ignores its own drag, so nothing can be dropped back
      // onto the source.
      if(IsDragging || definition == null) {
        return;
      }

      DroppedData = e.Data.GetData(definition.DataFormat);
      DroppedFormat = definition.DataFormat;
      _dropDefinition = definition;

      e.Handled = true;
    }
    protected override void OnDragLeave(DragEventArgs e) {
      _dropDefinition = null;
      DroppedFormat = null;
      DroppedData = null;

      e.Handled = true;
    }
    protected override void OnDragOver(DragEventArgs e) {
      if(_dropDefinition != null) {
        e.Effects = _dropDefinition.Action;
      }
      else {
        // Without a matching definition the cursor shows that no drop is allowed.
        e.Effects = DragDropEffects.None;
      }
      e.Handled = true;
    }
    protected override void OnDrop(DragEventArgs e) {
      if(_dropDefinition != null) {
        _dropDefinition.Execute(e.Data, this);
      }

      // Pending drop state is cleared whether or not a definition ran, just as on DragLeave.
      _dropDefinition = null;
      DroppedFormat = null;
      DroppedData = null;

      e.Handled = true;
    }

    private void ExecuteDragAndDrop() {
      try {
        // DoDragDrop blocks until the drag ends, so the adorner is removed only after the drop or
        // cancel; finally resets IsDragging in every case.
        IsDragging = true;
        CreateDragDropAdorner();
        StartDragDropOperation();
        ClearDragDropAdorner();
      }
      catch {
      }
      finally {
        IsDragging = false;
      }
    }
    private void StartDragDropOperation() {
      var data = new DataObject();
      var actions = DragDropEffects.None;

      // Each definition's Parameter binding is refreshed first so that the data reflects current
      // source values. Their Actions are OR'd together into the effects the drag allows.
      foreach(var dragDefinition in DragDefinitions) {
        UpdateParameterBinding(dragDefinition);
        data.SetData(dragDefinition.DataFormat, dragDefinition.Parameter);
        actions |= dragDefinition.Action;
      }

      DragDrop.DoDragDrop(this, data, actions);
    }
    private void UpdateParameterBinding(DragDefinition target) {
      BindingExpression expression = BindingOperations.GetBindingExpression(target, DragDefinition.ParameterProperty);
      if(expression != null) {
        expression.UpdateTarget();
      }
    }
  }
}
