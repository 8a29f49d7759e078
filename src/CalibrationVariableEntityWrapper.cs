using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Utilities;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Properties;
using torneTec.SystemDesk.Entities.SoftwareSystems.Variables;
using System;
using System.Linq;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// The wrapper for the CalibrationVariable element, which provides all methods and properties for the DisplayValues spreadsheet interaction.
    /// An instance of CalibrationVariableEntityWrapper is created for each CalibrationVariable element, whenever the calibration variable collection is built.
    /// </summary>
    public class CalibrationVariableEntityWrapper : CalStimVariableBaseEntityWrapper<Calibratable>
    {
        /// <summary>
        /// Instantiates the CalibrationVariableEntityWrapper class.
        /// </summary>
        /// <param name="calibratable">The SystemDesk based Calibratable Element.</param>
        public CalibrationVariableEntityWrapper(Calibratable calibratable)
            : base(calibratable)
        {
        }


        /// <summary>
        /// Returns whether get/set commands should appear as active in the ribbon of the DisplayValues spreadsheet.
        /// Get physical values from initvalues or set physical values to initvalues.
        /// </summary>
        public bool EnableGetAndSet
        {
            get
            {
                // Get and set are only offered when the calibratable has init values to copy from
                // or to.
                return this.CalibrationVariable != null && this.CalibrationVariable.HasInitValues;
            }
        }

        /// <summary>
        /// Gets whether one CalibrationVariable has one of complex type data.
        /// </summary>
        public override bool HasComplexMember
        {
            get
            {
                return this.IsDataTypeStructure;
            }
        }

        /// <summary>
        /// Type conversion from the SystemDesk (.NET) type MeasCalStimVariable to an exact CalibrationVariable.
        /// </summary>
        protected Calibratable CalibrationVariable
        {
            get
            {
                if (this.MeasCalStimVariable is Calibratable)
                {
                    return this.MeasCalStimVariable as Calibratable;
                }
                return null;
            }
        }

        /// <summary>
        /// Sets the wrapped CalibrationVariable's physical values from its init values.
        /// </summary>
        public void GetPhysicalValuesFromInitValues()
        {
            // Both copy methods do nothing while EnableGetAndSet is false, so the ribbon state and
            // the action always agree.
            if (this.CalibrationVariable != null && this.EnableGetAndSet)
            {
                this.CalibrationVariable.GetPhysicalValuesFromInitValues();
            }
        }

        /// <summary>
        /// Sets the wrapped CalibrationVariable's init values from its physical values.
        /// </summary>
        public void PutPhysicalValuesToInitValues()
        {
            if (this.CalibrationVariable != null && this.EnableGetAndSet)
            {
                this.CalibrationVariable.PutPhysicalValuesToInitValues();
            }
        }
    }
}
