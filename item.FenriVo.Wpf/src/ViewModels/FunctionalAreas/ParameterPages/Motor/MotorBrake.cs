/*
 * Keeps a boolean automatic-brake switch in step with the numeric AutomaticBrake model value in
 * both directions. Model changes update the flag through a PropertyChanged subscription, and flag
 * changes are written back to the model in OnPropertyChanged.
 */
using System;
using System.Linq.Expressions;
using LanriRen.AFW.Shared;
using item.FenriVo.Models.DataObjects;
using item.FenriVo.Models.Parameters.Motor;
using item.FenriVo.Services;
using item.FenriVo.Wpf;
using item.FenriVo.Translation;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Motor
{
  public class MotorBrake : FunctionalPage
  {
    private bool _hasAutomaticBrake;

    public bool HasAutomaticBrake
    {
      get { return _hasAutomaticBrake; }
      set
      {
        // The assignment inside the comparison stores the new value and compares it with the old
        // one. Assigning an equal value raises nothing, which ends the loop between model updates
        // and the write-back.
        if (_hasAutomaticBrake != (_hasAutomaticBrake = value))
        {
            OnPropertyChanged(() => HasAutomaticBrake);

        }
      }
    }
    public new item.FenriVo.Models.Parameters.Motor.MotorBrake Model { get { return (item.FenriVo.Models.Parameters.Motor.MotorBrake)base.Model; } }

    public MotorBrake(IServiceInterface service) :base(service.GetMotorBrake())
    {
      VisibilityMode = VisibilityMode.Expert;
      Title = new TranslatedString("Title_MotorBrake");
      HelpResource = "MotorMotorBrakeHelp";
      
      // This runs before the subscription; the flag then matches the model, so the notification it
      // may raise writes nothing back.
      HasAutomaticBrake = Model.AutomaticBrake.Value > 0;
      Model.AutomaticBrake.PropertyChanged += AutomaticBrakePropertyChanged;
    }

    private void AutomaticBrakePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // The property name is matched as a plain string, so only changes to Value refresh the
        // flag.
        if (e.PropertyName == "Value")
        {
            HasAutomaticBrake = Model.AutomaticBrake.Value > 0;
        }
    }

    protected override void OnPropertyChanged(PropertyName property)
    {
      // Only a flag that disagrees with the model is written: turning the brake on writes 0.1 s
      // (1000 in the controller), a nonzero value the model already holds (e.g. 0.025 s from the
      // device) is kept.
      if (property.Equals<bool>(() => HasAutomaticBrake) && HasAutomaticBrake != Model.AutomaticBrake.Value > 0)
      {
          Model.AutomaticBrake.Value = HasAutomaticBrake ? 0.1 : 0;
      }
      base.OnPropertyChanged(property);
    }
  }
}
