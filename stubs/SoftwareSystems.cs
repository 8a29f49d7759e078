// Stand-in for the host tool's entity model: data types, interface and calibration elements,
// variables, code descriptors and VPU ports. Plain classes with only the members that src/ calls.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.Simulations;
using torneTec.SystemDesk.Entities.SoftwareSystems.Datatype;

namespace torneTec.SystemDesk.Entities.SoftwareSystems
{
    public enum BaseTypeEnum
    {
        Integer,
        Float,
        Boolean,
        Structure
    }
}

namespace torneTec.SystemDesk.Entities.SoftwareSystems.Datatype
{
    /// <summary>A lower or upper limit.</summary>
    public class Limit
    {
        public Limit(double value)
        {
            Value = value;
        }

        public double Value { get; }
    }

    /// <summary>A linear scaling: internal = (physical - Offset) / Factor.</summary>
    public class ScalingValue : NamedElement
    {
        public double Factor { get; set; } = 1;

        public double Offset { get; set; }
    }

    /// <summary>An element with optional limits.</summary>
    public class LimitedElement : NamedElement
    {
        private Limit minValue;
        private Limit maxValue;

        public Limit MinValue
        {
            get { return minValue; }
            set { Set(ref minValue, value); }
        }

        public Limit MaxValue
        {
            get { return maxValue; }
            set { Set(ref maxValue, value); }
        }

        public ElementCheckResult CheckGetMinValue()
        {
            return ElementCheckResult.That(minValue != null, "The " + ElementType + " has no minimum value.");
        }

        public ElementCheckResult CheckGetMaxValue()
        {
            return ElementCheckResult.That(maxValue != null, "The " + ElementType + " has no maximum value.");
        }
    }

    /// <summary>A data type of the library.</summary>
    public class DataType : NamedElement
    {
        public BaseTypeEnum BaseType { get; set; }
    }

    /// <summary>A data type instance used by an element.</summary>
    public class DataTypeValue : LimitedElement
    {
        private ScalingValue scaling;

        public BaseTypeEnum BaseType { get; set; }

        public int? ArrayWidth { get; set; }

        public ScalingValue Scaling
        {
            get { return scaling; }
            set { Set(ref scaling, value); }
        }

        public ElementCheckResult CheckGetScaling()
        {
            return ElementCheckResult.That(scaling != null, "The data type " + Name + " has no scaling.");
        }
    }

    /// <summary>An element with limits and a data type.</summary>
    public class TypedElement : LimitedElement
    {
        private DataTypeValue dataType;

        public DataTypeValue DataType
        {
            get { return dataType; }
            set { Set(ref dataType, value); }
        }
    }
}

namespace torneTec.SystemDesk.Entities.SoftwareSystems.InterfaceElements
{
    public class DataElementValue : TypedElement
    {
        public int? ArrayWidth { get; set; }
    }

    public class OperationArgumentValue : TypedElement
    {
    }
}

namespace torneTec.SystemDesk.Entities.SoftwareSystems.InternalBehaviour
{
    public class InterRunnableVariableValue : TypedElement
    {
    }
}

namespace torneTec.SystemDesk.Entities.SoftwareSystems.CalMeas
{
    public class CalibrationArrayValue : LimitedElement
    {
    }

    public class CalibrationElementValue : NamedElement
    {
        public CalibrationArrayValue CalibrationArrayValue { get; set; }
    }

    public class IBCalibrationParameterValue : NamedElement
    {
        public CalibrationArrayValue CalibrationArray { get; set; }
    }
}

namespace torneTec.SystemDesk.Entities.SoftwareSystems.Variables
{
    /// <summary>A scalar value.</summary>
    public class ConstantValue
    {
        public double Constant { get; set; }

        public virtual ConstantValue DeepCopy()
        {
            return new ConstantValue { Constant = Constant };
        }
    }

    public class ArrayConstantValuePortion
    {
        public ConstantValue PortionValue { get; set; }
    }

    public class ArrayConstantValue : ConstantValue
    {
        public List<ArrayConstantValuePortion> Portions { get; } = new List<ArrayConstantValuePortion>();

        public override ConstantValue DeepCopy()
        {
            ArrayConstantValue copy = new ArrayConstantValue { Constant = Constant };
            copy.Portions.AddRange(Portions.Select(p => new ArrayConstantValuePortion { PortionValue = p.PortionValue.DeepCopy() }));
            return copy;
        }
    }

    /// <summary>A record value, shown by its name.</summary>
    public class ComplexConstantValue : ConstantValue
    {
        public string Name { get; set; }

        public override ConstantValue DeepCopy()
        {
            return new ComplexConstantValue { Constant = Constant, Name = Name };
        }
    }

    public class CalStimVariableBase : MeasCalStimVariableBase
    {
    }

    public class Calibratable : CalStimVariableBase
    {
        private ConstantValue initValues;

        public ConstantValue InitValues
        {
            get { return initValues; }
            set { Set(ref initValues, value); }
        }

        public bool HasInitValues
        {
            get { return initValues != null; }
        }

        public void GetPhysicalValuesFromInitValues()
        {
            PhysicalValues = initValues.DeepCopy();
        }

        public void PutPhysicalValuesToInitValues()
        {
            InitValues = PhysicalValues == null ? null : PhysicalValues.DeepCopy();
        }
    }
}

namespace torneTec.SystemDesk.Entities.SoftwareSystems.Implementation
{
    public enum CodeTypeEnum
    {
        [Description("Source code")]
        SourceCode,

        [Description("Object file")]
        ObjectCode,

        [Description("Library")]
        Library,

        Other
    }

    public class CodeDescriptor : NamedElement
    {
        private CodeTypeEnum codeType;

        public CodeTypeEnum CodeType
        {
            get { return codeType; }
            set { Set(ref codeType, value); }
        }

        public ElementCheckResult CheckSetCodeType(CodeTypeEnum value)
        {
            return ElementCheckResult.Empty;
        }
    }
}

namespace torneTec.SystemDesk.Entities.SoftwareSystems.Build.SimulationApplicationCodes
{
    public class VpuPort : SimulationVariableDataTypeBase
    {
        private SDVpuPortDirection vpuPortDirection = SDVpuPortDirection.componentInput;

        public SDVpuPortDirection VpuPortDirection
        {
            get { return vpuPortDirection; }
            set { Set(ref vpuPortDirection, value); }
        }

        public List<double> InitialValues { get; } = new List<double>();
    }
}
