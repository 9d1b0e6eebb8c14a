/*
 * Builds the unit conversion factors that a drive controller uses for its CAN and Profibus
 * register groups, and registers metadata for each ComObjectType. Position, speed and acceleration
 * factors are integer numerator/divisor pairs made from the gear reduction, the feed constant, the
 * CANABTRIEB value and a decimal-place count, then cut down by Reduce. SetDefaultCANFactorGroup
 * writes fixed-decimal defaults through WriteComObject. SetCANFactorGroup recomputes from values
 * already held in ComObjects, stores the results locally and raises events. WriteCANFactorGroup
 * then sends the stored objects. The Profibus helpers turn a decimal feed constant into a
 * fraction, write it and read it back, and AddComObject sorts each type into a register kind by
 * its numeric range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using USBIOCOMLib;
using log4net;

namespace Item.Ralvitia.ObjectService
{
    public partial class ObjectService : IObjectService, IDisposable
    {
        private const int MAXCATEGORIES = 16;
        private const int MAXOBJECTS = 128 + 256 + 64 + 2 + 1;  //451
        public const int MAXPOSITIONS = 268;

        /// <summary>
        /// Volatile, so a write from one thread is seen by readers on another thread without a
        /// lock; the same holds for StopThread and IsUpdatingInhibited.
        /// </summary>
        private volatile MessfahrtStep MessfahrtState;
        private volatile bool AbortMessfahrt;

        private bool MovementActive = false;
        private double Drehmoment = 0.0;
        private double Anfahrmoment = 0.0;
        private double MessfahrtSpeed = 0.0;
        private int AnfahrmomentTimer = 0;
        private double LastActualSpeed = 0.0;
        private int LastInputs = 0;
        private int SollDrehmoment = 0;
        private int SchleppfehlerFilterzeit = 0;

        private ComStatus _ComStatus = ComStatus.INITCOMPLETE;     //ComStatus
        private ComDeviceType _ComDevice;                          //always type Controller
        private MovementStatus _MovementStatus;                            //Q_Antrieb                     IDLE
        private MovementMode _MovementMode;                                //Q_Mode                        speedcontrol
        private string _Name = "";

        internal PelmeliaConnection Connection;

        private bool ShouldLoadAllComObjectsOnConnection = false;
        private bool VerticalDirection = false;
        private int DownloadLineCnt = 0;
        private bool FirmwareDownloadActive = false;
        private bool DownloadCancelled = false;
        private DateTime LastDrehmomentCheck = DateTime.UtcNow;
        private DateTime LastUpdateMovement = DateTime.UtcNow;
        private DateTime LastUpdateConnection = DateTime.UtcNow;
        private DateTime LastSubscriptionUpdate = DateTime.UtcNow;
        private DateTime LastAlwaysReadUpdate = DateTime.UtcNow;
        private Thread ParametrierThread;
        private volatile bool StopThread = false;
        private int ConnectionAttempts = 0;
        private const int MaxConnectionAttempts = 3;
        private ComDeviceType LastTriedDevice = ComDeviceType.NONE;
        private volatile bool IsUpdatingInhibited;
        private int NextUpdatedSubscribedComObject;
        private bool SubscribedToTelegram;
        private bool DisableBusSystemsAfterReset = false;

        private bool disposedValue;

        /// <summary>
        /// Cancels common factors of a fraction in place, first all shared twos, then shared odd
        /// factors. Example: 12/18 halves once to 6/9, idx starts at 6, i=3 divides both to 2/3 and
        /// idx to 2, so the loop ends with 2/3.
        /// </summary>
        private void Reduce(ref int Num, ref int Div)
        {
            //scale is somewhere 1 but not 0..1
            while ((Num & 1) == 0 && (Div & 1) == 0)
            {
                Num = Num >> 1;
                Div = Div >> 1;
            }

            // No common factor can exceed the smaller of the two values, so the search stops
            // there.
            int idx = Num;

            if (Div < Num)
                idx = Div;

            // Odd composite candidates such as 9 are also tried, but they never divide both once
            // their prime factors have been removed, so the result is still fully reduced.
            for (int i = 3; i <= idx; i += 2)
                while ((Num % i) == 0 && (Div % i) == 0)
                {
                    Num = Num / i;
                    Div = Div / i;
                    // idx shrinks together with the values so that the loop bound keeps tracking
                    // the smaller remaining value.
                    idx = idx / i;
                }
        }

        /// <summary>
        /// Picks a multiplier by the position-unit code and multiplies it by the CANABTRIEB value
        /// and the Decimals argument, which callers fill with the divFactor from GetFactors. Codes
        /// 192, 193 and 65 use 65536, 1 and 360. Codes 1 and 2 use the feed constant. Any other
        /// code returns 1. Example: code 65 with CANABTRIEB 1 and Decimals 10000 gives 3600000.
        /// </summary>
        private int GetDivisor(int PositionUnits, int Decimals, double FeedConstant)
        {
            int divisor = 1;

            switch (PositionUnits)
            {
                case 192:
                    divisor = divisor * 65536 * ComObjects[ComObjectType.CANABTRIEB].Value * Decimals;
                    break;
                case 193:
                    divisor = divisor * ComObjects[ComObjectType.CANABTRIEB].Value * Decimals;
                    break;
                case 65:
                    divisor = divisor * 360 * ComObjects[ComObjectType.CANABTRIEB].Value * Decimals;
                    break;
                case 1:
                    // The product is formed in double and truncated only at the cast, so a
                    // fractional feed constant such as 2.5 still counts before rounding down.
                    divisor = (int)(divisor * FeedConstant * ComObjects[ComObjectType.CANABTRIEB].Value * Decimals);
                    break;
                case 2:
                    divisor = (int)(divisor * FeedConstant * ComObjects[ComObjectType.CANABTRIEB].Value * Decimals);
                    break;
            }

            return divisor;
        }

        /// <summary>
        /// Turns a decimal feed constant into a reduced fraction by scaling by ten until the value
        /// is whole. Example: 2.5 becomes 25/10, and Reduce makes it 5/2.
        /// </summary>
        private void GetNumDivfromFeedConstant(double FeedConstant, ref int Num, ref int Div)
        {
            int Factor = 1;
            int Divisor = 1;

            // The cap of 100000000 limits scaling to eight steps, after which any remaining
            // fraction is cut off by the int cast below.
            while ((int)FeedConstant != FeedConstant && Divisor < 100000000)
            {
                Divisor = Divisor * 10;
                FeedConstant = FeedConstant * 10.0;
            }

            Factor = (int)FeedConstant;
            Reduce(ref Factor, ref Divisor);

            Num = Factor;
            Div = Divisor;
        }

        /// <summary>
        /// Returns the decimal scale as a pair whose divisor is at least 1000 for up to three
        /// places. Example: 4 places gives 1/10000, 3 gives 1/1000, and 1 gives 100/1000 because
        /// the numerator is raised by the shortfall below three.
        /// </summary>
        private void GetFactors(int decimalPlaces, out int numFactor, out int divFactor)
        {

            numFactor = 1;
            divFactor = (int)Math.Pow(10, decimalPlaces);

            int offset = 3 - decimalPlaces;

            if (offset > 0)
            {
                numFactor = (int)Math.Pow(10, offset);
                divFactor = divFactor * numFactor;
            }
        }

        /// <summary>
        /// Default path: it uses fixed decimals 4, 3 and 3 and takes the gear reduction from
        /// GEARREDUCTION, truncated to int, and then writes every result to the controller.
        /// </summary>
        private void SetDefaultCANFactorGroup()
        {
            int posNum, posDiv, speedNum, speedDiv, accelNum, accelDiv;

            byte posUnits = (byte)ComObjects[ComObjectType.CANPOSUNITS].Value;
            byte speedUnits = (byte)ComObjects[ComObjectType.CANSPEEDUNITS].Value;
            byte accelUnits = (byte)ComObjects[ComObjectType.CANACCELUNITS].Value;

            int GR = (int)ComObjects[ComObjectType.GEARREDUCTION].dValue;

            int motorPoles = ComObjects[ComObjectType.CANABTRIEB].Value;

            sbyte posDecimals = 4;
            sbyte speedDecimals = 3;
            sbyte accelDecimals = 3;

            double FC = ComObjects[ComObjectType.FEEDCONSTANT].dValue;
            int FCn = 1, FCd = 1;

            int numFactor, divFactor;

            // Get positon factors
            GetFactors(posDecimals, out numFactor, out divFactor);

            // Example: GR 10 and 4 decimals give 655360. With code 193, CANABTRIEB 1 and divisor
            // 10000, Reduce halves four times to 40960/625 and then divides by 5 to 8192/125.
            posNum = GR * 65536 * numFactor;
            posDiv = GetDivisor(posUnits, divFactor, FC);

            Reduce(ref posNum, ref posDiv);

            // Get Speed factors
            GetFactors(speedDecimals, out numFactor, out divFactor);

            speedNum = GR * 4096 * numFactor;
            // The speed divisor is chosen by the position-unit code, like the position and
            // acceleration divisors.
            speedDiv = GetDivisor(posUnits, divFactor, FC);

            // For revolutions per minute the numerator gains a factor of 60 before reduction.
            if (speedUnits == (byte)SpeedUnitTypes.REVOLUTIONSPERMINUTE)
                speedNum = speedNum * 60;

            Reduce(ref speedNum, ref speedDiv);

            // Get Acceleration factors
            GetFactors(accelDecimals, out numFactor, out divFactor);

            accelNum = GR * 256 * numFactor;
            accelDiv = GetDivisor(posUnits, divFactor, FC);

            // The two acceleration unit cases scale in opposite directions: the first multiplies
            // the numerator by 60 and the second multiplies the divisor by 60.
            if (accelUnits == (byte)AccelerationUnitTypes.UNITSPERSECONDPERSECOND)
                accelNum = accelNum * 60;

            if (accelUnits == (byte)AccelerationUnitTypes.UNITSPERMINUTESQUARED)
                accelDiv = accelDiv * 60;

            Reduce(ref accelNum, ref accelDiv);

            // get feedconstant numerator and divisor as it is not returned by control
            GetNumDivfromFeedConstant(FC, ref FCn, ref FCd);

            // write fixed) gearreduction
            WriteComObject(ComObjectType.CANANTRIEB, GR);

            // write calculated Factors back to controller
            WriteComObject(ComObjectType.CANPOSDECIMALS, -posDecimals);
            // The decimal counts are written negated. SetCANFactorGroup negates them again when
            // reading, so a stored -4 comes back as 4 places.
            WriteComObject(ComObjectType.CANSPEEDDECIMALS, -speedDecimals);
            WriteComObject(ComObjectType.CANACCELDECIMALS, -accelDecimals);

            WriteComObject(ComObjectType.CANPOSFACTORNUMERATOR, posNum);
            WriteComObject(ComObjectType.CANPOSFACTORDIVISOR, posDiv);
            WriteComObject(ComObjectType.CANSPEEDFACTORNUMERATOR, speedNum);
            WriteComObject(ComObjectType.CANSPEEDFACTORDIVISOR, speedDiv);
            WriteComObject(ComObjectType.CANACCELFACTORNUMERATOR, accelNum);
            WriteComObject(ComObjectType.CANACCELFACTORDIVISOR, accelDiv);

            // also write feedconstant Numerator and Divisor to controller
            WriteComObject(ComObjectType.CANFEEDCONSTANTNUMERATOR, FCn);
            // The feed constant goes out as a fraction from GetNumDivfromFeedConstant, next to the
            // double value written on the following line.
            WriteComObject(ComObjectType.CANFEEDCONSTANTDIVISOR, FCd);

            // write FeedConstant back to control - as a "dummy" for rewriting all factors from metronics' PC software
            WriteComObject(ComObjectType.CANFEEDCONSTANT, FC);
        }

        /// <summary>
        /// Recompute path: it reads the gear reduction from CANANTRIEB, the decimals and the feed
        /// constant from the CAN objects, uses the same formulas as the default path, and changes
        /// only the local ComObjects. Nothing is sent here, so WriteCANFactorGroup must follow for
        /// the controller to receive the new values.
        /// </summary>
        private void SetCANFactorGroup()
        {
            int posNum, posDiv, speedNum, speedDiv, accelNum, accelDiv;

            byte posUnits = (byte)ComObjects[ComObjectType.CANPOSUNITS].Value;
            byte speedUnits = (byte)ComObjects[ComObjectType.CANSPEEDUNITS].Value;
            byte accelUnits = (byte)ComObjects[ComObjectType.CANACCELUNITS].Value;

            int GR = ComObjects[ComObjectType.CANANTRIEB].Value;

            int motorPoles = ComObjects[ComObjectType.CANABTRIEB].Value;

            // The negation undoes the sign that SetDefaultCANFactorGroup writes. The cast to sbyte
            // keeps only the low byte of the negated value.
            sbyte posDecimals = (sbyte)-ComObjects[ComObjectType.CANPOSDECIMALS].Value;
            sbyte speedDecimals = (sbyte)-ComObjects[ComObjectType.CANSPEEDDECIMALS].Value;
            sbyte accelDecimals = (sbyte)-ComObjects[ComObjectType.CANACCELDECIMALS].Value;

            double FC = ComObjects[ComObjectType.CANFEEDCONSTANT].dValue;
            int FCn = 1, FCd = 1;

            int numFactor, divFactor;

            // Get positon factors
            GetFactors(posDecimals, out numFactor, out divFactor);

            posNum = GR * 65536 * numFactor;
            posDiv = GetDivisor(posUnits, divFactor, FC);

            Reduce(ref posNum, ref posDiv);

            // Get Speed factors
            GetFactors(speedDecimals, out numFactor, out divFactor);

            speedNum = GR * 4096 * numFactor;
            speedDiv = GetDivisor(posUnits, divFactor, FC);

            if (speedUnits == (byte)SpeedUnitTypes.REVOLUTIONSPERMINUTE)
                speedNum = speedNum * 60;

            Reduce(ref speedNum, ref speedDiv);

            // Get Acceleration factors
            GetFactors(accelDecimals, out numFactor, out divFactor);

            accelNum = GR * 256 * numFactor;
            accelDiv = GetDivisor(posUnits, divFactor, FC);

            if (accelUnits == (byte)AccelerationUnitTypes.UNITSPERSECONDPERSECOND)
                accelNum = accelNum * 60;

            if (accelUnits == (byte)AccelerationUnitTypes.UNITSPERMINUTESQUARED)
                accelDiv = accelDiv * 60;

            Reduce(ref accelNum, ref accelDiv);

            // get feedconstant numerator and divisor as it is not returned by control
            GetNumDivfromFeedConstant(FC, ref FCn, ref FCd);

            // store calculated Factors in the ComObjects
            ComObjects[ComObjectType.CANPOSFACTORNUMERATOR].Value = posNum;
            ComObjects[ComObjectType.CANPOSFACTORDIVISOR].Value = posDiv;
            ComObjects[ComObjectType.CANSPEEDFACTORNUMERATOR].Value = speedNum;
            ComObjects[ComObjectType.CANSPEEDFACTORDIVISOR].Value = speedDiv;
            ComObjects[ComObjectType.CANACCELFACTORNUMERATOR].Value = accelNum;
            ComObjects[ComObjectType.CANACCELFACTORDIVISOR].Value = accelDiv;

            // also store feedconstant Numerator and Divisor
            ComObjects[ComObjectType.CANFEEDCONSTANTNUMERATOR].Value = FCn;
            ComObjects[ComObjectType.CANFEEDCONSTANTDIVISOR].Value = FCd;
            // The feed constant is stored back unchanged, so it matches the numerator and divisor
            // just derived from it.
            ComObjects[ComObjectType.CANFEEDCONSTANT].dValue = FC;      // keep old value of feedconstant

            // raise events for ComObjects that have been calculated
            RaiseEvent(ComObjectType.CANPOSFACTORNUMERATOR);
            // Events are raised only after every value has been stored, so a handler never sees a
            // half-updated group.
            RaiseEvent(ComObjectType.CANPOSFACTORDIVISOR);
            RaiseEvent(ComObjectType.CANSPEEDFACTORNUMERATOR);
            RaiseEvent(ComObjectType.CANSPEEDFACTORDIVISOR);
            RaiseEvent(ComObjectType.CANACCELFACTORNUMERATOR);
            RaiseEvent(ComObjectType.CANACCELFACTORDIVISOR);
            RaiseEvent(ComObjectType.CANFEEDCONSTANTNUMERATOR);
            RaiseEvent(ComObjectType.CANFEEDCONSTANTDIVISOR);
            RaiseEvent(ComObjectType.CANFEEDCONSTANT);
        }

        /// <summary>
        /// Sends the factor pairs first, then the decimals, then the feed constant objects, from
        /// whatever ComObjects currently hold. It recomputes nothing.
        /// </summary>
        public void WriteCANFactorGroup()
        {
            // write Factor-ComObjects to Control
            SendSObject(ComObjectType.CANPOSFACTORNUMERATOR);
            SendSObject(ComObjectType.CANPOSFACTORDIVISOR);
            SendSObject(ComObjectType.CANSPEEDFACTORNUMERATOR);
            SendSObject(ComObjectType.CANSPEEDFACTORDIVISOR);
            SendSObject(ComObjectType.CANACCELFACTORNUMERATOR);
            SendSObject(ComObjectType.CANACCELFACTORDIVISOR);

            // write Decimals-ComObjects to Control
            SendSObject(ComObjectType.CANPOSDECIMALS);
            SendSObject(ComObjectType.CANSPEEDDECIMALS);
            SendSObject(ComObjectType.CANACCELDECIMALS);

            // write FeedConstant ComObjects to Control
            SendSObject(ComObjectType.CANFEEDCONSTANTNUMERATOR);
            SendSObject(ComObjectType.CANFEEDCONSTANTDIVISOR);
            SendSObject(ComObjectType.CANFEEDCONSTANT);
        }

        /// <summary>
        /// Writes the double feed constant, the truncated gear reduction as numerator and the feed
        /// constant as a fraction. The fraction pair is written twice and then requested back
        /// through GetComObject.
        /// </summary>
        private void SetDefaultProfiBusFactorGroup()
        {
            int numFeedConstant = 1, divFeedConstant = 1;
            double feedConstant = ComObjects[ComObjectType.FEEDCONSTANT].dValue;

            GetNumDivfromFeedConstant(feedConstant, ref numFeedConstant, ref divFeedConstant);

            int gearRatio = (int)ComObjects[ComObjectType.GEARREDUCTION].dValue;

            //write fixed GR and calculated feedConstant 
            WriteComObject(ComObjectType.PROFIBUSFEEDCONSTANT, feedConstant);
            WriteComObject(ComObjectType.PROFIBUSGEARNUMERATOR, gearRatio);
            WriteComObject(ComObjectType.PROFIBUSFEEDCONSTANTNUMERATOR, numFeedConstant);
            WriteComObject(ComObjectType.PROFIBUSFEEDCONSTANTDIVISOR, divFeedConstant);
            WriteComObject(ComObjectType.PROFIBUSFEEDCONSTANTNUMERATOR, numFeedConstant);
            WriteComObject(ComObjectType.PROFIBUSFEEDCONSTANTDIVISOR, divFeedConstant);

            GetComObject(ComObjectType.PROFIBUSFEEDCONSTANTNUMERATOR);
            GetComObject(ComObjectType.PROFIBUSFEEDCONSTANTDIVISOR);
        }

        /// <summary>
        /// Rewrites the Profibus feed constant fraction only when the new value differs from the
        /// stored one by 0.1 or more.
        /// </summary>
        private void WriteProfiBusFeedConstant(double FeedConstant)
        {
            int decFC = 1;
            int divFC = 1;

            int cnumFC, cdivFC;

            // get current feedconstant as a single decimalplace for comparision
            cnumFC = GetComObjectValue<int>(ComObjectType.PROFIBUSFEEDCONSTANTNUMERATOR);
            cdivFC = GetComObjectValue<int>(ComObjectType.PROFIBUSFEEDCONSTANTDIVISOR);

            // Example: a stored 25/10 gives 2.5. A new value of 2.55 differs by 0.05 and nothing
            // is written, while 2.7 is written. A stored divisor of zero gives infinity, which
            // causes a write, or NaN when the numerator is also zero, which fails the test and
            // writes nothing.
            double currentFeedConstant = ((double)cnumFC / cdivFC);

            if (Math.Abs(currentFeedConstant - FeedConstant) >= 0.1)
            {
                GetNumDivfromFeedConstant(FeedConstant, ref decFC, ref divFC);

                // As in the default Profibus path, the pair is written twice and then read back,
                // so the stored value used in the next comparison comes from the controller.
                WriteComObject(ComObjectType.PROFIBUSFEEDCONSTANTNUMERATOR, decFC);
                WriteComObject(ComObjectType.PROFIBUSFEEDCONSTANTDIVISOR, divFC);
                WriteComObject(ComObjectType.PROFIBUSFEEDCONSTANTNUMERATOR, decFC);
                WriteComObject(ComObjectType.PROFIBUSFEEDCONSTANTDIVISOR, divFC);


                GetComObject(ComObjectType.PROFIBUSFEEDCONSTANTNUMERATOR);
                GetComObject(ComObjectType.PROFIBUSFEEDCONSTANTDIVISOR);
            }
        }

        private void AddComObject(ComObjectType _ComObjectType, Type _InVariableType, Type _OutVariableType,
            ComStatusFlags _Flags = ComStatusFlags.NONE, ComUnitType _OutUnitType = ComUnitType.NONE, short _Index = 0, byte _SubIndex = 0, int _Value = 0 , XMLCategory _Category = XMLCategory.NOCATEGORY)
        {
            // The order of these checks matters, since the type ranges are tested from the highest
            // boundary down. Each branch covers the values above the next lower boundary, and
            // everything at or below CAN_REGISTERS is a controller object.
            if ((int)_ComObjectType > (int)ComObjectType.NON_CONTROLLER_REGISTERS)        // Controller
            {
                // Types above NON_CONTROLLER_REGISTERS are registered without a bus register type.
                ComObjectExInfo.Add(_ComObjectType, new ComObjectInfo((int)_ComObjectType, RegisterType.None, _InVariableType, _OutVariableType, _OutUnitType, _Flags, _Index, _SubIndex, _Value, _Category));
            }
            else if ((int)_ComObjectType > (int)ComObjectType.PROFIBUS_REGISTERS)  // DP - Clavis
            {
                // This branch takes values above PROFIBUS_REGISTERS up to and including
                // NON_CONTROLLER_REGISTERS, so each boundary value belongs to the lower range.
                ComObjectExInfo.Add(_ComObjectType, new ComObjectInfo((int)_ComObjectType, RegisterType.Profibus, _InVariableType, _OutVariableType, _OutUnitType, _Flags, _Index, _SubIndex, _Value, _Category));
            }
            else if ((int)_ComObjectType > (int)ComObjectType.CAN_REGISTERS)  // CAN - Clavis
            {
                // PROFIBUS_REGISTERS itself falls here as a CAN object, and CAN_REGISTERS itself
                // falls to the controller branch below.
                ComObjectExInfo.Add(_ComObjectType, new ComObjectInfo((int)_ComObjectType, RegisterType.CAN, _InVariableType, _OutVariableType, _OutUnitType, _Flags, _Index, _SubIndex, _Value, _Category));
            }
            else
            {
                ComObjectExInfo.Add(_ComObjectType, new ComObjectInfo((int)_ComObjectType, RegisterType.Controller, _InVariableType, _OutVariableType, _OutUnitType, _Flags, _Index, _SubIndex, _Value, _Category));
            }
        }
    }//class
}//namespace
