// Stand-in for the host tool's entity model: signal forms, their messages and the simulation utilities.
// Plain classes with only the members that src/ calls; values are kept in fields.
using System.Collections.Generic;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.SoftwareSystems.Datatype;

namespace torneTec.SystemDesk.Entities.Simulations.Signals
{
    public enum SDSignalType
    {
        SignalTypeContinuous,
        SignalTypePeriodicallySampled
    }

    public enum SDSignalForm
    {
        SignalFormConstant,
        SignalFormRamp,
        SignalFormStep,
        SignalFormSine,
        SignalFormSquare,
        SignalFormTriangle,
        SignalFormSawtooth,
        SignalFormReplay,
        SignalFormUniformRandom,
        SignalFormWhiteNoise
    }

    public class BaseSignal : BaseElement
    {
        protected static T CreateOwned<T>(SignalGenerator generator) where T : BaseSignal, new()
        {
            return new T { Owner = generator };
        }
    }

    public class ConstantSignal : BaseSignal
    {
        private double constantValue;

        public double ConstantValue { get { return constantValue; } set { Set(ref constantValue, value); } }

        public static ConstantSignal CreateNew(SignalGenerator generator)
        {
            return CreateOwned<ConstantSignal>(generator);
        }

        public ElementCheckResult CheckSetConstantValue(double value)
        {
            return ElementCheckResult.Finite(value, "The constant");
        }
    }

    /// <summary>First and last value, shared by ramp and step.</summary>
    public class TwoValueSignal : BaseSignal
    {
        private double firstValue;
        private double lastValue;

        public double FirstValue { get { return firstValue; } set { Set(ref firstValue, value); } }

        public double LastValue { get { return lastValue; } set { Set(ref lastValue, value); } }

        public ElementCheckResult CheckSetFirstValue(double value)
        {
            return ElementCheckResult.Finite(value, "The first value");
        }

        public ElementCheckResult CheckSetLastValue(double value)
        {
            return ElementCheckResult.Finite(value, "The last value");
        }
    }

    public class RampSignal : TwoValueSignal
    {
        private double slope;

        public double Slope { get { return slope; } set { Set(ref slope, value); } }

        public static RampSignal CreateNew(SignalGenerator generator)
        {
            return CreateOwned<RampSignal>(generator);
        }

        public ElementCheckResult CheckSetSlope(double value)
        {
            return ElementCheckResult.Finite(value, "The slope");
        }
    }

    public class StepSignal : TwoValueSignal
    {
        private double stepTime;

        public double StepTime { get { return stepTime; } set { Set(ref stepTime, value); } }

        public static StepSignal CreateNew(SignalGenerator generator)
        {
            return CreateOwned<StepSignal>(generator);
        }

        public ElementCheckResult CheckSetStepTime(double value)
        {
            return ElementCheckResult.NotNegative(value, "The step time");
        }
    }

    /// <summary>Amplitude, bias and seed, shared by the wave forms and the uniform random signal.</summary>
    public class AmplitudeSignal : BaseSignal
    {
        private double amplitude = 1;
        private double bias;

        public double Amplitude { get { return amplitude; } set { Set(ref amplitude, value); } }

        public double Bias { get { return bias; } set { Set(ref bias, value); } }

        public ElementCheckResult CheckSetAmplitude(double value)
        {
            return ElementCheckResult.NotNegative(value, "The amplitude");
        }

        public ElementCheckResult CheckSetBias(double value)
        {
            return ElementCheckResult.Finite(value, "The bias");
        }
    }

    public class WaveFormSignal : AmplitudeSignal
    {
        private double period = 1;
        private double phaseShift;

        public double Period { get { return period; } set { Set(ref period, value); } }

        public double PhaseShift { get { return phaseShift; } set { Set(ref phaseShift, value); } }

        public static WaveFormSignal CreateNew(SignalGenerator generator)
        {
            return CreateOwned<WaveFormSignal>(generator);
        }

        public ElementCheckResult CheckSetPeriod(double value)
        {
            return ElementCheckResult.Positive(value, "The period");
        }

        public ElementCheckResult CheckSetPhaseShift(double value)
        {
            return ElementCheckResult.Finite(value, "The phase shift");
        }
    }

    /// <summary>A signal with a random seed.</summary>
    public class RandomSignal : AmplitudeSignal
    {
        private int seed;

        public int Seed { get { return seed; } set { Set(ref seed, value); } }

        public ElementCheckResult CheckSetSeed(int value)
        {
            return ElementCheckResult.That(value >= 0, "The seed must not be below 0.");
        }
    }

    public class UniformRandomSignal : RandomSignal
    {
        public static UniformRandomSignal CreateNew(SignalGenerator generator)
        {
            return CreateOwned<UniformRandomSignal>(generator);
        }
    }

    public class WhiteNoiseSignal : RandomSignal
    {
        private double mean;
        private double standardDeviation = 1;

        public double Mean { get { return mean; } set { Set(ref mean, value); } }

        public double StandardDeviation { get { return standardDeviation; } set { Set(ref standardDeviation, value); } }

        public static WhiteNoiseSignal CreateNew(SignalGenerator generator)
        {
            return CreateOwned<WhiteNoiseSignal>(generator);
        }

        public ElementCheckResult CheckSetMean(double value)
        {
            return ElementCheckResult.Finite(value, "The mean");
        }

        public ElementCheckResult CheckSetStandardDeviation(double value)
        {
            return ElementCheckResult.NotNegative(value, "The standard deviation");
        }
    }

    public class ReplaySignal : BaseSignal
    {
        private List<KeyValuePair<double, double>> lookupTable = new List<KeyValuePair<double, double>>();
        private bool disableInterpolate;

        public List<KeyValuePair<double, double>> LookupTable { get { return lookupTable; } set { Set(ref lookupTable, value); } }

        public bool DisableInterpolate { get { return disableInterpolate; } set { Set(ref disableInterpolate, value); } }

        public static ReplaySignal CreateNew(SignalGenerator generator)
        {
            return CreateOwned<ReplaySignal>(generator);
        }
    }
}

namespace torneTec.SystemDesk.Entities.Simulations.Messages
{
    public class XcpPortInvalidMessage : RawMessage
    {
        public XcpPortInvalidMessage()
            : base("The XCP port is invalid.")
        {
        }
    }

    public class XcpTargetBufferSizeInvalidMessage : RawMessage
    {
        public XcpTargetBufferSizeInvalidMessage()
            : base("The XCP target buffer size is invalid.")
        {
        }
    }

    public class RampSignalDurationIsLessThanZeroMessage : RawMessage
    {
        public RampSignalDurationIsLessThanZeroMessage()
            : base("The duration of the ramp must not be less than zero.")
        {
        }
    }

    public class WaveFormSignalSeedIsInvalidMessage : RawMessage
    {
        public WaveFormSignalSeedIsInvalidMessage()
            : base("The seed is invalid.")
        {
        }
    }
}

namespace torneTec.SystemDesk.Entities.Simulations.Utilities
{
    /// <summary>Walks an element's owner chain.</summary>
    public static class OwnerChainExtensions
    {
        public static Experiment Experiment(this BaseElement element)
        {
            return Find<Experiment>(element);
        }

        public static Result Result(this BaseElement element)
        {
            return Find<Result>(element);
        }

        public static bool IsUnderResultNode(this BaseElement element)
        {
            return Find<Result>(element) != null;
        }

        private static T Find<T>(BaseElement element) where T : BaseElement
        {
            for (BaseElement e = element.Owner; e != null; e = e.Owner)
            {
                if (e is T)
                {
                    return (T)e;
                }
            }

            return null;
        }
    }

    public static class ConversionHelper
    {
        /// <summary>internal = (physical - offset) / factor; fails for factor 0.</summary>
        public static bool TryConvertPhysicalIntoInternalValue(ScalingValue scaling, double physicalValue, out double internalValue)
        {
            internalValue = double.NaN;
            if (scaling == null || scaling.Factor == 0)
            {
                return false;
            }

            internalValue = (physicalValue - scaling.Offset) / scaling.Factor;
            return true;
        }
    }

    public static class DataTypeHelpers
    {
        /// <summary>The scaling of the element's data type.</summary>
        public static ScalingValue DetermineScaling(IBaseElement element)
        {
            if (element is DataTypeValue)
            {
                return ((DataTypeValue)element).Scaling;
            }

            TypedElement typed = element as TypedElement;
            return (typed != null && typed.DataType != null) ? typed.DataType.Scaling : null;
        }
    }
}
