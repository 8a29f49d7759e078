using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;
using torneTec.SystemDesk.Entities.Simulations.Messages;
using torneTec.SystemDesk.Entities.Simulations.Signals;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// UI wrapper for RampSignal entity.
    /// </summary>
    public class RampSignalEntityWrapper : BaseEntityWrapper<RampSignal>
    {
        /// <summary>
        /// Duration lives only in this wrapper and is never stored in the entity. Slope and
        /// duration stay linked by duration = (LastValue - FirstValue) / Slope.
        /// </summary>
        public RampSignalEntityWrapper(
            RampSignal rampSignal)
            : base(rampSignal)
        {
            this.rampSignal = rampSignal;
            // since we start in the edit duration mode,
            // we instantly have to update the duration
            editDuration = true; // set to true to allow the update
            UpdateDuration();
        }

        /// <summary>
        /// First value of ramp signal
        /// </summary>
        public double FirstValue
        {
            get
            {
                return rampSignal.FirstValue;
            }

            set
            {
                var checkResult = rampSignal.CheckSetFirstValue(value);
                if (checkResult)
                {
                    // Cleared only when the check passes. On failure the entity keeps its old
                    // first value.
                    ErrorList["FirstValue"] = string.Empty;

                    rampSignal.FirstValue = value;

                    if (editDuration)
                    {
                        // when we can edit the duration, we have
                        // to update the slope
                        UpdateSlope();
                    }
                    else
                    {
                        // when we can edit the slope, we have
                        // to update the duration
                        UpdateDuration();
                    }
                }
                else
                {
                    ErrorList["FirstValue"] = checkResult.MessageText;
                }
            }
        }

        /// <summary>
        /// Last value of ramp signal
        /// </summary>
        public double LastValue
        {
            get
            {
                return rampSignal.LastValue;
            }

            set
            {
                var checkResult = rampSignal.CheckSetLastValue(value);
                if (checkResult)
                {
                    ErrorList["LastValue"] = string.Empty;

                    rampSignal.LastValue = value;

                    if (editDuration)
                    {
                        // when we can edit the duration, we have
                        // to update the slope
                        UpdateSlope();
                    }
                    else
                    {
                        // when we can edit the slope, we have
                        // to update the duration
                        UpdateDuration();
                    }
                }
                else
                {
                    ErrorList["LastValue"] = checkResult.MessageText;
                }
            }
        }

        /// <summary>
        /// Slope of ramp signal
        /// </summary>
        public double Slope
        {
            get
            {
                return rampSignal.Slope;
            }

            set
            {
                var checkResult = rampSignal.CheckSetSlope(value);
                if (checkResult)
                {
                    // Slope check results go under the Duration key, so slope problems show next
                    // to the duration field.
                    ErrorList["Duration"] = string.Empty;

                    rampSignal.Slope = value;

                    // In edit-duration mode UpdateSlope sets this property, and skipping
                    // UpdateDuration here keeps the duration the user typed.
                    if (!editDuration)
                    {
                        UpdateDuration();
                    }
                }
                else
                {
                    ErrorList["Duration"] = checkResult.MessageText;
                }
            }
        }


        /// <summary>
        /// Duration of ramp signal
        /// </summary>
        public double Duration
        {
            get
            {
                return duration;
            }

            set
            {
                if (double.IsNaN(value) || value < 0)
                {
                    // NaN and a negative duration are rejected, and the previous duration stays.
                    ErrorList["Duration"] = BaseElement.GetMessageText(new RampSignalDurationIsLessThanZeroMessage());
                    return;
                }

                duration = value;

                // Cleared before UpdateSlope, which writes slope check messages to this same key,
                // so a rejected slope stays shown.
                ErrorList["Duration"] = string.Empty;

                if (editDuration)
                {
                    UpdateSlope();
                }
            }
        }

        /// <summary>
        /// Edit slope, as opposed to the duration
        /// </summary>
        public bool EditSlope
        {
            get
            {
                return !this.editDuration;
            }
            set
            {
                // Switching modes recomputes nothing. The next change to a value brings the other
                // side in line.
                this.editDuration = !value;
            }
        }

        /// <summary>
        /// Edit duration, as opposed to the slope
        /// </summary>
        public bool EditDuration
        {
            get
            {
                return this.editDuration;
            }
            set
            {
                this.editDuration = value;
            }
        }

        /// <summary>
        /// Derives the slope from the user's duration. For example, first 2, last 8 and duration 3
        /// give slope 2. A duration of zero or less gives slope 0 instead of a division.
        /// </summary>
        private void UpdateSlope()
        {
            double dist = LastValue - FirstValue;
            double slope = 0;

            if (Duration > 0)
            {
                slope = dist / Duration;
            }

            // Goes through the Slope setter, so the entity's slope check still applies.
            Slope = slope;
        }

        /// <summary>
        /// Derives the duration from the slope. For example, first 0, last 10 and slope 2 give
        /// duration 5, while first 10, last 0 and slope 2 give -5. A slope of 0 gives duration 0.
        /// </summary>
        private void UpdateDuration()
        {
            double dist = LastValue - FirstValue;

            if (Slope != 0)
            {
                // Writes the field, not the Duration property, so no slope update is triggered.
                duration = dist / Slope;
            }
            else
            {
                duration = 0;
            }
        }

        private RampSignal rampSignal;
        /// <summary>
        /// Starts at 0 until UpdateDuration or the Duration setter sets it.
        /// </summary>
        private double duration = 0; // duration of the ramp signal
        private bool editDuration = false; // switch between duration and slope property on ui
    }
}
