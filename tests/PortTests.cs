/*
 * Tests the wrappers for VPU ports and external VPU ports on hand-built ports and data types. A
 * port with no recognised origin element counts as raw and takes its limits, scaling and data type
 * name from its local data type. A data element or operation argument as SwaElement supplies
 * origin name, limits and scaling instead. The tests also cover direction choices by name, initial
 * value strings, complex member rules, and the data type editing flags, which change once a local
 * type exists. LocalType builds every data type used, always with the same limits and scaling.
 */
using System.Globalization;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.Simulations;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers;
using torneTec.SystemDesk.Entities.SoftwareSystems;
using torneTec.SystemDesk.Entities.SoftwareSystems.Build.SimulationApplicationCodes;
using torneTec.SystemDesk.Entities.SoftwareSystems.Datatype;
using torneTec.SystemDesk.Entities.SoftwareSystems.InterfaceElements;
using Xunit;

namespace EntityWrappers.Tests
{
    /// <summary>VPU ports, external VPU ports and their data type facts.</summary>
    public class PortTests
    {
        [Fact]
        public void ARawVpuPortShowsItsLocalDataTypeDirectionAndInitialValues()
        {
            VpuPort port = new VpuPort { Name = "Port1", LocalDataType = LocalType(BaseTypeEnum.Float, null) };
            port.InitialValues.AddRange(new double[] { 1, 2, 3 });
            VpuPortEntityWrapper wrapper = new VpuPortEntityWrapper(port);

            // No SwaElement makes the port raw, so limits and scaling come from the local type's
            // −0.5, 100.25 and "Percent".
            Assert.True(wrapper.IsRawVpuPort);
            Assert.Equal("Float32", wrapper.DataTypeName);
            Assert.Equal("-0.5", wrapper.MinValue);
            Assert.Equal("100.25", wrapper.MaxValue);
            Assert.Equal("Percent", wrapper.ScalingName);
            // A raw port allows none of the three data type actions but still lets the data type
            // itself be edited.
            Assert.False(wrapper.IsDataTypeEditable || wrapper.IsDataTypeDeletable || wrapper.IsDataTypeSetableFromLibrary);
            Assert.True(wrapper.EditDataType);

            Assert.Equal(new[] { "componentInput", "componentOutput", "componentInputOutput" }, wrapper.DirectionNameList);
            wrapper.DirectionName = "componentOutput";
            Assert.Equal(SDVpuPortDirection.componentOutput, port.VpuPortDirection);

            // Initial values are joined with ", ". The array size is shown only for more than one
            // value, so three values give "3" and one value gives an empty string.
            Assert.Equal("1, 2, 3", wrapper.InitialValue);
            Assert.Equal("3", wrapper.InitialValueArraySize);
            port.InitialValues.RemoveRange(1, 2);
            Assert.Equal("1", wrapper.InitialValue);
            Assert.Equal(string.Empty, wrapper.InitialValueArraySize);
            port.InitialValues.Clear();
            Assert.Equal(string.Empty, wrapper.InitialValue);

            // The given data type's name is copied into the port's local type.
            wrapper.SetDataTypeInstance(new DataType { Name = "UInt8", BaseType = BaseTypeEnum.Integer });
            Assert.Equal("UInt8", port.LocalDataType.Name);
            // A new data type is named after the port plus "_Type".
            wrapper.SetNewDataType();
            Assert.Equal("Port1_Type", port.LocalDataType.Name);
        }

        [Fact]
        public void AVpuPortWithAnOriginTakesLimitsAndScalingFromItWrittenWithADot()
        {
            CultureInfo previous = CultureInfo.CurrentCulture;
            // The culture is German so that the test proves values are written with a dot. It is
            // restored in finally.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                NamedElement component = new NamedElement { Name = "Swc" };
                DataElementValue origin = new DataElementValue { Name = "Speed", Owner = component, MinValue = new Limit(-1.5), MaxValue = new Limit(2.5), DataType = LocalType(BaseTypeEnum.Float, null) };
                VpuPortEntityWrapper wrapper = new VpuPortEntityWrapper(new VpuPort { Name = "Port1", SwaElement = origin });

                Assert.False(wrapper.IsRawVpuPort);
                Assert.Same(origin, wrapper.Origin);
                Assert.Equal("Swc/Speed", wrapper.OriginName);
                // The origin's limits (−1.5, 2.5) take priority over its data type's (−0.5,
                // 100.25), while the scaling name still comes from that data type.
                Assert.Equal("-1.5", wrapper.MinValue);
                Assert.Equal("2.5", wrapper.MaxValue);
                Assert.Equal("Percent", wrapper.ScalingName);
                Assert.True(wrapper.IsDataTypeEditable);
                Assert.False(wrapper.EditDataType);
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }

        [Fact]
        public void AnOperationArgumentIsAnOriginAndAFailingNameCheckGoesToTheErrorList()
        {
            OperationArgumentValue argument = new OperationArgumentValue { Name = "Result", MaxValue = new Limit(7) };
            VpuPortEntityWrapper wrapper = new VpuPortEntityWrapper(new VpuPort { Name = "Port1", SwaElement = argument });
            // With no owner, the origin name is the argument's bare name. A missing MinValue is
            // shown as an empty string.
            Assert.Equal("Result", wrapper.OriginName);
            Assert.Equal("7", wrapper.MaxValue);
            Assert.Equal(string.Empty, wrapper.MinValue);

            // An owner without a name makes the qualified-name check fail. The wrapper then shows
            // an empty name and stores the check message under "OriginName".
            argument.Owner = new NamedElement();
            Assert.Equal(string.Empty, wrapper.OriginName);
            Assert.Equal(argument.CheckGetQualifiedName().MessageText, wrapper.ErrorList["OriginName"]);
            Assert.NotEmpty(wrapper.ErrorList["OriginName"]);

            // A plain named element is neither a data element nor an operation argument, so the
            // port still counts as raw.
            Assert.True(new VpuPortEntityWrapper(new VpuPort { Name = "Port2", SwaElement = new NamedElement { Name = "Other" } }).IsRawVpuPort);
        }

        [Fact]
        public void AComplexMemberNeedsAStructureOrAnArrayWiderThanOne()
        {
            // A structure type allows a complex member name, which is stored and read back.
            VpuPort structured = new VpuPort { Name = "Port1", LocalDataType = LocalType(BaseTypeEnum.Structure, null) };
            VpuPortEntityWrapper wrapper = new VpuPortEntityWrapper(structured);
            Assert.True(wrapper.EditComplexMember);
            wrapper.ComplexMemberName = "Speed";
            Assert.Equal("Speed", wrapper.ComplexMemberName);

            VpuPort scalar = new VpuPort { Name = "Port2", LocalDataType = LocalType(BaseTypeEnum.Float, 1) };
            VpuPortEntityWrapper scalarWrapper = new VpuPortEntityWrapper(scalar);
            Assert.False(scalarWrapper.HasComplexMember);
            // An array width of 1 is a scalar, so the name is refused and the entity's check
            // message is stored.
            scalarWrapper.ComplexMemberName = "Speed";
            Assert.Null(scalar.ComplexTypeMemberName);
            Assert.Equal(scalar.CheckSetComplexTypeMemberName("Speed").MessageText, scalarWrapper.ErrorList["ComplexMemberName"]);
            Assert.NotEmpty(scalarWrapper.ErrorList["ComplexMemberName"]);
            // Reading the name back also resets that error entry to an empty string.
            Assert.Equal(string.Empty, scalarWrapper.ComplexMemberName);
            Assert.Equal(string.Empty, scalarWrapper.ErrorList["ComplexMemberName"]);

            // A local type with array width 4 allows a member.
            Assert.True(new VpuPortEntityWrapper(new VpuPort { Name = "Port3", LocalDataType = LocalType(BaseTypeEnum.Float, 4) }).HasComplexMember);
            // Here the width comes from the origin element itself, because its data type has no
            // array width.
            DataElementValue arrayOrigin = new DataElementValue { Name = "Values", ArrayWidth = 4, DataType = LocalType(BaseTypeEnum.Float, null) };
            Assert.True(new VpuPortEntityWrapper(new VpuPort { Name = "Port4", SwaElement = arrayOrigin }).HasComplexMember);
        }

        [Fact]
        public void AnExternalVpuPortShowsItsDirectionInitialValuesAndDataType()
        {
            ExternalVpuPort port = new ExternalVpuPort { Name = "ExtPort1" };
            port.InitialValues.AddRange(new double[] { 4, 5 });
            ExternalVpuPortEntityWrapper wrapper = new ExternalVpuPortEntityWrapper(port);

            // External ports offer different direction names from VPU ports, and Returnvalue is
            // set by name.
            Assert.Equal(new[] { "InPort", "OutPort", "Returnvalue" }, wrapper.DirectionNameList);
            wrapper.DirectionName = "Returnvalue";
            Assert.Equal(SDVpuPortDirection.Returnvalue, port.VpuPortDirection);
            Assert.Equal("4, 5", wrapper.InitialValue);
            Assert.Equal("2", wrapper.InitialValueArraySize);

            // With no local type, the names are empty, and the only data type action offered is
            // setting one from the library.
            Assert.Equal(string.Empty, wrapper.DataTypeName);
            Assert.Equal(string.Empty, wrapper.ScalingName);
            Assert.True(wrapper.IsDataTypeSetableFromLibrary);
            Assert.False(wrapper.IsDataTypeDeletable);

            wrapper.SetDataTypeInstance(new DataType { Name = "Float32", BaseType = BaseTypeEnum.Float });
            // The limit is set on the port's local type after assignment, and the wrapper reads it
            // live, showing "10".
            port.LocalDataType.MaxValue = new Limit(10);
            Assert.Equal("Float32", wrapper.DataTypeName);
            Assert.Equal("10", wrapper.MaxValue);
            Assert.True(wrapper.IsDataTypeDeletable);
            // Once a local type exists it can be deleted but no longer set from the library. An
            // external port never shows an origin here.
            Assert.False(wrapper.IsDataTypeSetableFromLibrary || wrapper.HasOrigin);
        }

        /// <summary>
        /// Every type is named "Float32" whatever its base type, and shares the limits −0.5 and
        /// 100.25 and the scaling "Percent". Tests therefore tell port and origin values apart by
        /// their limits.
        /// </summary>
        private static DataTypeValue LocalType(BaseTypeEnum baseType, int? arrayWidth)
        {
            return new DataTypeValue
            {
                Name = "Float32",
                BaseType = baseType,
                ArrayWidth = arrayWidth,
                MinValue = new Limit(-0.5),
                MaxValue = new Limit(100.25),
                Scaling = new ScalingValue { Name = "Percent" }
            };
        }
    }
}
