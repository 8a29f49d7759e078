/*
 * Tests the two measurement wrappers against a small in-memory model. MeasurementEntityWrapper
 * turns VPU, raster, origin, limits and values into names and display strings, and records failed
 * checks in ErrorList. MeasurementEntityWithEventsWrapper adds the row's name, folder, image and
 * deletion, plus change notices. Each test puts a measurement into a folder of Model, wraps it,
 * and then changes either the wrapper or the entity directly before asserting what the other side
 * shows. In these tests a rejected edit leaves the entity unchanged and either stores the entity's
 * own check message in ErrorList or writes it to standard error, where MessageWindow.Capture
 * collects it.
 */
using System.Collections.Generic;
using System.Globalization;
using torneTec.SystemDesk.Entities.EcuConfigurations;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.Simulations;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers;
using torneTec.SystemDesk.Entities.SoftwareSystems.Datatype;
using torneTec.SystemDesk.Entities.SoftwareSystems.InterfaceElements;
using torneTec.SystemDesk.Entities.SoftwareSystems.InternalBehaviour;
using torneTec.SystemDesk.Entities.SoftwareSystems.Variables;
using Xunit;

namespace EntityWrappers.Tests
{
    /// <summary>A measurement and its row.</summary>
    public class MeasurementTests
    {
        /// <summary>
        /// xUnit builds a new instance of the test class for each test, so every test starts from
        /// its own fresh Model and no test sees another's changes.
        /// </summary>
        private readonly Model model = new Model();

        [Fact]
        public void AMeasurementTakesItsVpuAndRasterByName()
        {
            Measurement measurement = Model.Add(model.Folder, new Measurement { Name = "Speed" });
            MeasurementEntityWrapper wrapper = new MeasurementEntityWrapper(measurement);

            // With no VPU set, the name list offers the experiment's two VPUs, the name reads as a
            // fixed placeholder, and the raster list holds only the empty entry.
            Assert.Equal(new[] { "Vpu1", "Vpu2" }, wrapper.VpuNameList);
            Assert.Equal("VPU is undefined", wrapper.VpuName);
            Assert.Equal(new[] { string.Empty }, wrapper.RasterNameList);

            wrapper.VpuName = "Vpu1";
            Assert.Same(model.Vpu1, measurement.Vpu);
            Assert.Equal("Vpu1", wrapper.VpuName);
            // Vpu1's configuration has three OS tasks, but only Task10ms is listed after the
            // leading empty entry. TaskExtended is marked extended, and TaskInit has no sample
            // time.
            Assert.Equal(new[] { string.Empty, "Task10ms" }, wrapper.RasterNameList);

            wrapper.RasterName = "Task10ms";
            Assert.Same(model.Task10ms, measurement.OsTask);
            Assert.Equal("Task10ms", wrapper.RasterName);
            Assert.Same(model.Task10ms, wrapper.Raster);

            // The empty entry in the raster list means "no raster", so choosing it clears OsTask.
            wrapper.RasterName = string.Empty;
            Assert.Null(measurement.OsTask);

            wrapper.TargetSymbolName = "speed_sym";
            Assert.Equal("speed_sym", measurement.TargetSymbolName);
            // With no origin element, TargetElementName shows the symbol name that was just
            // written through.
            Assert.Equal("speed_sym", wrapper.TargetElementName);
        }

        [Fact]
        public void VpuAndRasterOutsideTheVariablesOwnSystemAreRejected()
        {
            Measurement measurement = Model.Add(model.Folder, new Measurement { Name = "Speed", Vpu = model.Vpu1 });
            MeasurementEntityWrapper wrapper = new MeasurementEntityWrapper(measurement);
            Vpu foreignVpu = new Vpu { Name = "Foreign" };

            // Vpu1 belongs to the experiment's system but this VPU belongs to none. The wrapper
            // keeps the old VPU and stores the entity's own rejection text under "Vpu".
            wrapper.Vpu = foreignVpu;
            Assert.Same(model.Vpu1, measurement.Vpu);
            Assert.Equal(measurement.CheckSetVpu(foreignVpu).MessageText, wrapper.ErrorList["Vpu"]);
            Assert.NotEmpty(wrapper.ErrorList["Vpu"]);
            // A name that is not in VpuNameList also leaves the VPU unchanged.
            wrapper.VpuName = "Foreign";
            Assert.Same(model.Vpu1, measurement.Vpu);

            EcuConfiguration otherConfiguration = new EcuConfiguration { Name = "Other" };
            var foreignTask = otherConfiguration.AddModuleConfiguration("Os").AddContainer("OsTask", "TaskX");
            wrapper.Raster = model.Task10ms;
            // The first assignment sets a valid raster, so the second one, a task from an
            // unrelated ECU configuration, has something to fail against. The old raster stays.
            wrapper.Raster = foreignTask;
            Assert.Same(model.Task10ms, measurement.OsTask);
            Assert.Equal(measurement.CheckSetOsTask(foreignTask).MessageText, wrapper.ErrorList["Raster"]);

            // Unlike an unknown VPU name, a raster name missing from the list clears the raster.
            // TaskExtended exists in Vpu1's configuration but is not offered.
            wrapper.RasterName = "TaskExtended";
            Assert.Null(measurement.OsTask);

            // Clearing the VPU is allowed and resets the "Vpu" error to an empty string rather
            // than removing the key.
            wrapper.Vpu = null;
            Assert.Null(measurement.Vpu);
            Assert.Equal(string.Empty, wrapper.ErrorList["Vpu"]);
        }

        [Fact]
        public void AVariableUnderAResultTakesTheResultsVpus()
        {
            Measurement measurement = Model.Add(Model.ResultFolder(), new Measurement { Name = "Speed" });
            MeasurementEntityWrapper wrapper = new MeasurementEntityWrapper(measurement);

            // For a folder under a result, the VPU list comes from the result's own system, not
            // from any experiment.
            Assert.Equal(new[] { "ResultVpu" }, wrapper.VpuNameList);
            wrapper.VpuName = "ResultVpu";
            Assert.Equal("ResultVpu", measurement.Vpu.Name);
        }

        [Fact]
        public void TheOriginFollowsTheSimulationVariableType()
        {
            NamedElement component = new NamedElement { Name = "Swc" };
            DataElementValue dataElement = new DataElementValue { Name = "Speed", Owner = component, MinValue = new Limit(1), MaxValue = new Limit(9) };
            Measurement measurement = Model.Add(model.Folder, new Measurement { Name = "M", SwaElement = dataElement, SimulationVariableType = SimulationVariableType.DataElementValue });
            MeasurementEntityWrapper wrapper = new MeasurementEntityWrapper(measurement);

            // Origin is SwaElement only while SimulationVariableType matches the element's kind.
            // OriginName is "owner/name", and the limits come from the origin's MinValue and
            // MaxValue.
            Assert.Same(dataElement, wrapper.Origin);
            Assert.Equal("Swc/Speed", wrapper.OriginName);
            Assert.Equal("1", wrapper.MinValue);
            Assert.Equal("9", wrapper.MaxValue);
            // When there is an origin, TargetElementName is the origin's plain name, not the
            // qualified one.
            Assert.Equal("Speed", wrapper.TargetElementName);

            // The type now says operation argument while SwaElement is still a data element, so
            // the mismatch leaves no origin and an empty name.
            measurement.SimulationVariableType = SimulationVariableType.OperationArgumentValue;
            Assert.False(wrapper.HasOrigin);
            Assert.Equal(string.Empty, wrapper.OriginName);

            InterRunnableVariableValue irv = new InterRunnableVariableValue { Name = "Irv", Owner = component, MinValue = new Limit(-3), MaxValue = new Limit(3) };
            measurement.SwaElement = irv;
            measurement.SimulationVariableType = SimulationVariableType.InterRunnableVariableValue;
            Assert.Equal("Swc/Irv", wrapper.OriginName);
            Assert.Equal("-3", wrapper.MinValue);
            Assert.Equal("3", wrapper.MaxValue);

            OperationArgumentValue argument = new OperationArgumentValue { Name = "Arg", Owner = new NamedElement(), MinValue = new Limit(2) };
            measurement.SwaElement = argument;
            measurement.SimulationVariableType = SimulationVariableType.OperationArgumentValue;
            Assert.Equal(string.Empty, wrapper.OriginName);
            // The argument's owner has no name, so building the qualified name fails. The wrapper
            // shows an empty name, stores the check message under "OriginName", and still shows
            // the limits.
            Assert.Equal(argument.CheckGetQualifiedName().MessageText, wrapper.ErrorList["OriginName"]);
            Assert.Equal("2", wrapper.MinValue);

            // The Other type has no origin kind at all.
            measurement.SimulationVariableType = SimulationVariableType.Other;
            Assert.Null(wrapper.Origin);
        }

        [Fact]
        public void TheTargetElementNameFallsBackToTheTargetSymbolName()
        {
            Measurement measurement = Model.Add(model.Folder, new Measurement { Name = "M", TargetSymbolName = "m_sym" });
            MeasurementEntityWrapper wrapper = new MeasurementEntityWrapper(measurement);
            Assert.Equal("m_sym", wrapper.TargetElementName);

            // An unnamed element with no matching variable type still shows the symbol name, and
            // an error is recorded under "TargetElementName".
            measurement.SwaElement = new DataElementValue();
            Assert.Equal("m_sym", wrapper.TargetElementName);
            Assert.NotEmpty(wrapper.ErrorList["TargetElementName"]);
        }

        [Fact]
        public void ValuesAreShownWithADotAndMeasuredInternalValuesAreConverted()
        {
            CultureInfo previous = CultureInfo.CurrentCulture;
            // German culture would normally write a decimal comma. Switching to it proves that the
            // display strings always use a dot. The finally block restores the culture so other
            // tests are unaffected.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                DataTypeValue dataType = new DataTypeValue { Name = "UInt16", Scaling = new ScalingValue { Factor = 2, Offset = 4 } };
                Measurement measurement = Model.Add(model.Folder, new Measurement { Name = "M", SimulationVariableType = SimulationVariableType.MeasuredVariable, PhysicalValues = new ConstantValue { Constant = 10.5 } });
                MeasurementEntityWrapper wrapper = new MeasurementEntityWrapper(measurement);
                // Without a data type the wrapper hides the stored constant: PhysicalValues reads
                // null, values are not editable, and the display is empty.
                Assert.Null(wrapper.PhysicalValues);
                Assert.False(wrapper.EditValues);
                Assert.Equal(string.Empty, wrapper.PhysicalValuesDisplayName);

                measurement.LocalDataType = dataType;
                Assert.Equal("10.5", wrapper.PhysicalValuesDisplayName);
                // For a measured variable, internal values are derived as (physical − offset) /
                // factor: (10.5 − 4) / 2 = 3.25. The stored physical constant is not changed.
                Assert.Equal("3.25", wrapper.InternalValuesDisplayName);
                Assert.Equal(10.5, measurement.PhysicalValues.Constant);

                ArrayConstantValue array = new ArrayConstantValue();
                foreach (double value in new double[] { 6, 8, 10 })
                {
                    array.Portions.Add(new ArrayConstantValuePortion { PortionValue = new ConstantValue { Constant = value } });
                }

                wrapper.PhysicalValues = array;
                Assert.Equal("6; 8; 10", wrapper.PhysicalValuesDisplayName);
                // Array portions are joined with "; " and each one is converted: (6 − 4) / 2 = 1,
                // (8 − 4) / 2 = 2, (10 − 4) / 2 = 3.
                Assert.Equal("1; 2; 3", wrapper.InternalValuesDisplayName);
                // Reading the internal display a second time leaves the physical display
                // unchanged, so the conversion does not write back.
                Assert.Equal("6; 8; 10", wrapper.PhysicalValuesDisplayName);

                dataType.Scaling.Factor = 0;
                // A zero factor would divide by zero, so the internal display falls back to the
                // physical values unchanged.
                Assert.Equal("6; 8; 10", wrapper.InternalValuesDisplayName);

                measurement.PhysicalValues = new ComplexConstantValue { Name = "Record1" };
                // A complex constant is shown by its name, not its contents.
                Assert.Equal("Record1", wrapper.PhysicalValuesDisplayName);

                measurement.SimulationVariableType = SimulationVariableType.Other;
                // The type is no longer a measured variable, so internal values are set directly
                // and shown without conversion.
                wrapper.InternalValues = new ConstantValue { Constant = 7 };
                Assert.Equal("7", wrapper.InternalValuesDisplayName);
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }

        [Fact]
        public void AMeasurementRowShowsAndEditsNameGroupTypeFolderAndImage()
        {
            Measurement measurement = Model.Add(model.Folder, new Measurement { Name = "Speed" });
            // The clashing "Taken" measurement sits first in OtherFolder, which is why the moved
            // measurement later lands at index 1.
            Model.Add(model.OtherFolder, new Measurement { Name = "Taken" });
            MeasurementEntityWithEventsWrapper wrapper = new MeasurementEntityWithEventsWrapper(measurement);
            List<string> notices = Model.Notices(wrapper);

            Assert.Equal("Speed", wrapper.MeasurementName);
            Assert.Equal("Folder1", wrapper.GroupName);
            Assert.Equal("Measurement", wrapper.MeasurementType);
            Assert.Equal("Speed", wrapper.ToString());
            // The row image's corner pixel must be fully transparent and its centre fully opaque.
            Model.AssertMagentaIsTransparent(wrapper.MeasurementsImage);

            wrapper.MeasurementName = "RoadSpeed";
            // A name with a space fails the entity's name check. The wrapper keeps "RoadSpeed" and
            // writes the check message to standard error instead of ErrorList.
            string shown = MessageWindow.Capture(() => wrapper.MeasurementName = "Road Speed");
            Assert.Equal("RoadSpeed", measurement.Name);
            Assert.Contains(measurement.CheckSetName("Road Speed").MessageText, shown);

            // Moving the row removes the measurement from Folder1, appends it to Folder2, and
            // announces the name, group and folder properties.
            wrapper.MeasurementFolder = model.OtherFolder;
            Assert.Same(model.OtherFolder, wrapper.MeasurementFolder);
            Assert.Same(measurement, model.OtherFolder.Measurements[1]);
            Assert.Empty(model.Folder.Measurements);
            Assert.Equal("Folder2", wrapper.GroupName);
            Assert.Contains("MeasurementName", notices);
            Assert.Contains("GroupName", notices);
            Assert.Contains("MeasurementFolder", notices);

            Model.Add(model.Folder, new Measurement { Name = "RoadSpeed" });
            // Folder1 already holds a "RoadSpeed", so the move is refused, the measurement stays
            // in Folder2, and the shown message names the clash.
            shown = MessageWindow.Capture(() => wrapper.MeasurementFolder = model.Folder);
            Assert.Same(model.OtherFolder, measurement.Owner);
            Assert.Contains("RoadSpeed", shown);

            wrapper.SetFolderErrorForMeasurement();
            // The second call shows that repeating it keeps one entry under "MeasurementFolder"
            // with the fixed text instead of failing.
            wrapper.SetFolderErrorForMeasurement();
            Assert.Equal("The entity has no folder.", wrapper.ErrorList["MeasurementFolder"]);

            wrapper.DeleteMeasurementsElement();
            Assert.True(measurement.IsDeleted);
            // Deleting marks the entity deleted and takes it out of its folder, leaving only
            // "Taken".
            Assert.Single(model.OtherFolder.Measurements);
        }

        [Fact]
        public void AMeasurementWithoutAFolderIsOnlyCheckedAgainstTheNewOne()
        {
            Measurement measurement = new Measurement { Name = "Loose" };
            Model.Add(model.Folder, new Measurement { Name = "Speed" });
            // The wrapper is built while the measurement is still owned. It is then detached by
            // hand so that it has no folder at all.
            MeasurementEntityWithEventsWrapper wrapper = new MeasurementEntityWithEventsWrapper(Model.Add(model.OtherFolder, measurement));
            model.OtherFolder.Measurements.Remove(measurement);
            measurement.Owner = null;

            wrapper.SetFolderErrorForMeasurement();
            wrapper.MeasurementFolder = model.Folder;
            // With no current folder, only the target folder is checked for a name clash. No clash
            // clears the error, yet the measurement is not added, so Owner stays null.
            Assert.False(wrapper.ErrorList.ContainsKey("MeasurementFolder"));
            Assert.Null(measurement.Owner);

            // Renaming to the name already used in Folder1 makes the same move fail: the message
            // is shown and the folder error stays.
            measurement.Name = "Speed";
            wrapper.SetFolderErrorForMeasurement();
            string shown = MessageWindow.Capture(() => wrapper.MeasurementFolder = model.Folder);
            Assert.NotEmpty(shown);
            Assert.True(wrapper.ErrorList.ContainsKey("MeasurementFolder"));
        }

        [Fact]
        public void EntityChangesAreAnnouncedUnderTheWrappersNamesUntilDisconnected()
        {
            DataElementValue first = new DataElementValue { Name = "First", DataType = new DataTypeValue { Name = "T1" } };
            Measurement measurement = Model.Add(model.Folder, new Measurement { Name = "M", SwaElement = first, SimulationVariableType = SimulationVariableType.DataElementValue });
            MeasurementEntityWithEventsWrapper wrapper = new MeasurementEntityWithEventsWrapper(measurement);
            List<string> notices = Model.Notices(wrapper);

            measurement.PhysicalValues = new ConstantValue { Constant = 1 };
            measurement.Vpu = model.Vpu1;
            measurement.OsTask = model.Task10ms;
            measurement.TargetSymbolName = "sym";
            measurement.LocalDataType = new DataTypeValue { Name = "Local" };
            measurement.Description = "text";
            // Each entity change is announced under the wrapper's own property names. Physical
            // values raise four names including both display strings, OsTask raises Raster and
            // RasterName, and LocalDataType raises DataType.
            Assert.Equal(new[] { "PhysicalValues", "PhysicalValuesDisplayName", "InternalValues", "InternalValuesDisplayName", "Vpu", "Raster", "RasterName", "TargetSymbolName", "DataType", "Description" }, notices);

            notices.Clear();
            // A data type change on the origin element is also forwarded as DataType.
            first.DataType = new DataTypeValue { Name = "T2" };
            Assert.Equal(new[] { "DataType" }, notices);

            DataElementValue second = new DataElementValue { Name = "Second" };
            measurement.SwaElement = second;
            notices.Clear();
            // After SwaElement is replaced, the old element's changes are no longer forwarded, and
            // the new element's changes are.
            first.DataType = null;
            Assert.Empty(notices);
            second.DataType = new DataTypeValue { Name = "T3" };
            Assert.Equal(new[] { "DataType" }, notices);

            // After disconnecting, neither the measurement's own changes nor its origin's changes
            // raise notices.
            wrapper.DisconnectEvents();
            notices.Clear();
            measurement.Name = "Other";
            second.DataType = null;
            Assert.Empty(notices);
        }
    }
}
