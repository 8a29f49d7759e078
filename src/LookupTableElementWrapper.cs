/*
 * Adapts one X/Y point of a lookup table to text editing. Each coordinate is shown and entered as
 * an en-US number string, and a coordinate that cannot be parsed is held as NaN. Every write to
 * XValue or YValue raises ValueChanged, which the owning list uses to recheck all of its points.
 * IsValid reports whether both coordinates are numbers.
 */
using System;
using System.Globalization;
using torneTec.SystemDesk.Algorithms;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;
using torneTec.SystemDesk.Entities.Simulations;
using torneTec.SystemDesk.Entities.Simulations.Messages;
using torneTec.SystemDesk.Entities.Simulations.Signals;
using torneTec.SystemDesk.Entities.Simulations.Utilities;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// Wrapper class for SimulationsEntityAttributes.LookupTableElement
    /// </summary>
    public class LookupTableElementWrapper
    {
        /// <summary>
        /// The given point is kept as is and nothing is checked here, so a point that already holds
        /// NaN starts out invalid.
        /// </summary>
        public LookupTableElementWrapper(XYValue xyValue)
        {
            this.xyValue = xyValue;
        }

        /// <summary>
        /// Event is fired if xyValue property is changed.
        /// </summary>
        internal event EventHandler ValueChanged;

        private void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }

        internal bool IsValid
        {
            get
            {
                // NaN is the only value treated as invalid; positive or negative infinity passes
                // this test.
                return !double.IsNaN(xyValue.X) && !double.IsNaN(xyValue.Y);
            }
        }

        internal XYValue XYValue
        {
            get
            {
                return this.xyValue;
            }
            set
            {
                this.xyValue = value;
            }
        }

        /// <summary>
        /// XValue of the item
        /// </summary>
        public string XValue
        {
            get
            {
                // A NaN coordinate reads back as an empty string, so a cell whose entry failed to
                // parse appears blank.
                if (double.IsNaN(xyValue.X))
                {
                    return string.Empty;
                }

                return xyValue.X.ToString(CultureInfo.GetCultureInfo("en-US"));
            }

            set
            {
                double doubleValue;
                // Float accepts surrounding white space, a leading sign, a decimal point and an
                // exponent, and AllowThousands accepts comma grouping. So "1,250.5" gives 1250.5
                // and "2e3" gives 2000, while a null or unparseable string leaves NaN.
                if (!double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.GetCultureInfo("en-US"), out doubleValue))
                {
                    doubleValue = double.NaN;
                }
                // The NaN is stored and ValueChanged raised before the exception, so the point
                // stays invalid and listeners see it even though the setter throws.
                xyValue.X = doubleValue;
                OnValueChanged();
                if (double.IsNaN(doubleValue))
                {
                    throw new ArgumentNullException("X-value");
                }
            }
        }

        /// <summary>
        /// YValue of the item
        /// </summary>
        public string YValue
        {
            get
            {
                // Y is read the same way as X: NaN shows as an empty string and any other value is
                // formatted with en-US rules.
                if (double.IsNaN(xyValue.Y))
                {
                    return string.Empty;
                }

                return xyValue.Y.ToString(CultureInfo.GetCultureInfo("en-US"));
            }

            set
            {
                double doubleValue;
                if (!double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.GetCultureInfo("en-US"), out doubleValue))
                {
                    doubleValue = double.NaN;
                }
                xyValue.Y = doubleValue;
                OnValueChanged();
                if (double.IsNaN(doubleValue))
                {
                    throw new ArgumentNullException("Y-value");
                }
            }
        }

        private XYValue xyValue;
    }
}
