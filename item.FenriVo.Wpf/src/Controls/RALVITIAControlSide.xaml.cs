/*
 * A WPF user control that draws a horizontal axis with a draggable null-point marker, an animated
 * carriage (RALVITIASchlitten) for the actual position, and labels for the distances on either
 * side. Every change to a redraw-relevant dependency property reaches UpdateControl through a
 * static callback. UpdateControl runs CalculateValues to clamp TotalDistance and NullPosition and
 * derive PriorLength and AfterLength, then RecalculatePosition to turn values into 0..1 fractions
 * and pixel margins, and then writes margins, texts, widths and visibilities. User input goes the
 * other way: dragging converts a pixel offset back into NullPosition, and the text box parses a
 * typed value on Enter or when focus leaves. The InternalChange flag stops the clamping writes
 * from re-entering UpdateControl, and the NullPointChanged flag marks when the text box must be
 * overwritten.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace item.FenriVo.Wpf.Controls
{
    public partial class RALVITIAControlSide : UserControl
    {
        /// <summary>
        /// Half-range in pixels of the null-point marker's left margin while the endswitch view is
        /// shown, so the marker sits between -340 and +340. It also scales the axis text widths in
        /// UpdateControl.
        /// </summary>
        private const double Fahrweg_NullPoint_Endswitch = 340d;

        /// <summary>
        /// Half-range of the marker margin when the endswitch view is hidden, giving -300..+300.
        /// </summary>
        private const double Fahrweg_NullPoint_NoEndswitch = 300d;

        /// <summary>
        /// Half-range of the carriage margin; unlike the marker, it does not depend on
        /// Show_EndswitchView.
        /// </summary>
        private const double Fahrweg_Schlitten = 300d;

        /// <summary>
        /// Full width of an in-between line when the null point sits at the far end in endswitch
        /// view. Each line is this times its side's fraction, but never less than 1.
        /// </summary>
        private const double MaxWidthLines_Endswitch = 338d;

        /// <summary>
        /// Same as MaxWidthLines_Endswitch, used when the endswitch view is hidden.
        /// </summary>
        private const double MaxWidthLines_NoEndswitch = 300d;

        /// <summary>
        /// Binds two-way by default, so values from a drag or a typed entry, and clamped values
        /// from CalculateValues, flow back to a bound source. Its callback also flags the text box
        /// for overwriting.
        /// </summary>
        public static DependencyProperty NullPositionProperty = DependencyProperty.Register("NullPosition", typeof(double), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnNullPositionPropertyChanged));

        /// <summary>
        /// Left margin of the marker in pixels. RecalculatePosition derives it from NullPosition,
        /// and MoveThumb_DragDelta shifts it by the drag delta before converting back.
        /// </summary>
        private double NullPosition_CurrentX;

        /// <summary>
        /// NullPosition as a fraction of the usable distance (TotalDistance - SafetyLeft -
        /// SafetyRight), clamped to 0..1.
        /// </summary>
        private double NullPosition_Percentage;

        /// <summary>
        /// One-way by default. Every change triggers a redraw, which may animate the carriage.
        /// </summary>
        public static DependencyProperty ActualPositionProperty = DependencyProperty.Register("ActualPosition", typeof(double), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.None, OnPropertyUpdated));

        /// <summary>
        /// Target left margin for the carriage animation, between -300 and +300.
        /// </summary>
        private double ActualPosition_CurrentX;

        /// <summary>
        /// ActualPosition over the usable distance, clamped to 0..1. ActualPosition itself is never
        /// clamped, so this clamp is what keeps the carriage on the axis.
        /// </summary>
        private double ActualPosition_Percentage;

        /// <summary>
        /// CalculateValues raises this to at least SafetyLeft + SafetyRight + 10, which is 30 with
        /// the default safeties, so the usable distance is always at least 10.
        /// </summary>
        public static DependencyProperty TotalDistanceProperty = DependencyProperty.Register("TotalDistance", typeof(double), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(1000000d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPropertyUpdated));

        /// <summary>
        /// Subtracted from TotalDistance, together with SafetyRight, to get the usable distance
        /// that all fractions are measured against.
        /// </summary>
        public static DependencyProperty SafetyLeftProperty = DependencyProperty.Register("SafetyLeft", typeof(double), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(10d, FrameworkPropertyMetadataOptions.None, OnPropertyUpdated));

        public static DependencyProperty SafetyRightProperty = DependencyProperty.Register("SafetyRight", typeof(double), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(10d, FrameworkPropertyMetadataOptions.None, OnPropertyUpdated));

        /// <summary>
        /// Its callback only switches the text box's read-only state and the icon brush and never
        /// redraws. The drag and text handlers check this flag themselves.
        /// </summary>
        public static DependencyProperty NullPointIsEditableProperty = DependencyProperty.Register("NullPointIsEditable", typeof(bool), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, OnNullPointIsEditablePropertyChanged));

        /// <summary>
        /// Dragging or committing a typed null point sets this to false, and UpdateControl then
        /// stops animating the carriage.
        /// </summary>
        public static DependencyProperty Show_ActualPositionProperty = DependencyProperty.Register("Show_ActualPosition", typeof(bool), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPropertyUpdated));

        /// <summary>
        /// Chooses the 340 or 300 pixel ranges in the position and width calculations. Its callback
        /// also resizes the control and forces Show_HWEndSwitchLabel.
        /// </summary>
        public static DependencyProperty Show_EndswitchViewProperty = DependencyProperty.Register("Show_EndswitchView", typeof(bool), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, OnShow_EndswitchViewPropertyChanged));

        /// <summary>
        /// When false, UpdateControl hides both axis texts and all in-between arrows, whatever the
        /// fraction.
        /// </summary>
        public static DependencyProperty Show_NullPointProperty = DependencyProperty.Register("Show_NullPoint", typeof(bool), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, OnPropertyUpdated));

        /// <summary>
        /// UpdateControl does not read this flag or the other label, arrow, box and selection flags
        /// below, so changing one of them only triggers a redraw.
        /// </summary>
        public static DependencyProperty Show_SWEndSwitchLabelProperty = DependencyProperty.Register("Show_SWEndSwitchLabel", typeof(bool), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, OnPropertyUpdated));

        public static DependencyProperty Show_HWEndSwitchLabelProperty = DependencyProperty.Register("Show_HWEndSwitchLabel", typeof(bool), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPropertyUpdated));

        public static DependencyProperty Show_SWEndSwitchArrowsProperty = DependencyProperty.Register("Show_SWEndSwitchArrows", typeof(bool), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, OnPropertyUpdated));

        public static DependencyProperty Show_HWEndSwitchArrowsProperty = DependencyProperty.Register("Show_HWEndSwitchArrows", typeof(bool), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, OnPropertyUpdated));

        public static DependencyProperty Show_SWEndSwitchBoxProperty = DependencyProperty.Register("Show_SWEndSwitchBox", typeof(bool), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, OnPropertyUpdated));

        public static DependencyProperty Show_HWEndSwitchBoxProperty = DependencyProperty.Register("Show_HWEndSwitchBox", typeof(bool), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, OnPropertyUpdated));

        public static DependencyProperty Show_DirectionSelectionProperty = DependencyProperty.Register("Show_DirectionSelection", typeof(bool), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, OnPropertyUpdated));

        public static DependencyProperty Show_ReferencingDirectionSelectionProperty = DependencyProperty.Register("Show_ReferencingDirectionSelection", typeof(bool), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, OnPropertyUpdated));

        public static DependencyProperty Show_UsableDistanceProperty = DependencyProperty.Register("Show_UsableDistance", typeof(bool), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, OnPropertyUpdated));

        /// <summary>
        /// Decides which screen end the fraction 0 maps to, and whether PriorLength or AfterLength
        /// takes the part on the null point's forward side. Its callback also recomputes
        /// IsLeftReferencing.
        /// </summary>
        public static DependencyProperty IsLeftForwardProperty = DependencyProperty.Register("IsLeftForward", typeof(bool), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsLeftForwardChanged));

        public static DependencyProperty IsPositiveReferencingProperty = DependencyProperty.Register("IsPositiveReferencing", typeof(bool), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsPositiveReferencingChanged));

        /// <summary>
        /// Has no callback of its own. Both direction callbacks set it to IsPositiveReferencing XOR
        /// !IsLeftForward, so with both true it is true, and with IsLeftForward false it becomes
        /// false.
        /// </summary>
        public static DependencyProperty IsLeftReferencingProperty = DependencyProperty.Register("IsLeftReferencing", typeof(bool), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Plain PropertyMetadata with no callback, so changing this text, or the reference and
        /// endswitch texts below, does not redraw.
        /// </summary>
        public static DependencyProperty ForwardTextProperty = DependencyProperty.Register("ForwardText", typeof(string), typeof(RALVITIAControlSide), new PropertyMetadata("Forward"));

        public static DependencyProperty ReferenceTextProperty = DependencyProperty.Register("ReferenceText", typeof(string), typeof(RALVITIAControlSide), new PropertyMetadata("Referencing"));

        /// <summary>
        /// Used as the format string in UpdateControl, with the usable distance as argument {0}.
        /// The default "Usable" has no placeholder, so the number is not shown. Braces that do not
        /// form a valid placeholder make string.Format throw.
        /// </summary>
        public static DependencyProperty UsableTextProperty = DependencyProperty.Register("UsableText", typeof(string), typeof(RALVITIAControlSide), new FrameworkPropertyMetadata("Usable", FrameworkPropertyMetadataOptions.None, OnPropertyUpdated));

        public static DependencyProperty SWEndSwitchTextProperty = DependencyProperty.Register("SWEndSwitchText", typeof(string), typeof(RALVITIAControlSide), new PropertyMetadata("SW EndSwitch"));

        public static DependencyProperty HWEndSwitchTextProperty = DependencyProperty.Register("HWEndSwitchText", typeof(string), typeof(RALVITIAControlSide), new PropertyMetadata("HW EndSwitch"));

        public bool Show_DirectionSelection
        {
            get
            {
                return (bool)GetValue(Show_DirectionSelectionProperty);
            }
            set
            {
                SetValue(Show_DirectionSelectionProperty, value);
            }
        }

        public bool Show_ReferencingDirectionSelection
        {
            get
            {
                return (bool)GetValue(Show_ReferencingDirectionSelectionProperty);
            }
            set
            {
                SetValue(Show_ReferencingDirectionSelectionProperty, value);
            }
        }

        public double TotalDistance
        {
            get
            {
                return (double)GetValue(TotalDistanceProperty);
            }
            set
            {
                // The equality guard applies only to this CLR setter. Bindings and direct SetValue
                // calls go straight to the dependency property, so the guard here and in the other
                // double setters only saves redundant callbacks when code assigns the property.
                if (value != TotalDistance)
                {
                    SetValue(TotalDistanceProperty, value);
                }
            }
        }

        public bool NullPointIsEditable
        {
            get
            {
                return (bool)GetValue(NullPointIsEditableProperty);
            }
            set
            {
                SetValue(NullPointIsEditableProperty, value);
            }
        }

        public bool Show_UsableDistance
        {
            get
            {
                return (bool)GetValue(Show_UsableDistanceProperty);
            }
            set
            {
                SetValue(Show_UsableDistanceProperty, value);
            }
        }

        public bool Show_SWEndSwitchLabel
        {
            get
            {
                return (bool)GetValue(Show_SWEndSwitchLabelProperty);
            }
            set
            {
                SetValue(Show_SWEndSwitchLabelProperty, value);
            }
        }

        public bool Show_HWEndSwitchLabel
        {
            get
            {
                return (bool)GetValue(Show_HWEndSwitchLabelProperty);
            }
            set
            {
                SetValue(Show_HWEndSwitchLabelProperty, value);
            }
        }

        public bool Show_SWEndSwitchBox
        {
            get
            {
                return (bool)GetValue(Show_SWEndSwitchBoxProperty);
            }
            set
            {
                SetValue(Show_SWEndSwitchBoxProperty, value);
            }
        }

        public bool Show_HWEndSwitchBox
        {
            get
            {
                return (bool)GetValue(Show_HWEndSwitchBoxProperty);
            }
            set
            {
                SetValue(Show_HWEndSwitchBoxProperty, value);
            }
        }

        public bool Show_SWEndSwitchArrows
        {
            get
            {
                return (bool)GetValue(Show_SWEndSwitchArrowsProperty);
            }
            set
            {
                SetValue(Show_SWEndSwitchArrowsProperty, value);
            }
        }

        public bool Show_HWEndSwitchArrows
        {
            get
            {
                return (bool)GetValue(Show_HWEndSwitchArrowsProperty);
            }
            set
            {
                SetValue(Show_HWEndSwitchArrowsProperty, value);
            }
        }

        public bool Show_ActualPosition
        {
            get
            {
                return (bool)GetValue(Show_ActualPositionProperty);
            }
            set
            {
                SetValue(Show_ActualPositionProperty, value);
            }
        }

        public bool Show_EndswitchView
        {
            get
            {
                return (bool)GetValue(Show_EndswitchViewProperty);
            }
            set
            {
                SetValue(Show_EndswitchViewProperty, value);
            }
        }

        public bool IsLeftForward
        {
            get
            {
                return (bool)GetValue(IsLeftForwardProperty);
            }
            set
            {
                SetValue(IsLeftForwardProperty, value);
            }
        }

        public bool IsPositiveReferencing
        {
            get
            {
                return (bool)GetValue(IsPositiveReferencingProperty);
            }
            set
            {
                SetValue(IsPositiveReferencingProperty, value);
            }
        }

        public bool IsLeftReferencing
        {
            get
            {
                return (bool)GetValue(IsLeftReferencingProperty);
            }
            set
            {
                SetValue(IsLeftReferencingProperty, value);
            }
        }

        public string ForwardText
        {
            get
            {
                return (string)GetValue(ForwardTextProperty);
            }
            set
            {
                SetValue(ForwardTextProperty, value);
            }
        }

        public string ReferenceText
        {
            get
            {
                return (string)GetValue(ReferenceTextProperty);
            }
            set
            {
                SetValue(ReferenceTextProperty, value);
            }
        }

        public string SWEndSwitchText
        {
            get
            {
                return (string)GetValue(SWEndSwitchTextProperty);
            }
            set
            {
                SetValue(SWEndSwitchTextProperty, value);
            }
        }

        public string HWEndSwitchText
        {
            get
            {
                return (string)GetValue(HWEndSwitchTextProperty);
            }
            set
            {
                SetValue(HWEndSwitchTextProperty, value);
            }
        }

        public string UsableText
        {
            get
            {
                return (string)GetValue(UsableTextProperty);
            }
            set
            {
                SetValue(UsableTextProperty, value);
            }
        }

        /// <summary>
        /// Plain CLR property with no change notification. CalculateValues overwrites it on every
        /// redraw, and UpdateControl shows its absolute value in MinPositionText.
        /// </summary>
        public double PriorLength
        {
            get;
            set;
        }

        /// <summary>
        /// Set the same way as PriorLength and shown in MaxPositionText.
        /// </summary>
        public double AfterLength
        {
            get;
            set;
        }

        public double NullPosition
        {
            get
            {
                return (double)GetValue(NullPositionProperty);
            }
            set
            {
                if (value != NullPosition)
                {
                    SetValue(NullPositionProperty, value);
                }
            }
        }

        public double ActualPosition
        {
            get
            {
                return (double)GetValue(ActualPositionProperty);
            }
            set
            {
                if (value != ActualPosition)
                {
                    SetValue(ActualPositionProperty, value);
                }
            }
        }

        public double SafetyLeft
        {
            get
            {
                return (double)GetValue(SafetyLeftProperty);
            }
            set
            {
                if (value != SafetyLeft)
                {
                    SetValue(SafetyLeftProperty, value);
                }
            }
        }

        public double SafetyRight
        {
            get
            {
                return (double)GetValue(SafetyRightProperty);
            }
            set
            {
                if (value != SafetyRight)
                {
                    SetValue(SafetyRightProperty, value);
                }
            }
        }

        public bool Show_NullPoint
        {
            get
            {
                return (bool)GetValue(Show_NullPointProperty);
            }
            set
            {
                if (value != Show_NullPoint)
                {
                    SetValue(Show_NullPointProperty, value);
                }
            }
        }

        /// <summary>
        /// True only while CalculateValues runs. Every callback checks it, so the clamping writes
        /// to TotalDistance and NullPosition do not start a nested UpdateControl.
        /// </summary>
        private bool InternalChange;

        /// <summary>
        /// Set by the NullPosition callback and by rejected or blocked text entries. It makes
        /// UpdateControl rewrite the text box even while it has focus, and UpdateControl clears it
        /// again.
        /// </summary>
        private bool NullPointChanged;

        public RALVITIAControlSide()
        {
            // Creates the named elements that UpdateControl and the callbacks write to.
            InitializeComponent();
        }

        /// <summary>
        /// Full redraw, called from every property callback and from the text handlers.
        /// CalculateValues must run before RecalculatePosition: the latter divides by the usable
        /// distance, and only the clamp of TotalDistance guarantees that this is at least 10 and
        /// not zero.
        /// </summary>
        public void UpdateControl()
        {
            CalculateValues();
            RecalculatePosition();
            // Only the left margin moves the marker. The bottom margin of 43 is fixed.
            Thickness margin = new Thickness(NullPosition_CurrentX, 0.0, 0.0, 43.0);
            RALVITIANullPosition.Margin = margin;
            // The text box is overwritten here only after an outside change or a rejected entry.
            // The write further down sets it again only while the box has no keyboard focus, so
            // typed text that is not committed is kept until it is committed.
            if (NullPointChanged)
            {
                NullPositionText.Text = NullPosition.ToString("0.0", CultureInfo.InvariantCulture);
                NullPointChanged = false;
            }
            // The carriage is animated only when it is shown and off target by more than one
            // pixel, so repeated redraws at the same position do not restart the animation.
            // SnapshotAndReplace starts the new 20 ms animation from wherever a running one has
            // got to.
            if (Show_ActualPosition && Math.Abs(RALVITIASchlitten.Margin.Left - ActualPosition_CurrentX) > 1.0)
            {
                Duration duration = new Duration(new TimeSpan(0, 0, 0, 0, 20));
                // Only the horizontal margin varies. The top margin of 119 is fixed.
                ThicknessAnimation thicknessAnimation = new ThicknessAnimation(new Thickness(ActualPosition_CurrentX, 119.0, 0.0, 0.0), duration);
                RALVITIASchlitten.BeginAnimation(FrameworkElement.MarginProperty, thicknessAnimation, HandoffBehavior.SnapshotAndReplace);
            }
            // Absolute values with one decimal and the invariant culture, so 12.345 becomes "12.3"
            // with a dot whatever the user's locale.
            MinPositionText.Content = Math.Abs(PriorLength).ToString("0.0", CultureInfo.InvariantCulture);
            MaxPositionText.Content = Math.Abs(AfterLength).ToString("0.0", CultureInfo.InvariantCulture);
            RightSafetyText.Content = SafetyRight.ToString("0.0", CultureInfo.InvariantCulture);
            LeftSafetyText.Content = SafetyLeft.ToString("0.0", CultureInfo.InvariantCulture);
            // With the defaults this shows 1000000 - 10 - 10 = 999980.0, inserted where UsableText
            // has {0}.
            TotalLengthText.Content = string.Format(UsableText, (TotalDistance - SafetyLeft - SafetyRight).ToString("0.0", CultureInfo.InvariantCulture));
            // Skipped while the user is typing, so a redraw triggered elsewhere does not wipe
            // uncommitted input.
            if (!NullPositionText.IsKeyboardFocusWithin)
            {
                NullPositionText.Text = NullPosition.ToString("0.0", CultureInfo.InvariantCulture);
            }
            // Each axis text spans the part of the axis on its side of the null point plus 10.
            // With endswitch view and a fraction of 0.25, RightAxisText gets 10 + 340*0.25 = 95
            // and LeftAxisText 10 + 340*0.75 = 265, while the lines get 84.5 and 253.5.
            if (IsLeftForward)
            {
                if (Show_EndswitchView)
                {
                    RightAxisText.Width = 10.0 + Fahrweg_NullPoint_Endswitch * NullPosition_Percentage;
                    LeftAxisText.Width = 10.0 + Fahrweg_NullPoint_Endswitch * (1.0 - NullPosition_Percentage);
                    // Math.Max keeps a line at least one pixel wide when the null point reaches
                    // the end of the axis.
                    RightInbetweenLine.Width = Math.Max(1.0, MaxWidthLines_Endswitch * NullPosition_Percentage);
                    LeftInbetweenLine.Width = Math.Max(1.0, MaxWidthLines_Endswitch * (1.0 - NullPosition_Percentage));
                }
                else
                {
                    RightAxisText.Width = 10.0 + Fahrweg_NullPoint_NoEndswitch * NullPosition_Percentage;
                    LeftAxisText.Width = 10.0 + Fahrweg_NullPoint_NoEndswitch * (1.0 - NullPosition_Percentage);
                    RightInbetweenLine.Width = Math.Max(1.0, MaxWidthLines_NoEndswitch * NullPosition_Percentage);
                    LeftInbetweenLine.Width = Math.Max(1.0, MaxWidthLines_NoEndswitch * (1.0 - NullPosition_Percentage));
                }
                // A side's label is hidden once its share of the axis drops below 10%, and its
                // arrows below 5%. In this direction the left side's share is 1 - fraction.
                if (NullPosition_Percentage > 0.9 || !Show_NullPoint)
                {
                    LeftAxisText.Visibility = Visibility.Hidden;
                }
                else
                {
                    LeftAxisText.Visibility = Visibility.Visible;
                }
                if (NullPosition_Percentage < 0.1 || !Show_NullPoint)
                {
                    RightAxisText.Visibility = Visibility.Hidden;
                }
                else
                {
                    RightAxisText.Visibility = Visibility.Visible;
                }
                if (NullPosition_Percentage > 0.95 || !Show_NullPoint)
                {
                    LeftInbetweenArrow.Visibility = Visibility.Hidden;
                    LeftInbetweenArrow2.Visibility = Visibility.Hidden;
                    LeftInbetweenArrow3.Visibility = Visibility.Hidden;
                }
                else
                {
                    LeftInbetweenArrow.Visibility = Visibility.Visible;
                    // Arrow2 is made visible only outside the endswitch view. In endswitch view
                    // the Show_EndswitchView callback has hidden it, and this branch leaves it
                    // hidden.
                    if (!Show_EndswitchView)
                    {
                        LeftInbetweenArrow2.Visibility = Visibility.Visible;
                    }
                    LeftInbetweenArrow3.Visibility = Visibility.Visible;
                }
                if (NullPosition_Percentage < 0.05 || !Show_NullPoint)
                {
                    RightInbetweenArrow.Visibility = Visibility.Hidden;
                    RightInbetweenArrow2.Visibility = Visibility.Hidden;
                    RightInbetweenArrow3.Visibility = Visibility.Hidden;
                }
                else
                {
                    RightInbetweenArrow.Visibility = Visibility.Visible;
                    if (!Show_EndswitchView)
                    {
                        RightInbetweenArrow2.Visibility = Visibility.Visible;
                    }
                    RightInbetweenArrow3.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (Show_EndswitchView)
                {
                    LeftAxisText.Width = 10.0 + Fahrweg_NullPoint_Endswitch * NullPosition_Percentage;
                    RightAxisText.Width = 10.0 + Fahrweg_NullPoint_Endswitch * (1.0 - NullPosition_Percentage);
                    LeftInbetweenLine.Width = Math.Max(1.0, MaxWidthLines_Endswitch * NullPosition_Percentage);
                    RightInbetweenLine.Width = Math.Max(1.0, MaxWidthLines_Endswitch * (1.0 - NullPosition_Percentage));
                }
                else
                {
                    LeftAxisText.Width = 10.0 + Fahrweg_NullPoint_NoEndswitch * NullPosition_Percentage;
                    RightAxisText.Width = 10.0 + Fahrweg_NullPoint_NoEndswitch * (1.0 - NullPosition_Percentage);
                    LeftInbetweenLine.Width = Math.Max(1.0, MaxWidthLines_NoEndswitch * NullPosition_Percentage);
                    RightInbetweenLine.Width = Math.Max(1.0, MaxWidthLines_NoEndswitch * (1.0 - NullPosition_Percentage));
                }
                if (NullPosition_Percentage < 0.1 || !Show_NullPoint)
                {
                    LeftAxisText.Visibility = Visibility.Hidden;
                }
                else
                {
                    LeftAxisText.Visibility = Visibility.Visible;
                }
                if (NullPosition_Percentage > 0.9 || !Show_NullPoint)
                {
                    RightAxisText.Visibility = Visibility.Hidden;
                }
                else
                {
                    RightAxisText.Visibility = Visibility.Visible;
                }
                if (NullPosition_Percentage < 0.05 || !Show_NullPoint)
                {
                    LeftInbetweenArrow.Visibility = Visibility.Hidden;
                    LeftInbetweenArrow2.Visibility = Visibility.Hidden;
                    LeftInbetweenArrow3.Visibility = Visibility.Hidden;
                }
                else
                {
                    LeftInbetweenArrow.Visibility = Visibility.Visible;
                    if (!Show_EndswitchView)
                    {
                        LeftInbetweenArrow2.Visibility = Visibility.Visible;
                    }
                    LeftInbetweenArrow3.Visibility = Visibility.Visible;
                }
                if (NullPosition_Percentage > 0.95 || !Show_NullPoint)
                {
                    RightInbetweenArrow.Visibility = Visibility.Hidden;
                    RightInbetweenArrow2.Visibility = Visibility.Hidden;
                    RightInbetweenArrow3.Visibility = Visibility.Hidden;
                }
                else
                {
                    RightInbetweenArrow.Visibility = Visibility.Visible;
                    if (!Show_EndswitchView)
                    {
                        RightInbetweenArrow2.Visibility = Visibility.Visible;
                    }
                    RightInbetweenArrow3.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Clamps the inputs and derives the side lengths. If SafetyLeft and SafetyRight are 10 and
        /// TotalDistance is 5, TotalDistance becomes 30 and the usable distance 10, so a
        /// NullPosition of 15 drops to 10. With IsLeftForward, a usable distance of 100 and a null
        /// point of 30, PriorLength is 70 and AfterLength 30. The assignments go through the CLR
        /// setters, which skip values that did not change.
        /// </summary>
        private void CalculateValues()
        {
            // Suppresses the callbacks of the writes below. Because of that, the NullPosition
            // callback does not set NullPointChanged for a clamped value; the caller must already
            // have set it if the text box should show the clamped value.
            InternalChange = true;
            if (TotalDistance < SafetyLeft + SafetyRight + 10.0)
            {
                TotalDistance = SafetyLeft + SafetyRight + 10.0;
            }
            if (NullPosition < 0.0)
            {
                NullPosition = 0.0;
            }
            else if (NullPosition > TotalDistance - SafetyLeft - SafetyRight)
            {
                NullPosition = TotalDistance - SafetyLeft - SafetyRight;
            }
            if (IsLeftForward)
            {
                PriorLength = TotalDistance - SafetyLeft - SafetyRight - NullPosition;
                AfterLength = NullPosition;
            }
            else
            {
                AfterLength = TotalDistance - SafetyLeft - SafetyRight - NullPosition;
                PriorLength = NullPosition;
            }
            InternalChange = false;
        }

        /// <summary>
        /// Converts values into fractions and pixel offsets. With IsLeftForward the offset is H -
        /// 2H*fraction, so 0 maps to +H and 1 to -H. Otherwise it is 2H*fraction - H, so 0 maps to
        /// -H. With H = 340 and a fraction of 0.25 these give +170 and -170. It relies on
        /// CalculateValues having run first, so that the divisor is at least 10.
        /// </summary>
        private void RecalculatePosition()
        {
            NullPosition_Percentage = Math.Min(1.0, Math.Max(0.0, NullPosition / (TotalDistance - SafetyLeft - SafetyRight)));
            ActualPosition_Percentage = Math.Min(1.0, Math.Max(0.0, ActualPosition / (TotalDistance - SafetyLeft - SafetyRight)));
            if (IsLeftForward)
            {
                if (Show_EndswitchView)
                {
                    NullPosition_CurrentX = Math.Min(Fahrweg_NullPoint_Endswitch, Math.Max(-Fahrweg_NullPoint_Endswitch, (-(NullPosition_Percentage * Fahrweg_NullPoint_Endswitch * 2.0)) + Fahrweg_NullPoint_Endswitch));
                }
                else
                {
                    NullPosition_CurrentX = Math.Min(Fahrweg_NullPoint_NoEndswitch, Math.Max(-Fahrweg_NullPoint_NoEndswitch, (-(NullPosition_Percentage * Fahrweg_NullPoint_NoEndswitch * 2.0)) + Fahrweg_NullPoint_NoEndswitch));
                }
                ActualPosition_CurrentX = Math.Min(Fahrweg_Schlitten, Math.Max(-Fahrweg_Schlitten, (-(ActualPosition_Percentage * Fahrweg_Schlitten * 2.0)) + Fahrweg_Schlitten));
            }
            else
            {
                if (Show_EndswitchView)
                {
                    NullPosition_CurrentX = Math.Min(Fahrweg_NullPoint_Endswitch, Math.Max(-Fahrweg_NullPoint_Endswitch, (NullPosition_Percentage * Fahrweg_NullPoint_Endswitch * 2.0) - Fahrweg_NullPoint_Endswitch));
                }
                else
                {
                    NullPosition_CurrentX = Math.Min(Fahrweg_NullPoint_NoEndswitch, Math.Max(-Fahrweg_NullPoint_NoEndswitch, (NullPosition_Percentage * Fahrweg_NullPoint_NoEndswitch * 2.0) - Fahrweg_NullPoint_NoEndswitch));
                }
                ActualPosition_CurrentX = Math.Min(Fahrweg_Schlitten, Math.Max(-Fahrweg_Schlitten, (ActualPosition_Percentage * Fahrweg_Schlitten * 2.0) - Fahrweg_Schlitten));
            }
        }

        /// <summary>
        /// Inverse of RecalculatePosition. The offset is shifted and clamped to ±H, then turned
        /// back into a fraction: (H - X)/(2H) with IsLeftForward, or (X + H)/(2H) otherwise. With H
        /// = 300 and X = -60 in forward-left mode this gives 360/600 = 0.6, so NullPosition becomes
        /// 0.6 of the usable distance. Setting NullPosition fires its callback, which redraws and
        /// recomputes the offset from the value, so the marker snaps to what the value allows.
        /// </summary>
        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (!NullPointIsEditable)
            {
                return;
            }
            if (Show_EndswitchView)
            {
                NullPosition_CurrentX = Math.Min(Fahrweg_NullPoint_Endswitch, Math.Max(-Fahrweg_NullPoint_Endswitch, NullPosition_CurrentX + e.HorizontalChange));
            }
            else
            {
                NullPosition_CurrentX = Math.Min(Fahrweg_NullPoint_NoEndswitch, Math.Max(-Fahrweg_NullPoint_NoEndswitch, NullPosition_CurrentX + e.HorizontalChange));
            }
            if (IsLeftForward)
            {
                if (Show_EndswitchView)
                {
                    NullPosition_Percentage = Math.Min(1.0, Math.Max(0.0, (Fahrweg_NullPoint_Endswitch - NullPosition_CurrentX) / (Fahrweg_NullPoint_Endswitch * 2.0)));
                }
                else
                {
                    NullPosition_Percentage = Math.Min(1.0, Math.Max(0.0, (Fahrweg_NullPoint_NoEndswitch - NullPosition_CurrentX) / (Fahrweg_NullPoint_NoEndswitch * 2.0)));
                }
            }
            else if (Show_EndswitchView)
            {
                NullPosition_Percentage = Math.Min(1.0, Math.Max(0.0, (NullPosition_CurrentX + Fahrweg_NullPoint_Endswitch) / (Fahrweg_NullPoint_Endswitch * 2.0)));
            }
            else
            {
                NullPosition_Percentage = Math.Min(1.0, Math.Max(0.0, (NullPosition_CurrentX + Fahrweg_NullPoint_NoEndswitch) / (Fahrweg_NullPoint_NoEndswitch * 2.0)));
            }
            // The usable distance is read from the current properties without calling
            // CalculateValues. The redraw triggered by this assignment clamps any out-of-range
            // result.
            NullPosition = NullPosition_Percentage * (TotalDistance - SafetyLeft - SafetyRight);
            // Stops carriage animations while the null point is being edited. It also triggers a
            // second redraw if the flag was still true.
            Show_ActualPosition = false;
        }

        /// <summary>
        /// When the null point is not editable, every key is swallowed and the text is reset to the
        /// current value. Otherwise only Return commits. Commas become dots, so "12,5" parses as
        /// 12.5, but "1,000.5" becomes "1.000.5" and fails. On failure the redraw restores the
        /// stored value.
        /// </summary>
        private void NullPositionText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!NullPointIsEditable)
            {
                e.Handled = true;
                NullPointChanged = true;
                UpdateControl();
            }
            else if (e.Key == Key.Return)
            {
                try
                {
                    double nullPosition = double.Parse(NullPositionText.Text.Replace(",", "."), CultureInfo.InvariantCulture);
                    // An out-of-range entry is clamped during the redraw this triggers. If "-5" is
                    // typed, the callback sets NullPointChanged, CalculateValues sets NullPosition
                    // to 0, and the box then shows "0.0". If the parsed value equals the current
                    // one, the setter does nothing and the typed text stays as entered.
                    NullPosition = nullPosition;
                    Show_ActualPosition = false;
                }
                catch (Exception)
                {
                    NullPointChanged = true;
                    UpdateControl();
                }
            }
        }

        /// <summary>
        /// Commits the typed value when focus leaves, with the same parsing and recovery as the
        /// Return key. After Return the same text is parsed again here, and an unchanged value is
        /// ignored by the setter.
        /// </summary>
        private void NullPositionText_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!NullPointIsEditable)
            {
                e.Handled = true;
                NullPointChanged = true;
                UpdateControl();
                return;
            }
            try
            {
                double nullPosition = double.Parse(NullPositionText.Text.Replace(",", "."), CultureInfo.InvariantCulture);
                NullPosition = nullPosition;
                Show_ActualPosition = false;
            }
            catch (Exception)
            {
                NullPointChanged = true;
                UpdateControl();
            }
        }

        /// <summary>
        /// Keeps IsLeftReferencing in step, aligns the ForwardDirection element with the forward
        /// end, and redraws. Because the offset formulas flip, the marker and carriage move to the
        /// mirrored screen position for the same values.
        /// </summary>
        private static void OnIsLeftForwardChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RALVITIAControlSide ralviTiaControlSide = d as RALVITIAControlSide;
            if (ralviTiaControlSide != null)
            {
                ralviTiaControlSide.IsLeftReferencing = (ralviTiaControlSide.IsPositiveReferencing ^ !ralviTiaControlSide.IsLeftForward);
                if (ralviTiaControlSide.IsLeftForward)
                {
                    ralviTiaControlSide.ForwardDirection.HorizontalAlignment = HorizontalAlignment.Left;
                }
                else
                {
                    ralviTiaControlSide.ForwardDirection.HorizontalAlignment = HorizontalAlignment.Right;
                }
                ralviTiaControlSide.UpdateControl();
            }
        }

        /// <summary>
        /// Only IsLeftReferencing depends on this flag. It has no callback, so the redraw here is
        /// what refreshes the view.
        /// </summary>
        private static void OnIsPositiveReferencingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RALVITIAControlSide ralviTiaControlSide = d as RALVITIAControlSide;
            if (ralviTiaControlSide != null)
            {
                ralviTiaControlSide.IsLeftReferencing = (ralviTiaControlSide.IsPositiveReferencing ^ !ralviTiaControlSide.IsLeftForward);
                ralviTiaControlSide.UpdateControl();
            }
        }

        /// <summary>
        /// Runs for every change to NullPosition from outside CalculateValues: bindings, the drag
        /// handler and the text handlers. It marks the text box for overwriting before redrawing.
        /// Dispatcher.Invoke runs the delegate synchronously on the control's dispatcher.
        /// </summary>
        private static void OnNullPositionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RALVITIAControlSide ralviTiaControlSide = d as RALVITIAControlSide;
            if (!ralviTiaControlSide.InternalChange)
            {
                ralviTiaControlSide.Dispatcher.Invoke(delegate
                {
                    ralviTiaControlSide.NullPointChanged = true;
                    ralviTiaControlSide.UpdateControl();
                });
            }
        }

        /// <summary>
        /// Shared callback for most properties. It only redraws, and it skips changes made while
        /// CalculateValues is clamping.
        /// </summary>
        private static void OnPropertyUpdated(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RALVITIAControlSide ralviTiaControlSide = d as RALVITIAControlSide;
            if (!ralviTiaControlSide.InternalChange)
            {
                ralviTiaControlSide.Dispatcher.Invoke(delegate
                {
                    ralviTiaControlSide.UpdateControl();
                });
            }
        }

        /// <summary>
        /// Switches between the RALVITIANullPoint and RALVITIANullPointInactive brushes. Both must be
        /// findable as resources from this control, or FindResource throws.
        /// </summary>
        private static void OnNullPointIsEditablePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RALVITIAControlSide ralviTiaControlSide = d as RALVITIAControlSide;
            if (!ralviTiaControlSide.InternalChange)
            {
                ralviTiaControlSide.Dispatcher.Invoke(delegate
                {
                    // Dependency property callbacks run only on a change of value, so with the
                    // default true this code first runs when the property is set to false.
                    if (ralviTiaControlSide.NullPointIsEditable)
                    {
                        ralviTiaControlSide.NullPositionText.IsReadOnly = false;
                        ralviTiaControlSide.NullPointIcon.Fill = (Brush)(DrawingBrush)ralviTiaControlSide.FindResource("RALVITIANullPoint");
                    }
                    else
                    {
                        ralviTiaControlSide.NullPositionText.IsReadOnly = true;
                        ralviTiaControlSide.NullPointIcon.Fill = (Brush)(DrawingBrush)ralviTiaControlSide.FindResource("RALVITIANullPointInactive");
                    }
                });
            }
        }

        /// <summary>
        /// Sets the overall width, the pseudo carriage and the Arrow2 visibility directly, without
        /// calling UpdateControl. A redraw follows only if the forced Show_HWEndSwitchLabel value
        /// differs from its previous one, through that property's callback. Any value set earlier
        /// for Show_HWEndSwitchLabel is overwritten here.
        /// </summary>
        private static void OnShow_EndswitchViewPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RALVITIAControlSide ralviTiaControlSide = d as RALVITIAControlSide;
            if (!ralviTiaControlSide.InternalChange)
            {
                ralviTiaControlSide.Dispatcher.Invoke(delegate
                {
                    if (ralviTiaControlSide.Show_EndswitchView)
                    {
                        ralviTiaControlSide.PseudoSchlitten.Visibility = Visibility.Hidden;
                        ralviTiaControlSide.RightInbetweenArrow2.Visibility = Visibility.Hidden;
                        ralviTiaControlSide.LeftInbetweenArrow2.Visibility = Visibility.Hidden;
                        ralviTiaControlSide.RALVITIA.Width = 492.0;
                        ralviTiaControlSide.Show_HWEndSwitchLabel = true;
                    }
                    else
                    {
                        ralviTiaControlSide.PseudoSchlitten.Visibility = Visibility.Visible;
                        ralviTiaControlSide.RightInbetweenArrow2.Visibility = Visibility.Visible;
                        ralviTiaControlSide.LeftInbetweenArrow2.Visibility = Visibility.Visible;
                        ralviTiaControlSide.RALVITIA.Width = 462.0;
                        ralviTiaControlSide.Show_HWEndSwitchLabel = false;
                    }
                });
            }
        }

        /// <summary>
        /// Toggling goes through the dependency property, so its callback recomputes
        /// IsLeftReferencing and redraws, and a two-way binding passes the new value back to the
        /// source.
        /// </summary>
        private void ReferencingDirection_Click(object sender, RoutedEventArgs e)
        {
            IsPositiveReferencing = !IsPositiveReferencing;
        }

        /// <summary>
        /// Each toggle runs OnIsLeftForwardChanged, which mirrors the axis and redraws.
        /// </summary>
        private void Direction_Click(object sender, RoutedEventArgs e)
        {
            IsLeftForward = !IsLeftForward;
        }

        /// <summary>
        /// Same effect as ReferencingDirection_Click, for a mouse press instead of a button click.
        /// </summary>
        private void ReferencingDirection_MouseDown(object sender, MouseButtonEventArgs e)
        {
            IsPositiveReferencing = !IsPositiveReferencing;
        }

        /// <summary>
        /// Same effect as Direction_Click, for a mouse press.
        /// </summary>
        private void Direction_MouseDown(object sender, MouseButtonEventArgs e)
        {
            IsLeftForward = !IsLeftForward;
        }
    }
}
