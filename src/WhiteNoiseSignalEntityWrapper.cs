/*
 * Edits a WhiteNoiseSignal's mean, standard deviation and seed through check-then-write setters.
 * The signal's CheckSet method decides each value. Success clears the property's ErrorList entry
 * and stores the value, while failure records the message and changes nothing. The seed takes a
 * nullable int, and a null seed is turned into an error here without reaching the signal.
 */
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;
using torneTec.SystemDesk.Entities.Simulations.Messages;
using torneTec.SystemDesk.Entities.Simulations.Signals;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// UI wrapper for WhiteNoiseSignal entity.
    /// </summary>
    public class WhiteNoiseSignalEntityWrapper : BaseEntityWrapper<WhiteNoiseSignal>
    {
        public WhiteNoiseSignalEntityWrapper(WhiteNoiseSignal whiteNoiseSignal)
            : base(whiteNoiseSignal)
        {
            this.whiteNoiseSignal = whiteNoiseSignal;
        }

        /// <summary>
        /// Mean value of white noise signal
        /// </summary>
        public double Mean
        {
            get
            {
                return whiteNoiseSignal.Mean;
            }

            set
            {
                var checkResult = whiteNoiseSignal.CheckSetMean(value);
                // Mean is checked before it is written, so the signal never holds a value its
                // check rejected.
                if (checkResult)
                {
                    ErrorList["Mean"] = string.Empty;

                    whiteNoiseSignal.Mean = value;
                }
                else
                {
                    ErrorList["Mean"] = checkResult.MessageText;
                }
            }
        }

        /// <summary>
        /// Standard deviation of white noise signal
        /// </summary>
        public double StandardDeviation
        {
            get
            {
                return whiteNoiseSignal.StandardDeviation;
            }

            set
            {
                var checkResult = whiteNoiseSignal.CheckSetStandardDeviation(value);
                // CheckSetStandardDeviation alone decides which standard deviations are valid.
                if (checkResult)
                {
                    ErrorList["StandardDeviation"] = string.Empty;

                    whiteNoiseSignal.StandardDeviation = value;
                }
                else
                {
                    // The stored deviation keeps its last accepted value while this message is
                    // shown.
                    ErrorList["StandardDeviation"] = checkResult.MessageText;
                }
            }
        }

        /// <summary>
        /// Seed value of the white noise signal
        /// </summary>
        public int? Seed
        {
            get
            {
                return whiteNoiseSignal.Seed;
            }

            set
            {
                // Null never reaches CheckSetSeed, which takes a plain int.
                if (value.HasValue)
                {
                    var checkResult = whiteNoiseSignal.CheckSetSeed(value.Value);
                    if (checkResult)
                    {
                        ErrorList["Seed"] = string.Empty;

                        whiteNoiseSignal.Seed = value.Value;
                    }
                    else
                    {
                        ErrorList["Seed"] = checkResult.MessageText;
                    }
                }
                else
                {
                    // The seed error reuses the wave-form seed message, and the previous seed
                    // stays on the signal.
                    ErrorList["Seed"] = BaseElement.GetMessageText(new WaveFormSignalSeedIsInvalidMessage());
                }
            }
        }

        private WhiteNoiseSignal whiteNoiseSignal;
    }
}
