/*
 * A button standing for one position in a list, which reports focus changes as commands and can be
 * renamed in place through a templated NumericTextBox. Arrow and Tab presses, and right-clicks on
 * unselected items, set a static flag shared by all instances. The element that gains focus reads
 * that flag to tell keyboard navigation from a plain click and to pick which focus command to run.
 * A slow click on an already focused item starts a 500 ms timer whose tick enables the text box
 * for editing. F2 does the same through RenameCommand, and the text box losing keyboard focus ends
 * editing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace item.FenriVo.Wpf.Controls {
  [TemplatePart(Name = "Text", Type = typeof(NumericTextBox))]
  public class CourseProgramPosition : Button {
    /// <summary>
    /// Static so that a flag set while the key press is handled by the element losing focus is
    /// still seen by the element that gains focus next; OnGotFocus clears it after each use.
    /// </summary>
    private static bool _isNavigating = false;
    private NumericTextBox _textBox;
    /// <summary>
    /// Delays renaming after a click so that a double click can stop it first. It is created in
    /// OnApplyTemplate, so the mouse and focus handlers expect the template to have been applied.
    /// </summary>
    private DispatcherTimer _clickTimer;
    /// <summary>
    /// Set by a single press on an already focused item and consumed by the next release, which
    /// then starts the timer.
    /// </summary>
    private bool _wasMouseLeftDown;

    public static readonly DependencyProperty IndexProperty;
    public static readonly DependencyProperty IsSelectedProperty;
    public static readonly DependencyProperty RightClickCommandProperty;
    public static readonly DependencyProperty GotFocusCommandProperty;
    public static readonly DependencyProperty GotShiftFocusCommandProperty;
    public static readonly DependencyProperty GotShiftControlFocusCommandProperty;

    static CourseProgramPosition() {
      RenameCommand           = new RoutedCommand("RenameCommand", typeof(CourseProgramPosition));
      ConfirmCommand          = new RoutedCommand("ConfirmCommand", typeof(CourseProgramPosition));
      CancelCommand           = new RoutedCommand("CancelCommand", typeof(CourseProgramPosition));
      // The gesture lives on the shared static command, so F2 invokes RenameCommand in any element
      // that binds it, as OnApplyTemplate does here.
      RenameCommand.InputGestures.Add(new KeyGesture(Key.F2));

      IndexProperty          = DependencyProperty.Register("Index", typeof(double), typeof(CourseProgramPosition));
      IsSelectedProperty     = DependencyProperty.Register("IsSelected", typeof(bool), typeof(CourseProgramPosition));
      RightClickCommandProperty = DependencyProperty.Register("RightClickCommand", typeof(RoutedCommand), typeof(CourseProgramPosition));
      GotFocusCommandProperty  = DependencyProperty.Register("GotFocusCommand", typeof(RoutedCommand), typeof(CourseProgramPosition));
      GotShiftFocusCommandProperty
        = DependencyProperty.Register("GotShiftFocusCommand", typeof(RoutedCommand), typeof(CourseProgramPosition));
      GotShiftControlFocusCommandProperty
        = DependencyProperty.Register("GotShiftControlFocusCommand", typeof(RoutedCommand), typeof(CourseProgramPosition));
    }

    public double Index {
      get { return (double)GetValue(IndexProperty); }
      set { this.SetValue(IndexProperty, value); }
    }
    public bool IsSelected {
      get { return (bool)GetValue(IsSelectedProperty); }
      set { SetValue(IsSelectedProperty, value); }
    }
    public RoutedCommand RightClickCommand {
      get { return (RoutedCommand)GetValue(RightClickCommandProperty); }
      set { SetValue(RightClickCommandProperty, value); }
    }
    public RoutedCommand GotFocusCommand {
      get { return (RoutedCommand)GetValue(GotFocusCommandProperty); }
      set { SetValue(GotFocusCommandProperty, value); }
    }
    public RoutedCommand GotShiftFocusCommand {
      get { return (RoutedCommand)GetValue(GotShiftFocusCommandProperty); }
      set { SetValue(GotShiftFocusCommandProperty, value); }
    }
    public RoutedCommand GotShiftControlFocusCommand {
      get { return (RoutedCommand)GetValue(GotShiftControlFocusCommandProperty); }
      set { SetValue(GotShiftControlFocusCommandProperty, value); }
    }

    public static RoutedCommand RenameCommand { get; private set; }
    public static RoutedCommand ConfirmCommand { get; private set; }
    public static RoutedCommand CancelCommand { get; private set; }

    /// <summary>
    /// Requires the template to contain a NumericTextBox named Text, because the handler attached
    /// below uses it without a check. Command bindings are added per instance, so each position
    /// handles Rename, Confirm and Cancel for itself.
    /// </summary>
    public override void OnApplyTemplate() {
      base.OnApplyTemplate();
      _textBox = Template.FindName("Text", this) as NumericTextBox;
      _textBox.LostKeyboardFocus += (sender, e) => {
        ConfirmRenaming(); e.Handled = true;
      };

      _clickTimer = new DispatcherTimer();
      _clickTimer.Interval = TimeSpan.FromMilliseconds(500);
      _clickTimer.Tick += OnTimerTick;

      CommandBindings.Add(new CommandBinding(RenameCommand, (sender, e) => BeginRenaming()));
      CommandBindings.Add(new CommandBinding(ConfirmCommand, (sender, e) => ConfirmRenaming()));
      CommandBindings.Add(new CommandBinding(CancelCommand, (sender, e) => CancelRenaming()));
    }
    /// <summary>
    /// The text box is enabled before Focus is called because a disabled element cannot take
    /// keyboard focus.
    /// </summary>
    private void BeginRenaming() {
      _textBox.IsEnabled = true;
      _textBox.Focus();
    }
    /// <summary>
    /// Confirm and Cancel have the same effect in this class: both only disable the text box, which
    /// ends editing.
    /// </summary>
    private void ConfirmRenaming() {
      _textBox.IsEnabled = false;
    }
    private void CancelRenaming() {
      _textBox.IsEnabled = false;
    }
    protected override void OnContextMenuOpening(ContextMenuEventArgs e) {
      // The menu opens only for an item that is focused or selected; otherwise marking the event
      // handled suppresses it.
      e.Handled = !IsFocused && !IsSelected;
    }
    protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e) {
      if(!IsSelected) {
        if(RightClickCommand?.CanExecute(this.DataContext, this) ?? false) {
          RightClickCommand.Execute(this.DataContext, this);
        }
      }
      // This is read after the command has run, so if RightClickCommand selected this item the
      // flag ends false. An item that stays unselected leaves the flag true for the next
      // OnGotFocus.
      _isNavigating = !IsSelected;
    }
    protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e) {
      base.OnPreviewMouseLeftButtonDown(e);
      // Clicks with any modifier held never arm or cancel renaming.
      if(Keyboard.Modifiers != ModifierKeys.None) { return; }

      // A press that arrives while an earlier press is pending and the timer is running cancels
      // the rename instead of arming another one.
      if(_wasMouseLeftDown && _clickTimer.IsEnabled) {
        _wasMouseLeftDown = false;
        _clickTimer.Stop();
        return;
      }

      // ClickCount is 2 on the second press of a double click, so only a first press on an item
      // that already had focus arms renaming.
      if(e.ClickCount == 1 && IsFocused) { _wasMouseLeftDown = true; }
    }
    protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e) {
      base.OnPreviewMouseLeftButtonUp(e);
      if(Keyboard.Modifiers != ModifierKeys.None) { return; }

      if(_wasMouseLeftDown && IsFocused) {
        _wasMouseLeftDown = false;
        _clickTimer.Start();
        return;
      }

      // Any release that did not arm renaming stops a running timer, for example the second
      // release of a double click made within 500 ms.
      _clickTimer.Stop();
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e) {
      base.OnPreviewKeyDown(e);
      if(e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Tab) {
        _isNavigating = true;
      }
    }

    protected override void OnGotFocus(RoutedEventArgs e) {
      base.OnGotFocus(e);
      // An already selected item that gains focus without navigation does nothing; _isNavigating
      // is already false on this path, so no reset is needed.
      if(!_isNavigating && IsSelected) { return; }
      bool executed = false;
      // HasFlag needs both Control and Shift to be held. Ctrl+Shift+Down runs
      // GotShiftControlFocusCommand, Shift+Down runs GotShiftFocusCommand and a plain Down runs
      // GotFocusCommand; each later branch runs only if no earlier command executed.
      if(Keyboard.Modifiers.HasFlag(ModifierKeys.Control | ModifierKeys.Shift)) {
        if(GotShiftControlFocusCommand?.CanExecute(this.DataContext, this) ?? false) {
          GotShiftControlFocusCommand.Execute(this.DataContext, this);
          executed = true;
        }
      }
      if(!executed && Keyboard.Modifiers == ModifierKeys.Shift) {
        if(GotShiftFocusCommand?.CanExecute(this.DataContext, this) ?? false) {
          GotShiftFocusCommand.Execute(this.DataContext, this);
          executed = true;
        }
      }
      // Focus gained by a plain mouse click leaves _isNavigating false, so no command runs here.
      if(!executed && Keyboard.Modifiers == ModifierKeys.None && _isNavigating) {
        if(GotFocusCommand?.CanExecute(this.DataContext, this) ?? false) {
          GotFocusCommand.Execute(this.DataContext, this);
        }
      }

      _isNavigating = false;
    }
    protected override void OnLostFocus(RoutedEventArgs e) {
      base.OnLostFocus(e);
      // Stops a pending rename so that it never starts on an item that no longer has focus.
      _clickTimer.Stop();
    }

    void OnTimerTick(object sender, EventArgs e) {
      _clickTimer.Stop();
      BeginRenaming();
    }
  }
}
