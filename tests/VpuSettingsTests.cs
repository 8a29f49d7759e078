/*
 * Tests with xUnit the wrappers for a VPU, its code descriptors and an external VPU. A value that
 * passes the entity's CheckSet is written and its ErrorList entry stays empty. A refused value
 * leaves the old one and stores the check's message, while enum and text settings pass straight
 * through. Name lists map display text to entities, and adding or removing code descriptors is
 * expected to change both the VPU and the wrapper list.
 */
using torneTec.SystemDesk.Entities.EcuConfigurations;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.Simulations;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers;
using torneTec.SystemDesk.Entities.Simulations.Messages;
using torneTec.SystemDesk.Entities.SoftwareSystems.Implementation;
using torneTec.SystemDesk.Entities.Topology;
using Xunit;

namespace EntityWrappers.Tests
{
    /// <summary>A VPU's settings, its code descriptors and an external VPU.</summary>
    public class VpuSettingsTests
    {
        [Fact]
        public void VpuSettingsAreWrittenOnAPassingCheckAndKeptOnAFailingOne()
        {
            Vpu vpu = new Vpu { Name = "Vpu1" };
            VpuEntityWrapper wrapper = new VpuEntityWrapper(vpu);

            wrapper.Drift = 1.5;
            wrapper.Offset = -2;
            wrapper.CompilerOptions = "-O2";
            Assert.Equal(1.5, vpu.Drift);
            Assert.Equal(-2, vpu.Offset);
            Assert.Equal("-O2", vpu.CompilerOptions);
            Assert.Equal(string.Empty, wrapper.ErrorList["Drift"]);

            // NaN drift and infinite offset are refused; the wrapper reads back 1.5 and -2.
            wrapper.Drift = double.NaN;
            wrapper.Offset = double.PositiveInfinity;
            Assert.Equal(1.5, wrapper.Drift);
            Assert.Equal(-2, wrapper.Offset);
            Assert.Equal(vpu.CheckSetDrift(double.NaN).MessageText, wrapper.ErrorList["Drift"]);
            Assert.Equal(vpu.CheckSetOffset(double.PositiveInfinity).MessageText, wrapper.ErrorList["Offset"]);
            Assert.NotEmpty(wrapper.ErrorList["Drift"]);

            wrapper.SerialBaudRate = PilSerialBaudRateEnum.Baud115200;
            wrapper.PilCommunicationPort = PilCommunicationPortEnum.Ethernet;
            wrapper.GenerateCodesizeInformation = true;
            wrapper.StoAreSynchronToOsaFile = true;
            Assert.Equal(PilSerialBaudRateEnum.Baud115200, vpu.PilSerialBaudRate);
            Assert.Equal(PilCommunicationPortEnum.Ethernet, vpu.PilCommunicationPort);
            Assert.True(vpu.GenerateCodesizeInformation && vpu.StoAreSynchronToOsaFile);
        }

        [Fact]
        public void XcpPortsAndBufferSizeRejectInvalidValues()
        {
            Vpu vpu = new Vpu { Name = "Vpu1", XcpPort1 = 5000, XcpPort2 = 5001 };
            VpuEntityWrapper wrapper = new VpuEntityWrapper(vpu);
            string invalidPort = BaseElement.GetMessageText(new XcpPortInvalidMessage());

            // Port 1 moves from 5000 to 6000 and is accepted.
            wrapper.XcpPortSystemDesk = 6000;
            Assert.Equal((ushort)6000, vpu.XcpPort1);
            Assert.Equal(string.Empty, wrapper.ErrorList["XcpPortSystemDesk"]);

            // With port 1 now at 6000, the same value for port 2 is expected to be refused and
            // 5001 kept, with CheckSetXcpPort2's text stored.
            wrapper.XcpPortExternal = 6000;
            Assert.Equal((ushort)5001, vpu.XcpPort2);
            Assert.Equal(vpu.CheckSetXcpPort2(6000).MessageText, wrapper.ErrorList["XcpPortExternal"]);

            // Null ports are refused with the general invalid-port message, not a CheckSet text,
            // and both ports keep their values.
            wrapper.XcpPortSystemDesk = null;
            wrapper.XcpPortExternal = null;
            Assert.Equal((ushort)6000, wrapper.XcpPortSystemDesk);
            Assert.Equal((ushort)5001, wrapper.XcpPortExternal);
            Assert.Equal(invalidPort, wrapper.ErrorList["XcpPortSystemDesk"]);
            Assert.Equal(invalidPort, wrapper.ErrorList["XcpPortExternal"]);

            wrapper.XcpTargetBufferSize = 8192;
            // A null buffer size likewise keeps 8192 and stores its own invalid-size message.
            wrapper.XcpTargetBufferSize = null;
            Assert.Equal(8192u, vpu.XcpTargetBufferSize);
            Assert.Equal(BaseElement.GetMessageText(new XcpTargetBufferSizeInvalidMessage()), wrapper.ErrorList["XcpTargetBufferSize"]);
        }

        [Fact]
        public void TheCodeCoveragePathIsCheckedOnlyWhileCoverageIsEnabled()
        {
            Vpu vpu = new Vpu { Name = "Vpu1" };
            VpuEntityWrapper wrapper = new VpuEntityWrapper(vpu);

            // A blank path is written and not flagged while coverage is off.
            wrapper.CodeCoveragePath = " ";
            Assert.Equal(" ", vpu.CodeCoveragePath);
            Assert.Equal(string.Empty, wrapper.ErrorList["CodeCoveragePath"]);

            // Enabling coverage rechecks the stored blank path and flags it without any new write.
            wrapper.EnableCodeCoverage = true;
            Assert.Equal(vpu.CheckSetCodeCoveragePath(" ").MessageText, wrapper.ErrorList["CodeCoveragePath"]);
            Assert.NotEmpty(wrapper.ErrorList["CodeCoveragePath"]);

            wrapper.CodeCoveragePath = "coverage";
            Assert.Equal("coverage", vpu.CodeCoveragePath);
            Assert.Equal(string.Empty, wrapper.ErrorList["CodeCoveragePath"]);

            // An empty path is refused while coverage is on, so "coverage" stays; turning coverage
            // off clears the entry.
            wrapper.CodeCoveragePath = "";
            Assert.Equal("coverage", vpu.CodeCoveragePath);
            Assert.NotEmpty(wrapper.ErrorList["CodeCoveragePath"]);

            wrapper.EnableCodeCoverage = false;
            Assert.Equal(string.Empty, wrapper.ErrorList["CodeCoveragePath"]);
        }

        [Fact]
        public void EcuConfigurationsComeFromTheEcuOfTheAssignedOne()
        {
            EcuInstanceValue ecu = new EcuInstanceValue { Name = "Ecu1" };
            EcuConfiguration first = new EcuConfiguration { Name = "Config1" };
            EcuConfiguration second = new EcuConfiguration { Name = "Config2" };
            ecu.EcuConfigurations.Add(first);
            ecu.EcuConfigurations.Add(second);
            Vpu vpu = new Vpu { Name = "Vpu1", EcuConfiguration = first };
            VpuEntityWrapper wrapper = new VpuEntityWrapper(vpu);

            // The list holds the configurations of the ECU that owns the assigned one. An unknown
            // name is ignored, and a VPU without a configuration gets an empty list.
            Assert.Equal(new[] { "Config1", "Config2" }, wrapper.EcuConfigurationList);
            wrapper.EcuConfiguration = "Config2";
            Assert.Same(second, vpu.EcuConfiguration);
            Assert.Equal("Config2", wrapper.EcuConfiguration);
            wrapper.EcuConfiguration = "Unknown";
            Assert.Same(second, vpu.EcuConfiguration);

            Assert.Empty(new VpuEntityWrapper(new Vpu { Name = "Vpu2" }).EcuConfigurationList);
        }

        [Fact]
        public void SilIsEnabledWithoutATsmOrWithAHostPcOne()
        {
            // SIL stays enabled with no Tsm or a HostPC Tsm. It reads as disabled for the BoardA
            // Tsm until the setter clears it.
            Assert.False(new VpuEntityWrapper(new Vpu { Name = "Vpu1" }).IsSilDisable);
            Assert.False(new VpuEntityWrapper(new Vpu { Name = "Vpu1", Tsm = @"HostPC\gcc_4.8" }).IsSilDisable);
            VpuEntityWrapper wrapper = new VpuEntityWrapper(new Vpu { Name = "Vpu1", Tsm = @"BoardA\gcc_4.8" });
            Assert.True(wrapper.IsSilDisable);
            wrapper.IsSilDisable = false;
            Assert.False(wrapper.IsSilDisable);
            Assert.True(new VpuEntityWrapper(new Vpu { Name = "Vpu1", IsMarkedForDeletion = true }).IsMarkedForDeletion);
        }

        [Fact]
        public void CodeDescriptorsAreAddedAndRemovedInTheVpuAndTheList()
        {
            Vpu vpu = new Vpu { Name = "Vpu1" };
            VpuEntityWrapper wrapper = new VpuEntityWrapper(vpu);

            CodeDescriptor added = wrapper.AddNewCodeDescriptor();
            Assert.Same(added, Assert.Single(vpu.CodeDescriptors));
            Assert.Same(added, Assert.Single(wrapper.CodeDescriptorList).EditableEntity);
            // GetCodeDescriptorAt returns null outside 0 to count - 1, here -1 and 1 for a single
            // descriptor.
            Assert.Same(added, wrapper.GetCodeDescriptorAt(0));
            Assert.Null(wrapper.GetCodeDescriptorAt(-1));
            Assert.Null(wrapper.GetCodeDescriptorAt(1));

            wrapper.RemoveCodeDescriptor(added);
            Assert.Empty(vpu.CodeDescriptors);
            Assert.Empty(wrapper.CodeDescriptorList);

            // A descriptor the VPU held before wrapping must also appear in the wrapper's list.
            Assert.Single(new VpuEntityWrapper(WithOneDescriptor()).CodeDescriptorList);
        }

        [Fact]
        public void RemovingAForeignCodeDescriptorShowsTheMessageAndChangesNothing()
        {
            Vpu vpu = WithOneDescriptor();
            VpuEntityWrapper wrapper = new VpuEntityWrapper(vpu);
            CodeDescriptor foreign = new CodeDescriptor { Name = "Foreign" };

            // Removing a descriptor the VPU does not hold shows CheckRemoveCodeDescriptor's text
            // and leaves both the VPU and the list at one entry.
            string shown = MessageWindow.Capture(() => wrapper.RemoveCodeDescriptor(foreign));

            Assert.Contains(vpu.CheckRemoveCodeDescriptor(foreign).MessageText, shown);
            Assert.Single(vpu.CodeDescriptors);
            Assert.Single(wrapper.CodeDescriptorList);
        }

        [Fact]
        public void CodeDescriptorNameTypeAndDescriptionAreEdited()
        {
            CodeDescriptor descriptor = new CodeDescriptor { Name = "Main", CodeType = CodeTypeEnum.SourceCode };
            CodeDescriptorEntityWrapper wrapper = new CodeDescriptorEntityWrapper(descriptor);

            wrapper.CodeName = "Main_2";
            // 2Main is refused and Main_2 kept.
            wrapper.CodeName = "2Main";
            Assert.Equal("Main_2", descriptor.Name);
            Assert.Equal(descriptor.CheckSetName("2Main").MessageText, wrapper.ErrorList["CodeName"]);

            // Code types are shown as display text: Source code, Object file and Other map to
            // SourceCode, ObjectCode and Other.
            Assert.Equal("Source code", wrapper.CodeType);
            wrapper.CodeType = "Object file";
            Assert.Equal(CodeTypeEnum.ObjectCode, descriptor.CodeType);
            wrapper.CodeType = "Other";
            Assert.Equal(CodeTypeEnum.Other, descriptor.CodeType);
            Assert.Equal("Other", wrapper.CodeType);

            wrapper.CodeDescription = "The main module";
            Assert.Equal("The main module", descriptor.Description);
        }

        [Fact]
        public void ExternalVpuDriftAndOffsetAreCheckedAndTheRestPassesThrough()
        {
            ExternalVpu externalVpu = new ExternalVpu { Name = "External1" };
            ExternalVpuEntityWrapper wrapper = new ExternalVpuEntityWrapper(externalVpu);

            // The external VPU checks drift and offset like a VPU, refusing NaN and negative
            // infinity, while the communication settings pass through.
            wrapper.Drift = 0.5;
            wrapper.Offset = 3;
            wrapper.Drift = double.NaN;
            wrapper.Offset = double.NegativeInfinity;
            Assert.Equal(0.5, externalVpu.Drift);
            Assert.Equal(3, externalVpu.Offset);
            Assert.Equal(externalVpu.CheckSetDrift(double.NaN).MessageText, wrapper.ErrorList["Drift"]);
            Assert.Equal(externalVpu.CheckSetOffset(double.NegativeInfinity).MessageText, wrapper.ErrorList["Offset"]);

            wrapper.PilCommunicationPort = PilCommunicationPortEnum.Com2;
            wrapper.StoAreSynchronToOsaFile = true;
            Assert.Equal(PilCommunicationPortEnum.Com2, externalVpu.PilCommunicationPort);
            Assert.True(externalVpu.StoAreSynchronToOsaFile);
        }

        /// <summary>
        /// Builds a VPU that already holds one code descriptor before any wrapper exists.
        /// </summary>
        private static Vpu WithOneDescriptor()
        {
            Vpu vpu = new Vpu { Name = "Vpu1" };
            vpu.AddNewCodeDescriptor();
            return vpu;
        }
    }
}
