/*
 * A WPF user control that draws an axis between two limit switches, labelling them DIN 6 and DIN 7
 * and colouring each by whether its input is active. Changes to direction, switch mapping, either
 * input or position go through change callbacks into UpdateControl, which chooses the side each
 * switch appears on and sets its label and brush. Position is clamped and turned into a signed
 * offset kept in CurrentX. Clicking the arrows or their texts sets IsLeftForward, which also
 * repaints and, through two-way binding, updates the bound source.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace item.FenriVo.Wpf.Controls
{
  /// <summary>
  /// Interaction logic for RALVITIAControl_LimitSwitch.xaml
  /// </summary>
  public partial class RALVITIAControlLimitSwitch : UserControl
  {
    #region Properties

    /// <summary>
    /// Default 0.5 is the centre of travel, which OnPositionChanged turns into a CurrentX of 0.
    /// </summary>
    public static DependencyProperty PositionProperty =
    DependencyProperty.Register(
      "Position",
      typeof(double),
      typeof(RALVITIAControlLimitSwitch),
      new FrameworkPropertyMetadata(0.5, FrameworkPropertyMetadataOptions.None, OnPositionChanged));

    /// <summary>
    /// The three Blink properties have no change callback, so changing them does not run
    /// UpdateControl.
    /// </summary>
    public static DependencyProperty Blink_ArrowPosProperty =
    DependencyProperty.Register(
      "Blink_ArrowPos",
      typeof(bool),
      typeof(RALVITIAControlLimitSwitch),
      new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None));

    public static DependencyProperty Blink_ArrowNegProperty =
    DependencyProperty.Register(
      "Blink_ArrowNeg",
      typeof(bool),
      typeof(RALVITIAControlLimitSwitch),
      new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None));

    public static DependencyProperty Blink_ArrowSchlittenProperty =
    DependencyProperty.Register(
      "Blink_ArrowSchlitten",
      typeof(bool),
      typeof(RALVITIAControlLimitSwitch),
      new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None));

    /// <summary>
    /// Combined with IsLeftForward in UpdateControl to decide which side shows DIN 6.
    /// </summary>
    public static DependencyProperty HasReversedLimitSwitchesProperty =
    DependencyProperty.Register(
      "HasReversedLimitSwitches",
      typeof(bool),
      typeof(RALVITIAControlLimitSwitch),
      new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, OnHasReversedLimitSwitchesChanged));

    /// <summary>
    /// Binds two-way by default, so the arrow click handlers write the chosen direction back to a
    /// bound source without an explicit binding mode.
    /// </summary>
    public static DependencyProperty IsLeftForwardProperty =
    DependencyProperty.Register(
      "IsLeftForward",
      typeof(bool),
      typeof(RALVITIAControlLimitSwitch),
      new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsLeftForwardChanged));

    public bool IsLeftForward
    {
      get { return (bool)GetValue(IsLeftForwardProperty); }
      set { SetValue(IsLeftForwardProperty, value); }
    }

    public static DependencyProperty ForwardTextProperty =
    DependencyProperty.Register(
      "ForwardText",
      typeof(string),
      typeof(RALVITIAControlLimitSwitch),
      new PropertyMetadata("vorwärts"));

    public string ForwardText
    {
      get { return (string)GetValue(ForwardTextProperty); }
      set { SetValue(ForwardTextProperty, value); }
    }

    public static DependencyProperty ShowDirectionSelectionProperty =
    DependencyProperty.Register(
      "ShowDirectionSelection",
      typeof(bool),
      typeof(RALVITIAControlLimitSwitch),
      new PropertyMetadata(true));

    public bool ShowDirectionSelection
    {
      get { return (bool)GetValue(ShowDirectionSelectionProperty); }
      set { SetValue(ShowDirectionSelectionProperty, value); }
    }

    public static DependencyProperty Din6ActivatedProperty =
    DependencyProperty.Register(
      "Din6Activated",
      typeof(bool),
      typeof(RALVITIAControlLimitSwitch),
      new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, OnDin6ActivatedChanged));

    public static DependencyProperty Din7ActivatedProperty =
    DependencyProperty.Register(
      "Din7Activated",
      typeof(bool),
      typeof(RALVITIAControlLimitSwitch),
      new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, OnDin7ActivatedChanged));

    public static DependencyProperty Show_LimitswitchLabelsProperty =
    DependencyProperty.Register(
      "Show_LimitswitchLabels",
      typeof(bool),
      typeof(RALVITIAControlLimitSwitch),
      new PropertyMetadata(true));

    public bool Show_LimitswitchLabels
    {
      get { return (bool)GetValue(Show_LimitswitchLabelsProperty); }
      set { SetValue(Show_LimitswitchLabelsProperty, value); }
    }

    /// <summary>
    /// Like the other change callbacks, casts the sender and repaints; the cast result is checked
    /// because the callback receives a plain DependencyObject.
    /// </summary>
    private static void OnIsLeftForwardChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = d as RALVITIAControlLimitSwitch;

      if (ctrl != null)
      {
        ctrl.UpdateControl();
      }
    }

    private static void OnDin6ActivatedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = d as RALVITIAControlLimitSwitch;

      if (ctrl != null)
      {
        ctrl.UpdateControl();
      }
    }

    private static void OnDin7ActivatedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = d as RALVITIAControlLimitSwitch;

      if (ctrl != null)
      {
        ctrl.UpdateControl();
      }
    }

    /// <summary>
    /// Scale for CurrentX: the clamped position maps linearly onto -287 to +287.
    /// </summary>
    private const double Fahrweg = 287.0;

    private double CurrentX;

    private static void OnPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = d as RALVITIAControlLimitSwitch;

      if (ctrl != null)
      {
        // Clamps again because bindings and styles call SetValue directly and skip the range check
        // in the Position setter. Example: 0.75 gives (0.75 - 0.5) * 287 * 2 = 143.5; 1.2 is
        // clamped to 1.0 and gives 287.
        ctrl.CurrentX = (Math.Min(1.0, Math.Max(0.0, (double)e.NewValue)) - 0.5) * Fahrweg * 2.0;
        ctrl.UpdateControl();
      }
    }

    public double Position
    {
      get { return (double)GetValue(PositionProperty); }
      set
      {
        // Values outside 0 to 1 are dropped without any error, and equal values skip SetValue.
        if (value != this.Position && value >= 0 && value <= 1)
          SetValue(PositionProperty, value);
      }
    }

    public bool Blink_ArrowPos
    {
      get { return (bool)GetValue(Blink_ArrowPosProperty); }
      set
      {
        if (value != this.Blink_ArrowPos)
          SetValue(Blink_ArrowPosProperty, value);
      }
    }

    public bool Blink_ArrowNeg
    {
      get { return (bool)GetValue(Blink_ArrowNegProperty); }
      set
      {
        if (value != this.Blink_ArrowNeg)
          SetValue(Blink_ArrowNegProperty, value);
      }
    }

    public bool Blink_ArrowSchlitten
    {
      get { return (bool)GetValue(Blink_ArrowSchlittenProperty); }
      set
      {
        if (value != this.Blink_ArrowSchlitten)
          SetValue(Blink_ArrowSchlittenProperty, value);
      }
    }

    private static void OnHasReversedLimitSwitchesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var ctrl = d as RALVITIAControlLimitSwitch;

      if (ctrl != null)
      {
        ctrl.UpdateControl();
      }
    }

    public bool HasReversedLimitSwitches
    {
      get { return (bool)GetValue(HasReversedLimitSwitchesProperty); }
      set
      {
        if (value != this.HasReversedLimitSwitches)
          SetValue(HasReversedLimitSwitchesProperty, value);
      }
    }

    public bool Din6Activated
    {
      get { return (bool)GetValue(Din6ActivatedProperty); }
      set
      {
        if (value != this.Din6Activated)
          SetValue(Din6ActivatedProperty, value);
      }
    }

    public bool Din7Activated
    {
      get { return (bool)GetValue(Din7ActivatedProperty); }
      set
      {
        if (value != this.Din7Activated)
          SetValue(Din7ActivatedProperty, value);
      }
    }

    #endregion

    public RALVITIAControlLimitSwitch()
    {
      InitializeComponent();
      // Change callbacks fire only when a value changes, so this first pass paints the defaults;
      // it must follow InitializeComponent, which creates the named labels and shapes it writes
      // to.
      UpdateControl();
    }

    public void UpdateControl()
    {

      // Flipping either flag swaps the sides, and flipping both leaves them as they were. With
      // both defaults true, true ^ false is true, so DIN 6 is on the positive side; with
      // HasReversedLimitSwitches false and IsLeftForward true, false ^ false is false, so DIN 6 is
      // on the negative side.
      if (HasReversedLimitSwitches ^ !IsLeftForward)
      {
        PosSwitchLabel.Text = "DIN 6";
        NegSwitchLabel.Text = "DIN 7";

        if (Din6Activated)
        {
          // FindResource throws if the key cannot be resolved from this control's resources, its
          // ancestors or the application, so these brush keys must be defined there.
          PosSwitchColor.Fill = (System.Windows.Media.SolidColorBrush)this.FindResource("LimitSwitchActiveColor");
        }
        else
        {
          PosSwitchColor.Fill = (System.Windows.Media.SolidColorBrush)this.FindResource("LimitSwitchInactiveColor");
        }

        if (Din7Activated)
        {
          NegSwitchColor.Fill = (System.Windows.Media.SolidColorBrush)this.FindResource("LimitSwitchActiveColor");
        }
        else
        {
          NegSwitchColor.Fill = (System.Windows.Media.SolidColorBrush)this.FindResource("LimitSwitchInactiveColor");
        }
      }
      else
      {
        // Mirror of the branch above: labels and colours swap, so the positive-side shape follows
        // Din7Activated and the negative-side shape follows Din6Activated.
        NegSwitchLabel.Text = "DIN 6";
        PosSwitchLabel.Text = "DIN 7";

        if (Din7Activated)
        {
          PosSwitchColor.Fill = (System.Windows.Media.SolidColorBrush)this.FindResource("LimitSwitchActiveColor");
        }
        else
        {
          PosSwitchColor.Fill = (System.Windows.Media.SolidColorBrush)this.FindResource("LimitSwitchInactiveColor");
        }

        if (Din6Activated)
        {
          NegSwitchColor.Fill = (System.Windows.Media.SolidColorBrush)this.FindResource("LimitSwitchActiveColor");
        }
        else
        {
          NegSwitchColor.Fill = (System.Windows.Media.SolidColorBrush)this.FindResource("LimitSwitchInactiveColor");
        }

      }
    }

    /// <summary>
    /// The arrow buttons and their texts give two ways to pick each direction; clicking the
    /// direction that is already set changes nothing, because the value is unchanged and no
    /// callback runs.
    /// </summary>
    private void PfeilRechts_Inaktiv_Click(object sender, RoutedEventArgs e)
    {
      IsLeftForward = false;
    }

    private void PfeilLinks_Inaktiv_Click(object sender, RoutedEventArgs e)
    {
      IsLeftForward = true;
    }

    private void PfeilRechtsText_Inaktiv_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      IsLeftForward = false;
    }

    private void PfeilLinksText_Inaktiv_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      IsLeftForward = true;
    }
  }
}
