/*
 * Lets a UniformRandomSignal's amplitude, bias and seed be edited, checking each value with the
 * signal's CheckSet method before writing it. A passed check clears the property's ErrorList entry
 * and stores the value. A failed check stores the message instead and keeps the old value. A null
 * seed is reported as an error rather than stored.
 */
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;
using torneTec.SystemDesk.Entities.Simulations.Messages;
using torneTec.SystemDesk.Entities.Simulations.Signals;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// UI wrapper for UniformRandomSignal entity.
    /// </summary>
    public class UniformRandomSignalEntityWrapper : BaseEntityWrapper<UniformRandomSignal>
    {
        public UniformRandomSignalEntityWrapper(UniformRandomSignal uniformRandomSignal)
            : base(uniformRandomSignal)
        {
            this.uniformRandomSignal = uniformRandomSignal;
        }

        /// <summary>
        /// Amplitude of uniform random signal
        /// </summary>
        public double Amplitude
        {
            get
            {
                return uniformRandomSignal.Amplitude;
            }

            set
            {
                var checkResult = uniformRandomSignal.CheckSetAmplitude(value);
                // A failure leaves Amplitude unchanged on the signal, so the getter keeps
                // returning the last accepted value while the error shows.
                if (checkResult)
                {
                    ErrorList["Amplitude"] = string.Empty;

                    uniformRandomSignal.Amplitude = value;
                }
                else
                {
                    ErrorList["Amplitude"] = checkResult.MessageText;
                }
            }
        }

        /// <summary>
        /// Signal offset along the y-axis
        /// </summary>
        public double Bias
        {
            get
            {
                return uniformRandomSignal.Bias;
            }

            set
            {
                var checkResult = uniformRandomSignal.CheckSetBias(value);
                // Bias follows the same check, clear and write order as Amplitude, under its own
                // ErrorList key.
                if (checkResult)
                {
                    ErrorList["Bias"] = string.Empty;

                    uniformRandomSignal.Bias = value;
                }
                else
                {
                    ErrorList["Bias"] = checkResult.MessageText;
                }
            }
        }

        /// <summary>
        /// Seed value of the uniform random signal
        /// </summary>
        public int? Seed
        {
            get
            {
                return uniformRandomSignal.Seed;
            }

            set
            {
                // Only a seed that has a value reaches CheckSetSeed, and its int value is stored
                // rather than the nullable.
                if (value.HasValue)
                {
                    var checkResult = uniformRandomSignal.CheckSetSeed(value.Value);
                    if (checkResult)
                    {
                        ErrorList["Seed"] = string.Empty;

                        uniformRandomSignal.Seed = value.Value;
                    }
                    else
                    {
                        ErrorList["Seed"] = checkResult.MessageText;
                    }
                }
                else
                {
                    // A null seed fails every time with the message of
                    // WaveFormSignalSeedIsInvalidMessage, and the signal keeps its previous seed.
                    ErrorList["Seed"] = BaseElement.GetMessageText(new WaveFormSignalSeedIsInvalidMessage());
                }
            }
        }

        private UniformRandomSignal uniformRandomSignal;
    }
}
