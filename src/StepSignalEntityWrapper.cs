/*
 * Exposes a StepSignal's first value, last value and step time for editing, and each setter asks
 * the signal's matching CheckSet method first. An accepted value is written to the signal and its
 * ErrorList entry is cleared. A rejected value leaves the signal unchanged and stores the check's
 * message under the property name, so each field shows its own error.
 */
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;
using torneTec.SystemDesk.Entities.Simulations.Messages;
using torneTec.SystemDesk.Entities.Simulations.Signals;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// UI wrapper for StepSignal entity.
    /// </summary>
    public class StepSignalEntityWrapper : BaseEntityWrapper<StepSignal>
    {
        public StepSignalEntityWrapper(
            StepSignal stepSignal)
            : base(stepSignal)
        {
            // The signal is kept in its own field as well as passed to the base, and every
            // property reads and writes through this field.
            this.stepSignal = stepSignal;
        }

        /// <summary>
        /// First value of step signal
        /// </summary>
        public double FirstValue
        {
            get
            {
                return stepSignal.FirstValue;
            }

            set
            {
                var checkResult = stepSignal.CheckSetFirstValue(value);
                // The check result is used directly as a condition, and it also carries the
                // message text shown when the check fails.
                if (checkResult)
                {
                    ErrorList["FirstValue"] = string.Empty;

                    stepSignal.FirstValue = value;
                }
                else
                {
                    // The entry keeps this message until a later accepted value clears it.
                    ErrorList["FirstValue"] = checkResult.MessageText;
                }
            }
        }

        /// <summary>
        /// Last value of step signal
        /// </summary>
        public double LastValue
        {
            get
            {
                return stepSignal.LastValue;
            }

            set
            {
                var checkResult = stepSignal.CheckSetLastValue(value);
                if (checkResult)
                {
                    ErrorList["LastValue"] = string.Empty;

                    stepSignal.LastValue = value;
                }
                else
                {
                    ErrorList["LastValue"] = checkResult.MessageText;
                }
            }
        }

        /// <summary>
        /// Step time of step signal
        /// </summary>
        public double StepTime
        {
            get
            {
                return stepSignal.StepTime;
            }

            set
            {
                var checkResult = stepSignal.CheckSetStepTime(value);
                if (checkResult)
                {
                    ErrorList["StepTime"] = string.Empty;

                    // Step time is written only after its check passes, so the signal never holds
                    // a rejected value, even briefly.
                    stepSignal.StepTime = value;
                }
                else
                {
                    ErrorList["StepTime"] = checkResult.MessageText;
                }
            }
        }

        private StepSignal stepSignal;
    }
}
