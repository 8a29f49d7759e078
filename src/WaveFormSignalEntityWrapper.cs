/*
 * Presents a WaveFormSignal's period, amplitude, bias and phase shift for editing, and each value
 * is gated by the signal's own CheckSet method. The four setters share one shape. On success, the
 * ErrorList entry named after the property is cleared and the value is written. On failure, the
 * message text goes into that entry and the signal is left as it was. Getters read straight from
 * the signal, so a rejected entry never appears as the current value.
 */
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;
using torneTec.SystemDesk.Entities.Simulations.Messages;
using torneTec.SystemDesk.Entities.Simulations.Signals;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// UI wrapper for WaveFormSignal entity.
    /// </summary>
    public class WaveFormSignalEntityWrapper : BaseEntityWrapper<WaveFormSignal>
    {
        public WaveFormSignalEntityWrapper(
            WaveFormSignal waveFormSignal)
            : base(waveFormSignal)
        {
            this.waveFormSignal = waveFormSignal;
        }

        /// <summary>
        /// Signal period in seconds.
        /// </summary>
        public double Period
        {
            get
            {
                return waveFormSignal.Period;
            }

            set
            {
                var checkResult = waveFormSignal.CheckSetPeriod(value);
                // CheckSetPeriod decides which periods are allowed, and this wrapper adds no
                // limits of its own.
                if (checkResult)
                {
                    ErrorList["Period"] = string.Empty;

                    waveFormSignal.Period = value;
                }
                else
                {
                    // Each property has its own key, so an error on one field does not clear or
                    // hide an error on another.
                    ErrorList["Period"] = checkResult.MessageText;
                }
            }
        }

        /// <summary>
        /// Signal amplitude in peak-to-peak output voltage.
        /// </summary>
        public double Amplitude
        {
            get
            {
                return waveFormSignal.Amplitude;
            }

            set
            {
                var checkResult = waveFormSignal.CheckSetAmplitude(value);
                if (checkResult)
                {
                    ErrorList["Amplitude"] = string.Empty;

                    waveFormSignal.Amplitude = value;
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
                return waveFormSignal.Bias;
            }

            set
            {
                var checkResult = waveFormSignal.CheckSetBias(value);
                // A valid bias clears any earlier bias error, even when the value equals the one
                // already stored.
                if (checkResult)
                {
                    ErrorList["Bias"] = string.Empty;

                    waveFormSignal.Bias = value;
                }
                else
                {
                    ErrorList["Bias"] = checkResult.MessageText;
                }
            }
        }

        /// <summary>
        /// Phase shift in degrees
        /// </summary>
        public double PhaseShift
        {
            get
            {
                return waveFormSignal.PhaseShift;
            }

            set
            {
                var checkResult = waveFormSignal.CheckSetPhaseShift(value);
                // Phase shift is checked by CheckSetPhaseShift alone, and no wrapping of degrees
                // into a range is done here.
                if (checkResult)
                {
                    ErrorList["PhaseShift"] = string.Empty;

                    waveFormSignal.PhaseShift = value;
                }
                else
                {
                    ErrorList["PhaseShift"] = checkResult.MessageText;
                }
            }
        }

        private WaveFormSignal waveFormSignal;
    }
}
