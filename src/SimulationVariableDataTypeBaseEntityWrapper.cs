/*
 * Generic base that exposes a simulation variable's data type information to the editing
 * interfaces it implements. Data type, range, scaling and complex-member details are looked up on
 * each read through the protected Find methods. They come either from the variable itself or, when
 * a derived class reports an origin, from that origin element. With the defaults here there is no
 * origin, so lookups go to the variable's own data type. The editability flags derive from
 * HasOrigin and whether a data type exists.
 */
using System.Globalization;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Interfaces;
using torneTec.SystemDesk.Entities.Simulations.Utilities;
using torneTec.SystemDesk.Entities.SoftwareSystems;
using torneTec.SystemDesk.Entities.SoftwareSystems.Datatype;
using torneTec.SystemDesk.Entities.SoftwareSystems.InterfaceElements;
using torneTec.SystemDesk.Entities.SoftwareSystems.Variables;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    public class SimulationVariableDataTypeBaseEntityWrapper<EntityType> : NamedEntityWrapper<EntityType>, IDataTypeData, IComplexMemberData, IOriginData
        where EntityType : SimulationVariableDataTypeBase
    {
        /// <summary>
        /// Same object as the wrapped entity, kept under the base type so the Find methods can use
        /// its data type members without the generic parameter.
        /// </summary>
        private SimulationVariableDataTypeBase simulationVariableDataTypeBase;

        public SimulationVariableDataTypeBaseEntityWrapper(EntityType simulationVariableDataTypeBase)
            : base(simulationVariableDataTypeBase)
        {
            this.simulationVariableDataTypeBase = simulationVariableDataTypeBase;
        }

        protected SimulationVariableDataTypeBase SimulationVariableDataTypeBase
        {
            get { return this.simulationVariableDataTypeBase; }
        }

        public virtual string OriginName
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual INamedEntity Origin
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Default for a variable without an origin; a derived wrapper that overrides this switches
        /// the Find methods and the editability flags to the origin path.
        /// </summary>
        public virtual bool HasOrigin
        {
            get
            {
                return false;
            }
        }

        public virtual bool EditDataType
        {
            get
            {
                return !this.HasOrigin;
            }
        }

        /// <summary>
        /// Deletable and settable-from-library exclude each other: without an origin, a variable
        /// with a data type can only have it removed and one without can only get one from the
        /// library; with an origin both are false.
        /// </summary>
        public virtual bool IsDataTypeDeletable
        {
            get
            {
                return !this.HasOrigin && this.DataType != null;
            }
        }

        public virtual bool IsDataTypeEditable
        {
            get
            {
                return true;
            }
        }

        public virtual bool IsDataTypeSetableFromLibrary
        {
            get
            {
                return !this.HasOrigin && this.DataType == null;
            }
        }

        public virtual DataTypeValue DataType
        {
            // Looked up afresh on each read, not cached.
            get { return this.FindDataTypeValue(); }
        }

        public DataTypeValue SetDataTypeInstance(torneTec.SystemDesk.Entities.SoftwareSystems.Datatype.DataType dataType)
        {
            return this.EditableEntity.SetDataTypeInstance(dataType);
        }

        public void SetNewDataType()
        {
            this.EditableEntity.SetNewDataType();
        }

        public virtual string DataTypeName
        {
            get
            {
                DataTypeValue dataTypeValue = this.FindDataTypeValue();
                if (dataTypeValue != null)
                {
                    return dataTypeValue.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public virtual string MaxValue
        {
            get
            {
                Limit maxValue = this.FindMaxValue();
                if (maxValue != null)
                {
                    // Formatted with en-US, so a limit of 0.5 reads "0.5" whatever the UI culture;
                    // no limit found gives an empty string.
                    return maxValue.Value.ToString(CultureInfo.GetCultureInfo("en-US"));
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public virtual string MinValue
        {
            get
            {
                Limit minValue = this.FindMinValue();
                if (minValue != null)
                {
                    return minValue.Value.ToString(CultureInfo.GetCultureInfo("en-US"));
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public virtual string ScalingName
        {
            get
            {
                ScalingValue scalingValue = this.FindScaling();
                if (scalingValue != null)
                {
                    return scalingValue.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public virtual bool EditComplexMember
        {
            get
            {
                return this.HasComplexMember;
            }
        }

        public virtual string ComplexMemberName
        {
            get
            {
                // Each read also empties the ComplexMemberName error entry, so a message from a
                // rejected set disappears on the next read.
                this.ErrorList["ComplexMemberName"] = string.Empty;
                // Empty when the data type is neither a structure nor an array, even if a member
                // name is stored.
                if (this.HasComplexMember && this.SimulationVariableDataTypeBase.ComplexTypeMemberName != null)
                {
                    return this.SimulationVariableDataTypeBase.ComplexTypeMemberName;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ElementCheckResult elementCheckResult;
                // Unlike the getter, the setter does not depend on HasComplexMember; the entity's
                // check alone decides whether the name is stored.
                elementCheckResult = this.SimulationVariableDataTypeBase.CheckSetComplexTypeMemberName(value);
                if (elementCheckResult)
                {
                    this.ErrorList["ComplexMemberName"] = string.Empty;
                    this.SimulationVariableDataTypeBase.ComplexTypeMemberName = value;
                }
                else
                {
                    this.ErrorList["ComplexMemberName"] = elementCheckResult.MessageText;
                }
            }
        }

        public virtual bool HasComplexMember
        {
            get
            {
                return this.IsDataTypeStructure || this.IsDataTypeArray;
            }
        }

        /// <summary>
        /// A structure base type counts as complex regardless of any array width.
        /// </summary>
        protected bool IsDataTypeStructure
        {
            get
            {
                DataTypeValue dataTypeValue = this.FindDataTypeValue();
                if (dataTypeValue != null && dataTypeValue.BaseType == BaseTypeEnum.Structure)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        protected bool IsDataTypeArray
        {
            get
            {
                DataTypeValue dataTypeValue = this.FindDataTypeValue();
                // No width or a width of 1 counts as scalar. The data type decides first, e.g. a
                // width of 4 makes it an array; only otherwise is the origin data element's width
                // consulted.
                if (dataTypeValue != null && dataTypeValue.ArrayWidth.HasValue && dataTypeValue.ArrayWidth > 1)
                {
                    return true;
                }
                else
                {
                    DataElementValue dataElementValue = this.FindDataElementValue();
                    if (dataElementValue != null && dataElementValue.ArrayWidth.HasValue)
                    {
                        if (dataElementValue.ArrayWidth > 1)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        protected virtual DataTypeValue FindDataTypeValue()
        {
            DataTypeValue dataTypeValue = null;
            if (this.SimulationVariableDataTypeBase != null)
            {
                // The boolean result is not used; whatever the call writes to the out value is
                // returned, and a null variable gives null without calling it.
                this.SimulationVariableDataTypeBase.TryGetDataType(out dataTypeValue);
            }

            return dataTypeValue;
        }

        protected virtual DataElementValue FindDataElementValue()
        {
            // Null whenever Origin is not a DataElementValue, including the default null origin.
            return this.Origin as DataElementValue;
        }

        protected virtual ScalingValue FindScaling()
        {
            ScalingValue scaling = null;
            // Origin scaling is resolved through DataTypeHelpers. Without an origin, the local
            // data type's own scaling is used, and with neither the result is null.
            if (this.HasOrigin)
            {
                scaling = DataTypeHelpers.DetermineScaling((IBaseElement)this.Origin);
            }
            else if (this.SimulationVariableDataTypeBase.LocalDataType != null)
            {
                scaling = this.SimulationVariableDataTypeBase.LocalDataType.Scaling;
            }

            return scaling;
        }

        protected virtual Limit FindMaxValue()
        {
            // With an origin, only a data element or an operation argument supplies a maximum, and
            // only if its CheckGetMaxValue passes; any other origin type gives null. Without an
            // origin, the local data type is used under the same check.
            if (this.HasOrigin)
            {
                BaseElement originElement = this.Origin as BaseElement;
                if (originElement is DataElementValue)
                {
                    DataElementValue dataElement = originElement as DataElementValue;
                    if (dataElement.CheckGetMaxValue())
                    {
                        return dataElement.MaxValue;
                    }
                }
                else if (originElement is OperationArgumentValue)
                {
                    OperationArgumentValue operationArgument = originElement as OperationArgumentValue;
                    if (operationArgument.CheckGetMaxValue())
                    {
                        return operationArgument.MaxValue;
                    }
                }
            }
            else
            {
                // Reads LocalDataType rather than the TryGetDataType result used by DataType and
                // by the structure and array tests.
                DataTypeValue dataType = this.SimulationVariableDataTypeBase.LocalDataType;
                if (dataType != null)
                {
                    if (dataType.CheckGetMaxValue())
                    {
                        return dataType.MaxValue;
                    }
                }
            }

            return null;
        }

        protected virtual Limit FindMinValue()
        {
            // Mirrors FindMaxValue, using the minimum checks and values.
            if (this.HasOrigin)
            {
                BaseElement originElement = this.Origin as BaseElement;
                if (originElement is DataElementValue)
                {
                    DataElementValue dataElement = originElement as DataElementValue;
                    if (dataElement.CheckGetMinValue())
                    {
                        return dataElement.MinValue;
                    }
                }
                else if (originElement is OperationArgumentValue)
                {
                    OperationArgumentValue operationArgument = originElement as OperationArgumentValue;
                    if (operationArgument.CheckGetMinValue())
                    {
                        return operationArgument.MinValue;
                    }
                }
            }
            else
            {
                DataTypeValue dataType = this.SimulationVariableDataTypeBase.LocalDataType;
                if (dataType != null)
                {
                    if (dataType.CheckGetMinValue())
                    {
                        return dataType.MinValue;
                    }
                }
            }

            return null;
        }
    }
}
