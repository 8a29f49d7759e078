/*
 * Exposes a measurement, calibration or stimulation variable to the display-values spreadsheet
 * through validated properties. Most setters run the entity's matching Check method first and
 * write the value only when the check passes. They also record the check message, or an empty
 * string, in ErrorList under the property's name. The constructor keeps the entity and fills
 * vpuList from the simulation system of the enclosing result or experiment. VpuName translates
 * between names in that list and the entity's Vpu. Value properties return null while DataType is
 * null. Internal values of measured variables are computed from a copy of the physical values
 * through the data type's scaling. FindMaxValue and FindMinValue take limits from Origin before
 * deferring to the base.
 */
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.Simulations.Utilities;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Properties;
using torneTec.SystemDesk.Entities.SoftwareSystems.Datatype;
using torneTec.SystemDesk.Entities.SoftwareSystems.InternalBehaviour;
using torneTec.SystemDesk.Entities.SoftwareSystems.Variables;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Interfaces;
using System;
using System.Collections.Generic;

using System.Text;

using System.ComponentModel;
using torneTec.SystemDesk.Entities.SoftwareSystems.CalMeas;
using torneTec.SystemDesk.Entities.SoftwareSystems.InterfaceElements;
using System.Globalization;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// Handles the display values spreadsheet interaction for MeasCalStimVariableBase objects.
    /// </summary>
    /// <typeparam name="EntityType">The SystemDesk based MeasCalStimVariableBase Element</typeparam>
    public abstract class MeasCalStimVariableBaseEntityWrapper<EntityType> : SimulationVariableDataTypeBaseEntityWrapper<EntityType>, ITargetData, IValueData, INotifyPropertyChanged where EntityType : MeasCalStimVariableBase
    {
        #region member variables
        /// <summary>
        /// This is the same object the base constructor receives. It is assigned only in the
        /// constructor and returned by MeasCalStimVariable.
        /// </summary>
        private MeasCalStimVariableBase measCalStimVariableBase;
        /// <summary>
        /// Holds the simulation system's Vpus as they were at construction; InitVpuList is private
        /// and only the constructor calls it, so the list is not refreshed later.
        /// </summary>
        private List<Vpu> vpuList;
        #endregion

        #region constructor

        /// <summary>
        /// Initializes the Wrapper for Meas-, Calibration-, and StimulationVariables with the ElementBase object.
        /// </summary>
        /// <param name="measCalStimVariableBase">The MeasCalStimVariableBase Element.</param>
        protected MeasCalStimVariableBaseEntityWrapper(EntityType measCalStimVariableBase)
            : base(measCalStimVariableBase)
        {
            // Must be assigned before InitVpuList, because that method reads MeasCalStimVariable
            // to find the simulation system.
            this.measCalStimVariableBase = measCalStimVariableBase;
            //initialize vpu wrapper objects
            this.vpuList = new List<Vpu>();
            this.InitVpuList();
        }

        #endregion

        #region accessor

        #region wrapped entity
        /// <summary>
        /// Returns the MeasCalStimVariableBase (typeof CalibrationVariable oder MeasurementVariable oder StimulationVariable).
        /// </summary>
        protected MeasCalStimVariableBase MeasCalStimVariable
        {
            get
            {
                return this.measCalStimVariableBase;
            }
        }
        #endregion



        #region target
        /// <summary>
        /// Returns whether variables of the type allow the Vpu and TargetSymbolName to be changed. 
        /// </summary>

        public virtual bool EditTarget
        {
            get
            {
                // Only a VisibleCalibrationVariable allows target editing here; derived types may
                // override this.
                return this.MeasCalStimVariable.SimulationVariableType == SimulationVariableType.VisibleCalibrationVariable;
            }
        }

        public List<string> VpuNameList
        {
            get
            {
                // A new list is built on every read, in the order of the cached vpuList.
                List<string> namelist = new List<string>();
                foreach (Vpu vpu in vpuList)
                {
                    namelist.Add(vpu.Name);
                }
                return namelist;
            }
        }

        /// <summary>
        /// Gets the Vpu's name.
        /// </summary>
        public string VpuName
        {
            get
            {
                if (this.MeasCalStimVariable != null)
                {
                    ElementCheckResult result = ElementCheckResult.Empty;

                    // With no variable or no Vpu, the code falls through to the VpuIsUndefined
                    // resource text instead of an empty string.
                    if (this.MeasCalStimVariable.Vpu != null)
                    {
                        Vpu vpu = this.MeasCalStimVariable.Vpu;
                        // The search compares references against the cached list. A Vpu missing
                        // from the list is checked and named directly below, with the same
                        // ErrorList handling.
                        foreach (Vpu vpuEntity in this.vpuList)
                        {
                            if (vpuEntity == vpu)
                            {
                                result = vpuEntity.CheckGetName();
                                if (!result)
                                {
                                    this.ErrorList["VpuName"] = result.MessageText;
                                    return string.Empty;
                                }
                                this.ErrorList["VpuName"] = string.Empty;
                                return vpuEntity.Name;
                            }
                        }
                        result = vpu.CheckGetName();
                        if (!result)
                        {
                            this.ErrorList["VpuName"] = result.MessageText;
                            return string.Empty;
                        }
                        this.ErrorList["VpuName"] = string.Empty;
                        return vpu.Name;
                    }
                }
                return Properties.Resources.VpuIsUndefined;
            }
            set
            {
                // Null names are ignored. Matching uses a culture-invariant, case-sensitive
                // comparison, and the first matching Vpu decides before the loop stops. A name not
                // in the list changes nothing and leaves ErrorList untouched.
                if (value != null && this.MeasCalStimVariable != null)
                {
                    ElementCheckResult result = ElementCheckResult.Empty;

                    foreach (Vpu vpuEntity in this.vpuList)
                    {
                        if (value.Equals(vpuEntity.Name, StringComparison.InvariantCulture))
                        {
                            result = this.MeasCalStimVariable.CheckSetVpu(vpuEntity);
                            if (result)
                            {
                                this.ErrorList["VpuName"] = string.Empty;
                                this.MeasCalStimVariable.Vpu = vpuEntity;
                                break;
                            }
                            else
                            {
                                this.ErrorList["VpuName"] = result.MessageText;
                                break;
                            }
                        }
                    }
                }
            }
        }

        public Vpu Vpu
        {
            get
            {
                if (this.MeasCalStimVariable != null)
                {
                    return this.MeasCalStimVariable.Vpu;
                }
                return null;
            }
            set
            {
                if (this.MeasCalStimVariable != null)
                {
                    // Unlike VpuName, any Vpu object can be assigned here, including one outside
                    // vpuList; CheckSetVpu alone decides.
                    ElementCheckResult result = this.MeasCalStimVariable.CheckSetVpu(value);
                    if (result)
                    {
                        this.ErrorList["Vpu"] = string.Empty;
                        this.MeasCalStimVariable.Vpu = value;
                    }
                    else
                    {
                        this.ErrorList["Vpu"] = result.MessageText;
                    }
                }
            }
        }

        public string DisplayIdentifier
        {
            get
            {
                return this.MeasCalStimVariable.DisplayIdentifier;
            }
        }

        /// <summary>
        /// Gets the calibration/measurement target symbol name or get/sets MeasurementVariable's aggregated symbol names.
        /// </summary>
        public string TargetSymbolName
        {
            get
            {
                return this.MeasCalStimVariable.TargetSymbolName;
            }
            set
            {
                // A symbol name that fails the check is not written, and its message is stored
                // under TargetSymbolName.
                ElementCheckResult result = this.MeasCalStimVariable.CheckSetTargetSymbolName(value);
                if (result)
                {
                    this.ErrorList["TargetSymbolName"] = string.Empty;
                    this.MeasCalStimVariable.TargetSymbolName = value;
                }
                else
                {
                    this.ErrorList["TargetSymbolName"] = result.MessageText;
                }
            }
        }

        /// <summary>
        /// Gets the target element name.
        /// </summary>
        public string TargetElementName
        {
            get
            {
                // The element's name is used only when SwaElement is an INamedEntity whose name
                // check passes.
                if (((SimulationVariableDataTypeBase)MeasCalStimVariable).SwaElement != null)
                    // if not null ...
                    if (((SimulationVariableDataTypeBase)MeasCalStimVariable).SwaElement is INamedEntity)

                    {
                        ElementCheckResult checkResult = (((SimulationVariableDataTypeBase)MeasCalStimVariable).SwaElement as INamedEntity).CheckGetName();
                        if (checkResult)
                        {
                            this.ErrorList["TargetElementName"] = string.Empty;
                            return (((SimulationVariableDataTypeBase)MeasCalStimVariable).SwaElement as INamedEntity).Name;
                        }
                        this.ErrorList["TargetElementName"] = checkResult.MessageText;
                    }
                // The target symbol name stands in when the SwaElement is missing, unnamed or fails
                // its name check; only that check touches ErrorList.
                return this.TargetSymbolName;
            }
        }

        #endregion

        #region value

        /// <summary>
        /// Returns whether the wrapped element allow their values to be changed.
        /// </summary>
        public virtual bool EditValues
        {
            get
            {
                // Values count as editable exactly when a data type was found; derived types may
                // override this.
                return this.DataType != null;
            }
        }

        /// <summary>
        /// Gets the physical value for the scaling-based hex calibratables.
        /// Gets the physical value for the variables, which have no scaling information.
        /// </summary>
        public ConstantValue PhysicalValues
        {
            get
            {
                if (this.DataType != null && this.MeasCalStimVariable != null)
                {
                    // Reading while a data type is present also clears any PhysicalValues message
                    // left by a failed set.
                    this.ErrorList["PhysicalValues"] = string.Empty;
                    return MeasCalStimVariable.PhysicalValues;
                }
                return null;
            }
            set
            {
                if (this.MeasCalStimVariable != null)
                {
                    // A rejected value is never stored; only its message is kept in ErrorList.
                    ElementCheckResult result = this.MeasCalStimVariable.CheckSetPhysicalValues(value);
                    if (result)
                    {
                        this.ErrorList["PhysicalValues"] = string.Empty;
                        this.MeasCalStimVariable.PhysicalValues = value;
                        return;
                    }
                    else
                    {
                        this.ErrorList["PhysicalValues"] = result.MessageText;
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Gets the string representation of the physical value 
        /// </summary>
        public string PhysicalValuesDisplayName
        {
            get
            {
                // A null value, for example when there is no data type, displays as an empty
                // string.
                return this.GetStringRepresentation(this.PhysicalValues);
            }
        }


        /// <summary>
        /// Gets/Sets the internal value for the scaling-based hex calibratables.
        /// Gets/Sets the internal values for the variables, which have no scaling information.
        /// </summary>
        public ConstantValue InternalValues
        {
            get
            {
                if (this.DataType == null || this.MeasCalStimVariable == null)
                {
                    return null;
                }
                // Measured variables get internal values derived from the physical values on every
                // read. Other kinds return the stored InternalValues.
                if (this.MeasCalStimVariable.SimulationVariableType == SimulationVariableType.MeasuredVariable)
                {
                    return this.GetInternalValuesFromDsVarDesc();
                }
                return this.MeasCalStimVariable.InternalValues;
            }
            set
            {
                if (this.MeasCalStimVariable != null)
                {
                    // This value is written without a Check call or an ErrorList update, unlike
                    // PhysicalValues.
                    this.MeasCalStimVariable.InternalValues = value;
                }
            }
        }

        /// <summary>
        /// Gets the string representation of the internal values.
        /// </summary>
        public string InternalValuesDisplayName
        {
            get
            {
                return this.GetStringRepresentation(this.InternalValues);
            }
        }
        #endregion

        #endregion accessor

        #region protected/internal methods

        protected override DataTypeValue FindDataTypeValue()
        {
            if (this.MeasCalStimVariable != null)
            {
                // The variable's own LocalDataType takes precedence; the base lookup runs only
                // when it is null.
                DataTypeValue dataType = ((SimulationVariableDataTypeBase)MeasCalStimVariable).LocalDataType;

                if (dataType == null)
                {
                    dataType = base.FindDataTypeValue();
                }
                return dataType;
            }
            return null;
        }

        /// <summary>
        /// Limits are taken from Origin according to its concrete type, and the first type that
        /// matches decides. If that type's max check fails, or no type matches, the base result is
        /// returned.
        /// </summary>
        protected override Limit FindMaxValue()
        {
            if (HasOrigin)
            {
                BaseElement wrapped = Origin as BaseElement;
                if (wrapped != null)
                {
                    if (wrapped is DataTypeValue)
                    {
                        DataTypeValue dt = (DataTypeValue)wrapped;
                        if (dt.CheckGetMaxValue())
                        {
                            return dt.MaxValue;
                        }
                    }
                    else if (wrapped is InterRunnableVariableValue)
                    {
                        InterRunnableVariableValue irvv = (InterRunnableVariableValue)wrapped;
                        if (irvv.CheckGetMaxValue())
                        {
                            return irvv.MaxValue;
                        }
                    }
                    else if (wrapped is CalibrationElementValue)
                    {
                        // A calibration element reads its limit from its calibration array value
                        // rather than from itself.
                        CalibrationArrayValue cav = ((CalibrationElementValue)wrapped).CalibrationArrayValue;
                        if (cav.CheckGetMaxValue())
                        {
                            return cav.MaxValue;
                        }
                    }
                    else if (wrapped is IBCalibrationParameterValue)
                    {
                        CalibrationArrayValue cav = ((IBCalibrationParameterValue)wrapped).CalibrationArray;
                        if (cav.CheckGetMaxValue())
                        {
                            return cav.MaxValue;
                        }
                    }
                }
            }
            return base.FindMaxValue();
        }

        /// <summary>
        /// Besides the kinds FindMaxValue handles, DataElementValue and OperationArgumentValue also
        /// supply a minimum here. The first matching type decides, and the base is used when its
        /// check fails.
        /// </summary>
        protected override Limit FindMinValue()
        {
            if (HasOrigin)
            {
                BaseElement wrapped = Origin as BaseElement;
                if (wrapped != null)
                {
                    if (wrapped is DataTypeValue)
                    {
                        DataTypeValue dt = (DataTypeValue)wrapped;
                        if (dt.CheckGetMinValue())
                        {
                            return dt.MinValue;
                        }
                    }
                    else if (wrapped is DataElementValue)
                    {
                        DataElementValue dev = (DataElementValue)wrapped;
                        if (dev.CheckGetMinValue())
                        {
                            return dev.MinValue;
                        }
                    }
                    else if (wrapped is OperationArgumentValue)
                    {
                        OperationArgumentValue oav = (OperationArgumentValue)wrapped;
                        if (oav.CheckGetMinValue())
                        {
                            return oav.MinValue;
                        }
                    }
                    else if (wrapped is InterRunnableVariableValue)
                    {
                        InterRunnableVariableValue irvv = (InterRunnableVariableValue)wrapped;
                        if (irvv.CheckGetMinValue())
                        {
                            return irvv.MinValue;
                        }
                    }
                    else if (wrapped is CalibrationElementValue)
                    {
                        CalibrationArrayValue cav = ((CalibrationElementValue)wrapped).CalibrationArrayValue;
                        if (cav.CheckGetMinValue())
                        {
                            return cav.MinValue;
                        }
                    }
                    else if (wrapped is IBCalibrationParameterValue)
                    {
                        CalibrationArrayValue cav = ((IBCalibrationParameterValue)wrapped).CalibrationArray;
                        if (cav.CheckGetMinValue())
                        {
                            return cav.MinValue;
                        }
                    }
                }
            }
            return base.FindMinValue();
        }

        #endregion protected/internal methods

        #region private methods

        /// <summary>
        /// Populates the list of Vpus, in which the Vpu choosers show the Vpu's.
        /// </summary>
        private void InitVpuList()
        {
            if (this.vpuList == null)
            {
                this.vpuList = new List<Vpu>();
            }
            // Clearing first makes any repeated call replace the list rather than append to it.
            this.vpuList.Clear();


            SimulationSystem simulationSystem = null;
            // The simulation system comes from the Result when the variable sits under a result
            // node, and otherwise from its Experiment.
            if (MeasCalStimVariable.IsUnderResultNode())
            {
                simulationSystem = MeasCalStimVariable.Result().SimulationSystem;
            }
            else
            {
                simulationSystem = MeasCalStimVariable.Experiment().SimulationSystem;
            }

            // Without a simulation system the list stays empty, so VpuNameList is empty and the
            // VpuName setter can assign no Vpu.
            if (simulationSystem != null)
            {
                foreach (Vpu myVPU in simulationSystem.Vpus)
                {
                    this.vpuList.Add(myVPU);
                }
            }
            return;
        }

        /// <summary>
        /// Builds a array with the values specified for the ArrayConstant. Separator is ';'
        /// </summary>
        /// <param name="constantValue">ConstantValue to look at for creating a string representation, can be ComplexConstantValue or ConstantValueBase or ArrayConstantValue.</param>
        /// <returns>semicolon separated set of value for specified array constant</returns>
        private string GetStringRepresentation(ConstantValue constantValue)
        {
            if (constantValue == null)
            {
                return string.Empty;
            }
            // array
            if (constantValue is ArrayConstantValue)
            {
                StringBuilder sb = new StringBuilder();
                // The separator goes before every portion except the first. Example: portions 1.5
                // and 2 give "1.5; 2".
                foreach (ArrayConstantValuePortion val in ((ArrayConstantValue)constantValue).Portions)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append("; ");
                    }
                    sb.Append(val.PortionValue.Constant.ToString(CultureInfo.GetCultureInfo("en-US")));
                }
                return sb.ToString();
            }
            // record
            else if (constantValue is ComplexConstantValue)
            {
                // Records are shown by the value's Name, not by their member values.
                return ((ComplexConstantValue)constantValue).Name;
            }
            else
            {
                return constantValue.Constant.ToString(CultureInfo.GetCultureInfo("en-US")); // Use en-US so it won't matter what the language settings of the computer are.
            }
        }


        private ConstantValue GetInternalValuesFromDsVarDesc()
        {
            // Starting from PhysicalValues means a missing data type or variable yields null here.
            ConstantValue myInternalValues = this.PhysicalValues;
            if (myInternalValues == null)
            {
                return null;
            }

            //create a content copy for not changing the calibratables physical values
            myInternalValues = myInternalValues.DeepCopy() as ConstantValue;
            // This lookup prefers the variable's LocalDataType, just as the DataType lookup does.
            DataTypeValue localDatatype = FindDataTypeValue();

            // calc internal value based on physical value
            if (localDatatype != null)
            {
                // Without readable scaling, the copied physical values are returned unchanged as
                // the internal values.
                if (localDatatype.CheckGetScaling() == true)
                {
                    ScalingValue myScaling = localDatatype.Scaling;
                    double baseValue;
                    double internalValue;

                    if (myInternalValues is ArrayConstantValue)
                    {
                        foreach (ArrayConstantValuePortion val in ((ArrayConstantValue)myInternalValues).Portions)
                        {
                            // Each portion converts on its own; a portion whose conversion fails
                            // keeps its physical value.
                            if (ConversionHelper.TryConvertPhysicalIntoInternalValue(myScaling, val.PortionValue.Constant, out baseValue) == true)
                            {
                                val.PortionValue.Constant = baseValue;
                            }
                        }
                        return myInternalValues;
                    }
                    else
                    {
                        // Scalar case. If the scaling turns physical 10.0 into 100, Constant
                        // becomes 100; if conversion fails, 10.0 stays.
                        if (ConversionHelper.TryConvertPhysicalIntoInternalValue(myScaling, myInternalValues.Constant, out internalValue) == true)
                        {
                            myInternalValues.Constant = internalValue;
                        }
                    }
                }
            }
            return myInternalValues;
        }

        #endregion private methods

        #region event handling

        /// <summary>
        /// Notifies the application about changes.
        /// </summary>
        /// <param name="propertyName"></param>
        protected void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers attached, nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion event handling

        #region public events
        /// <summary>
        /// Occurs when a property has been changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
