using System;
using System.Collections.Generic;
using item.FenriVo.Interop.DataWrapper;
using Item.Ralvitia.ObjectService;

namespace item.FenriVo.Interop.DataDefinition
{
    /// <summary>
    /// Service class for describing KNXObjects and their value ranges
    /// </summary>
    public class ObjectDescriber
    {
        private readonly ServiceInterface _serviceInterface;
        private readonly IObjectService _objectService;
        /// <summary>
        /// Holds one definition per target object. Initialize iterates these values.
        /// </summary>
        private readonly Dictionary<ComObjectType, RangeDefinition> _definitions = new Dictionary<ComObjectType, RangeDefinition>();

        /// <summary>
        /// Index mapping object identifiers to definitions depending on that object.
        /// </summary>
        private readonly Dictionary<ComObjectType, List<RangeDefinition>> _index = new Dictionary<ComObjectType, List<RangeDefinition>>();
        /// <summary>
        /// Holds the target ids whose ranges are being applied at this moment. It is empty whenever
        /// no refresh is running.
        /// </summary>
        private ISet<ComObjectType> _refreshingObjects = new HashSet<ComObjectType>();


        /// <summary>
        /// The constructor only registers the definitions and builds the index. No range reaches a
        /// wrapper until Initialize runs or a dependency changes.
        /// </summary>
        public ObjectDescriber(ServiceInterface serviceInterface, IObjectService objectService)
        {
            _serviceInterface = serviceInterface;
            _objectService = objectService;

            // AddDefinitions must run before BuildIndex, because the index is built from the
            // dependencies that the definitions declare.
            AddDefinitions();
            BuildIndex();
        }

        /// <summary>
        /// Performs initial update of all listed definitions
        /// </summary>
        public void Initialize()
        {
            // Evaluates every definition once, dependent ones included, using the object values
            // current at the time of the call.
            foreach (var definition in _definitions.Values)
            {
                ApplyDefinition(definition);
            }
        }

        /// <summary>
        /// Registers one range per target object; a target may appear only once. Bounds are
        /// lambdas, so they are evaluated each time the definition is applied, not here. For
        /// example, with HeatingManipulationFactor at 2, PIDSetpoint gets 0.003 * 2 = 0.006 to
        /// 2121320.34 * 2 = 4242640.68.
        /// </summary>
        private void AddDefinitions()
        {
            // Heating: object 1
            // Value Hysteresis Kp in percent
            AddRangeDefinition(ComObjectType.HeatingValueHysteresisKp)     // 570
            .WithMinimum(() => 0)
            .WithMaximum(() => 32000);

            // Value Hysteresis Max in percent
            AddRangeDefinition(ComObjectType.HeatingValueHysteresisMax)    // 571
            .WithMinimum(() => 0)
            .WithMaximum(() => 32000);

            // Heating Extended (T3, T4)
            // Heating Manipulation Factor
            AddRangeDefinition(ComObjectType.HeatingManipulationFactor)    // 716
            .WithMinimum(() => 0)
            .WithMaximum(() => 10);

            // Heating Position Valve Last FC44
            AddRangeDefinition(ComObjectType.HeatingPositionValveLast)     // 436
            .WithMinimum(() => 1)
            .WithMaximum(() => 127);


            // Heating & Cooling
            // Heating/Coll. Sum Setpoint Temperature FC9
            AddRangeDefinition(ComObjectType.HeatCoolSumSetpointTemperature) // 437
            .WithMinimum(() => -180)
            .WithMaximum(() => 180);

            // Room Temperature C20
            AddRangeDefinition(ComObjectType.RoomTempC20)  // 73
            .WithMinimum(() => 0)
            .WithMaximum(() => 300000);

            // PID Controller: object 4 - 7
            // PID Setpoint (-, *) [-. *lx] FC84
            AddRangeDefinition(ComObjectType.PIDSetpoint)  // 354
            .WithMinimum(() => 0.003 * GetValue(ComObjectType.HeatingManipulationFactor))
            .WithMaximum(() => 2121320.34 * GetValue(ComObjectType.HeatingManipulationFactor))
            .WithDependency(ComObjectType.HeatingManipulationFactor);

            // PID Actual Value (-, *) [-. *lx] FC84
            AddRangeDefinition(ComObjectType.PIDActualValue)   // 355
            .WithMinimum(() => 0.003 * GetValue(ComObjectType.HeatingManipulationFactor))
            .WithMaximum(() => 2121320.34 * GetValue(ComObjectType.HeatingManipulationFactor))
            .WithDependency(ComObjectType.HeatingManipulationFactor);

            // PID Output Value (-, %)
            AddRangeDefinition(ComObjectType.PIDOutputValue)   // 356
            .WithMinimum(() => 0.003 * GetValue(ComObjectType.HeatingManipulationFactor))
            .WithMaximum(() => 2121320.34 * GetValue(ComObjectType.HeatingManipulationFactor))
            .WithDependency(ComObjectType.HeatingManipulationFactor);

            // PID System Deviation (-, *) [-. *x]
            AddRangeDefinition(ComObjectType.PIDSystemDeviation) // 357
            .WithMinimum(() => 0.003 * GetValue(ComObjectType.HeatingManipulationFactor))
            .WithMaximum(() => 2121320.34 * GetValue(ComObjectType.HeatingManipulationFactor))
            .WithDependency(ComObjectType.HeatingManipulationFactor);

            // PID Proportional Component in percent
            AddRangeDefinition(ComObjectType.PIDProportionalComponent)     // 350
            .WithMinimum(() => 0)
            .WithMaximum(() => 50000);

            // PID Integral Component in percent
            AddRangeDefinition(ComObjectType.PIDIntegralComponent) // 351
            .WithMinimum(() => 0)
            .WithMaximum(() => 50000);

            // PID Derivative Component in percent
            AddRangeDefinition(ComObjectType.PIDDerivativeComponent)   // 352
            .WithMinimum(() => 0)
            .WithMaximum(() => 50000);

            // PID Output Value (Signal, Cycle time) '%' [0.1 % / 1 % / 2 % / 5 %]
            AddRangeDefinition(ComObjectType.PIDOutputValueSignalCycletime)    // 353
            .WithMinimum(() => 0)
            .WithMaximum(() => 50000);

            // Time-Pulse Power-Pulse 1 control variable FC48
            AddRangeDefinition(ComObjectType.TimePulsePower)   // 44
            .WithMinimum(() => 0.05)
            .WithMaximum(() => 32.0);

            // Time cycle FC48
            AddRangeDefinition(ComObjectType.TimeCycle)    // 45
            .WithMinimum(() => 0.1)
            .WithMaximum(() => 100);

            // Switch-On Delay Timer FC47
            AddRangeDefinition(ComObjectType.SwitchDelayTimer) // 104
            .WithMinimum(() => 0.01)
            .WithMaximum(() => 4096);

            // fenriVo specific countdown function
            AddRangeDefinition(ComObjectType.CountdownFunction)    //105
            .WithMinimum(() => 0.21)
            .WithMaximum(() => 853.61);

            // Curve control variable FC48
            AddRangeDefinition(ComObjectType.CurveControlVariable) // 364
            .WithMinimum(() => 0.21)
            .WithMaximum(() => 50);

            // external temperature
            AddRangeDefinition(ComObjectType.ExternalTemp) // 146
            .WithMinimum(() => 0)
            .WithMaximum(() => 64);

            // external temperature forecast
            AddRangeDefinition(ComObjectType.ExternalTempForecast) // 154 
            .WithMinimum(() => 0);

            // external temperature representative value
            AddRangeDefinition(ComObjectType.ExternalTempRepValue) // 156
            .WithMaximum(() => 0);

            // room device room temperature setpoint offset
            AddRangeDefinition(ComObjectType.RoomDeviceTempSetpointOffset) // 152  
            .WithMinimum(() => 0)
            .WithMaximum(() => 100000);

            // Limit Value for heating operation mode off FC16/FC28
            AddRangeDefinition(ComObjectType.LimitValueHeatingOperationOff)    // 20
            .WithMinimum(() => 0.0312)
            .WithMaximum(() => 0.2);

            // Solar thermal energy sensor FC 50
            AddRangeDefinition(ComObjectType.SolarThermalEnergy)   // 24
            .WithMinimum(() => 1)
            .WithMaximum(() => 16.0f);

            // external temperature- outdoors
            AddRangeDefinition(ComObjectType.ExternalTemperatureOutdoor)   // 25
            .WithMinimum(() => 1)
            .WithMaximum(() => 16.0f);

            AddRangeDefinition(ComObjectType.ExternalTempOutdoorSensor) // 26
            .WithMinimum(() => 1)
            .WithMaximum(() => 64);

            // Channel I Internal Point in percent FC13
            AddRangeDefinition(ComObjectType.Channel1IntOutPoint)  // 456
            .WithMinimum(() => -100)
            .WithMaximum(() => 100);

            // Channel I Internal Prop Band in percent FC13
            AddRangeDefinition(ComObjectType.Channel1IntPropBand)  // 457
            .WithMinimum(() => 1)
            .WithMaximum(() => 100);

            // Channel I External Point in percent
            AddRangeDefinition(ComObjectType.Channel1ExtOutPoint)  // 458
            .WithMinimum(() => -100)
            .WithMaximum(() => 100);

            // Channel I External Prop Band in percent
            AddRangeDefinition(ComObjectType.Channel1ExtPropBand)  // 459
            .WithMinimum(() => 1)
            .WithMaximum(() => 100);

            // Channel II Internal Point in percent
            AddRangeDefinition(ComObjectType.Channel2IntOutPoint)  // 460
            .WithMinimum(() => -100)
            .WithMaximum(() => 100);

            // Channel II Internal Prop Band in percent
            AddRangeDefinition(ComObjectType.Channel2IntPropBand)  // 461
            .WithMinimum(() => 1)
            .WithMaximum(() => 100);

            // CCF Level Trigger Threshold in percent
            AddRangeDefinition(ComObjectType.CCFLevelTriggerThreshold) // 1282
            .WithMinimum(() => 0)
            .WithMaximum(() => 1000);

            // Analog Output 1 (0/20) FC85/Analog Level Input FC74/AI Scaled Output FC86/More FC48 /Switch FC27 /Time Control FC48
            const int defaultAnalogMinimum = 0;
            // Both defaults are 0, so an unlisted usage gives a range of 0 to 0.
            const int defaultAnalogMaximum = 0;
            // Maps an analog output usage code to its lower bound. For example, usage 3 gives 0.06
            // and usage 8 gives 20. Any code that is not listed falls back to
            // defaultAnalogMinimum.
            Func<int, double> analogOutputMinimum = usage => usage == 1 || usage == 2 ? 1 :
                                                             usage == 3 || usage == 4 || usage == 5 || usage == 6 || usage == 7 ? .06 :
                                                             usage == 8 ? 20 :
                                                             usage == 11 || usage == 12 ? 1 :
                                                             usage == 13 ? 10 :
                                                             defaultAnalogMinimum;

            // Maps the same usage codes to upper bounds, so usage 3 pairs with 14.14 and usage 8
            // with 512. Unlisted codes fall back to defaultAnalogMaximum.
            Func<int, double> analogOutputMaximum = usage => usage == 1 || usage == 2 ? 500 :
                                                             usage == 3 || usage == 4 || usage == 5 || usage == 6 || usage == 7 ? 14.14 :
                                                             usage == 8 ? 512 :
                                                             usage == 11 || usage == 12 ? 256 :
                                                             usage == 13 ? 1000 :
                                                             defaultAnalogMaximum;

            // Analog Output 1 (0/20) : Output Minimum [* / lx / *x] FC48
            AddRangeDefinition(ComObjectType.AnalogOutput1Min) // 1068
            .WithMinimum(() => analogOutputMinimum((int)GetValue(ComObjectType.AnalogOutput1Usage)))
            .WithMaximum(() => analogOutputMaximum((int)GetValue(ComObjectType.AnalogOutput1Usage)))
            .WithDependency(ComObjectType.AnalogOutput1Usage);

            // Analog Output 1 (0/20) : Output Maximum [* / lx / *x] FC48
            AddRangeDefinition(ComObjectType.AnalogOutput1Max) // 1069
            .WithMinimum(() => analogOutputMinimum((int)GetValue(ComObjectType.AnalogOutput1Usage)))
            .WithMaximum(() => analogOutputMaximum((int)GetValue(ComObjectType.AnalogOutput1Usage)))
            .WithDependency(ComObjectType.AnalogOutput1Usage);

            // Analog Output 1 (0/20) : Output Minimum Analog (0 - 10 V) FC48
            AddRangeDefinition(ComObjectType.AnalogOutput1MinAnalog)   // 1070
            .WithMinimum(() => 0)
            .WithMaximum(() => 10);

            // Analog Output 1 (0/20) : Output Maximum Analog (0 - 10 V) FC48
            AddRangeDefinition(ComObjectType.AnalogOutput1MaxAnalog)   // 1071
            .WithMinimum(() => 0)
            .WithMaximum(() => 10);

            // Value inclination
            AddRangeDefinition(ComObjectType.ValueInclinationSignedFloat)  // 332
            .WithMinimum(() => 0)
            .WithMaximum(() => 100);

            // Value inclination - auxiliary object
            AddRangeDefinition(ComObjectType.ValueInclinationSignedFloatAuxiliary) // 392
            .WithMinimum(() => -10000)
            .WithMaximum(() => 10000);

            // Dimming control variable
            AddRangeDefinition(ComObjectType.DimmingControlVariable)   // 1032
            .WithMinimum(() => -10.56)
            .WithMaximum(() => 10.56);

            // Blind: Relative/Absolute Position FC37
            AddRangeDefinition(ComObjectType.BlindRelativeAbsolutePosition)    // 1057
            .WithMinimum(() => 0)
            .WithMaximum(() => 10);

            // Value incline - Output 2
            AddRangeDefinition(ComObjectType.ValueInclineOutput2)  // 333
            .WithMinimum(() => 0)
            .WithMaximum(() => 100);

            // Dimming control variable - Output 2
            AddRangeDefinition(ComObjectType.DimmingControlVariableOutput2)    // 1033
            .WithMinimum(() => -10.56)
            .WithMaximum(() => 10.56);

            // Value incline - Output 3
            AddRangeDefinition(ComObjectType.ValueInclineOutput3)  // 334
            .WithMinimum(() => 0)
            .WithMaximum(() => 100);

            // Dimming control variable - Output 3
            AddRangeDefinition(ComObjectType.DimmingControlVariableOutput3)    // 1034
            .WithMinimum(() => -10.56)
            .WithMaximum(() => 10.56);

            // Setpoint (Absolut) FC17/FC18/FC29
            AddRangeDefinition(ComObjectType.SetpointAbsolute) // 53
            .WithMinimum(() => -10)
            .WithMaximum(() => 10);

            // Limit Value for operation mode off FC16
            AddRangeDefinition(ComObjectType.LimitOperationOffFloatValue)  // 54
            .WithMinimum(() => 0)
            .WithMaximum(() => 10);

            // External temperature prognosis for heating function FC16
            AddRangeDefinition(ComObjectType.ExternalTempPrognosisHeating) // 52
            .WithMinimum(() => 0.21)
            .WithMaximum(() => 50);

            // Value after mapping (DPST-212-1008) [Start/Ende [% / *x] FC45
            AddRangeDefinition(ComObjectType.ValueAfterMappingStartEnd) // 181
            .WithMinimum(() => 0);

            // Value before mapping (DPST-212-1008) [Start/Ende [% / *x] FC45
            AddRangeDefinition(ComObjectType.ValueBeforeMappingStartEnd) //179
            .WithMaximum(() => 0);

            // Value inclination Start/Ende
            AddRangeDefinition(ComObjectType.ValueInclineStartEnd) // 183
            .WithMinimum(() => 0)
            .WithMaximum(() => 9830.25);

            // Offset/Factor [% / *x] FC76
            AddRangeDefinition(ComObjectType.OffsetFactor) // 132
            .WithMinimum(() => 0)
            .WithMaximum(() => 5000);

            // Offset in percent [% / *x]
            AddRangeDefinition(ComObjectType.OffsetPercent)    // 133
            .WithMinimum(() => -150)
            .WithMaximum(() => 150);

            // Checkback Time in seconds FC71
            AddRangeDefinition(ComObjectType.CheckbackTime)    // 174
            .WithMinimum(() => 1)
            .WithMaximum(() => 100000);

            // Absolute Checkback in celsius FC71
            AddRangeDefinition(ComObjectType.AbsoluteCheckback)    // 172
            .WithMinimum(() => -100000)
            .WithMaximum(() => -1);

            // Value Start/End [% / *x]
            AddRangeDefinition(ComObjectType.ValueStartEnd)    // 176
            .WithMinimum(() => 0)
            .WithMaximum(() => 9830.25);

            // Forced Operation Threshold % FC37
            AddRangeDefinition(ComObjectType.ForcedOperationThreshold) // 811
            .WithMinimum(() => 0)
            .WithMaximum(() => 65535);

            // Dynamic Valve Protection Threshold Time FC49
            AddRangeDefinition(ComObjectType.DynamicValveProtectionThreshold)  // 809
            .WithMinimum(() => 0)
            .WithMaximum(() => 60000);

            // Loop time for Analog control FC48
            AddRangeDefinition(ComObjectType.LoopTimeAnalogControl)    // 855
            .WithMinimum(() => 1)
            .WithMaximum(() => 127);

            // CCF Switch and Control Function Manipulation Factor
            AddRangeDefinition(ComObjectType.CCFSwitchControlManipulation) // 887
            .WithMinimum(() => 0)
            .WithMaximum(() => 126);

            // CCF Timer Interval (coded) FC42 
            AddRangeDefinition(ComObjectType.CCFTimerInterval) // 120
            .WithMinimum(() => 0)
            .WithMaximum(() => 1000000);

            // Colour temperature scaling temperature matching point (1) FC43 
            AddRangeDefinition(ComObjectType.ColourTempScalTempMatPoint1) // 121
            .WithMinimum(() => -1000000)
            .WithMaximum(() => 0);

            // CCF Timer Interval two byte float NC 1108 FC42
            AddRangeDefinition(ComObjectType.CCFTimerInterval2NC1108)  // 362
            .WithMinimum(() => 0)
            .WithMaximum(() => 1000000);

            // Maximum value of a CCF in percent FC42
            AddRangeDefinition(ComObjectType.MaxCCFPercent)    // 122
            .WithMinimum(() => 0)
            .WithMaximum(() => 100);

            // AHU Cyclic Transmit Time Interval FC39
            AddRangeDefinition(ComObjectType.AHUCyclicTrasmitTimeInterval) // 1341
            .WithMinimum(() => 0)
            .WithMaximum(() => 200);

            // AHU Differential Pressure FC39
            AddRangeDefinition(ComObjectType.AHUDifferentialPressure)  // 1139
            .WithMinimum(() => 20)
            .WithMaximum(() => 150);

            // AHU Pressure Measurement Range FC39
            AddRangeDefinition(ComObjectType.AHUPressureMeasurementRange)  // 1140
            .WithMinimum(() => 20)
            .WithMaximum(() => 150);

            // Ventilation control variable FC38
            AddRangeDefinition(ComObjectType.VentilationControlVariable)   // 257
            .WithMinimum(() => 10)
            .WithMaximum(() => 1000);

            // Sunblind: Lamella Movement Time
            AddRangeDefinition(ComObjectType.SunblindLamellaMovementTime)  // 1440
            .WithMinimum(() => 0)
            .WithMaximum(() => 300000);

            // Sunblind: Blind Movement Time
            AddRangeDefinition(ComObjectType.SunblindBlindMovementTime)    // 1445
            .WithMinimum(() => 0)
            .WithMaximum(() => 300000);

            // Sunblind: Second Blind Movement Time (only 1 bit actuator)
            AddRangeDefinition(ComObjectType.SunblindSecondBlindMovementTime)  // 1442
            .WithMinimum(() => 0)
            .WithMaximum(() => 300000);
        }

        /// <summary>
        /// Builds a dictionary of all COM objects that are used to calculate ranges
        /// and all definitions that depend on them. This map is used to efficiently 
        /// refresh value ranges in response to changes of the utilized COM objects.
        /// </summary>
        private void BuildIndex()
        {
            // Definitions without dependencies never enter the index. Their fixed bounds are set
            // only by Initialize.
            foreach (var definition in _definitions.Values)
            {
                foreach (var id in definition.Dependencies)
                {
                    // The first dependent for an id creates that id's list. For example, every PID
                    // definition depending on HeatingManipulationFactor ends up in the same list.
                    if (!_index.TryGetValue(id, out List<RangeDefinition> dependents))
                    {
                        dependents = new List<RangeDefinition>();
                        _index.Add(id, dependents);
                    }

                    dependents.Add(definition);
                }
            }
        }

        /// <summary>
        /// Uses the defintion to evaluate and applies the current range to the target wrapper
        /// </summary>
        private void ApplyDefinition(RangeDefinition definition)
        {
            var wrapper = _serviceInterface.GetDoubleWrapper(definition.TargetId);
            // Targets that have no double wrapper are skipped without error.
            if (wrapper != null)
            {
                // A null calculation leaves that bound on the wrapper unchanged. For example,
                // ExternalTempForecast sets only a minimum and ExternalTempRepValue sets only a
                // maximum.
                if (definition.MinimumCalculation != null)
                {
                   wrapper.SetFrontendMinimum(definition.MinimumCalculation());
                }
                if (definition.MaximumCalculation != null)
                {
                    wrapper.SetFrontendMaximum(definition.MaximumCalculation());
                }
            }    
        }

        /// <summary>
        /// Reapplies only the definitions that declared the changed object as a dependency. Changes
        /// to objects that are not in the index are ignored.
        /// </summary>
        private void ObjectChanged(ObjectService sender, ComObjectValue comObject)
        {
            if (_index.TryGetValue(comObject.ID, out List<RangeDefinition> dependents))
            {
                foreach (var definition in dependents)
                {
                    // Skips a target that is already being refreshed. If setting a bound on a
                    // wrapper raises another change for the same target, this stops the apply from
                    // re-entering itself.
                    if (!_refreshingObjects.Contains(definition.TargetId))
                    {
                        try
                        {
                            _refreshingObjects.Add(definition.TargetId);
                            ApplyDefinition(definition);
                        }
                        finally
                        {
                            // Removing the target in finally keeps it from staying locked if
                            // ApplyDefinition throws. Otherwise that target would never refresh
                            // again.
                            _refreshingObjects.Remove(definition.TargetId);
                        }
                    }
                }
            }
        }

        private RangeDefinition AddRangeDefinition(ComObjectType targetId)
        {
            var result = new RangeDefinition { TargetId = targetId };
            // Dictionary.Add throws on a duplicate key, so registering the same target twice fails
            // during construction.
            _definitions.Add(targetId, result);
            return result;
        }

        /// <summary>
        /// The value is read when a bound lambda runs, not when it is registered. Callers that cast
        /// the result to int drop any fraction, so a usage of 3.7 becomes 3.
        /// </summary>
        private double GetValue(ComObjectType objectId)
        {
            var result = _objectService.GetComObjectValue<double>(objectId);
            return result;
        }
    }

    /// <summary>
    /// Describes one target's range: the target id, the objects it depends on, and optional minimum
    /// and maximum lambdas. A null lambda means that bound is not set.
    /// </summary>
    public class RangeDefinition
    {
        /// <summary>
        /// Gets the object, that the defintion describes
        /// </summary>
        public ComObjectType TargetId { get; set; }

        /// <summary>
        /// Ids that trigger a recompute of this definition. Being a set, duplicate ids collapse.
        /// The set is read only by BuildIndex during construction, so ids added later are not
        /// indexed.
        /// </summary>
        public ISet<ComObjectType> Dependencies { get; } = new HashSet<ComObjectType>();

        /// <summary>
        /// Gets the function to use when calculating the minimum value dynamically        
        /// </summary>
        public Func<double> MinimumCalculation { get; set; }

        /// <summary>
        /// Gets the function to use when calculating the maximum value dynamically
        /// </summary> 
        public Func<double> MaximumCalculation { get; set; }
    }
}
