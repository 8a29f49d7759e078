using torneTec.SystemDesk.Entities.Simulations.Signals;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// Custom wrapper for constant signal.
    /// </summary>
    public class ConstantSignalEntityWrapper : BaseEntityWrapper<ConstantSignal>
    {
        /// <summary>
        /// Kept for direct access to the wrapped constant signal; the same object is given to the
        /// base wrapper.
        /// </summary>
        private ConstantSignal constantSignal;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantSignalEntityWrapper"/> class.
        /// </summary>
        /// <param name="constantSignal">
        /// The wrapped constant signal.</param>
        public ConstantSignalEntityWrapper(ConstantSignal constantSignal)
            : base(constantSignal)
        {
            this.constantSignal = constantSignal;
        }

        /// <summary>
        /// Gets or sets the constant value.
        /// </summary>
        public double ConstantValue
        {
            get
            {
                return this.constantSignal.ConstantValue;
            }
            set
            {
                ElementCheckResult result = this.constantSignal.CheckSetConstantValue(value);

                // A rejected value leaves the stored constant unchanged and records the check
                // message for this field; a valid one clears the error.
                if (result)
                {
                    base.ErrorList["ConstantValue"] = string.Empty;

                    this.constantSignal.ConstantValue = value;
                }
                else
                {
                    base.ErrorList["ConstantValue"] = result.MessageText;
                }
            }
        }
    }
}
