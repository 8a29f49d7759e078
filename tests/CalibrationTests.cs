/*
 * Tests the two calibration-variable wrappers against Calibratable entities that are added to a
 * test model. They cover copying between physical and initial values, the complex-member flag, the
 * origin name and limits, and editability. They also cover the events wrapper's row: its name,
 * group, folder, image, deletion and change notices. Each test adds entities with Model.Add, wraps
 * them, changes the entity or the wrapper, and then asserts what the wrapper shows. Model.Notices
 * records the property names the wrapper announces, in order, so each expected array fixes both
 * which notices arrive and their sequence.
 */
using System.Collections.Generic;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.Simulations;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers;
using torneTec.SystemDesk.Entities.SoftwareSystems;
using torneTec.SystemDesk.Entities.SoftwareSystems.CalMeas;
using torneTec.SystemDesk.Entities.SoftwareSystems.Datatype;
using torneTec.SystemDesk.Entities.SoftwareSystems.Variables;
using Xunit;

namespace EntityWrappers.Tests
{
    /// <summary>A calibration variable and its row.</summary>
    public class CalibrationTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test starts with its own
        /// model and folders.
        /// </summary>
        private readonly Model model = new Model();

        [Fact]
        public void InitValuesAreCopiedOnlyWhileTheCalibratableHasThem()
        {
            Calibratable calibratable = Model.Add(model.Folder, new Calibratable { Name = "Gain", PhysicalValues = new ConstantValue { Constant = 2 } });
            CalibrationVariableEntityWrapper wrapper = new CalibrationVariableEntityWrapper(calibratable);

            // No InitValues exist yet, although PhysicalValues holds 2. The test expects get and
            // set to be disabled, and a put must leave InitValues null instead of copying 2 into
            // it.
            Assert.False(wrapper.EnableGetAndSet);
            wrapper.PutPhysicalValuesToInitValues();
            Assert.Null(calibratable.InitValues);

            // Setting InitValues enables the wrapper, and the get then copies 5 into
            // PhysicalValues.
            calibratable.InitValues = new ConstantValue { Constant = 5 };
            Assert.True(wrapper.EnableGetAndSet);
            wrapper.GetPhysicalValuesFromInitValues();
            Assert.Equal(5, calibratable.PhysicalValues.Constant);

            // After the physical value is changed to 6, putting it back must give InitValues 6 as
            // a separate object, because NotSame fails if both properties share one reference.
            calibratable.PhysicalValues.Constant = 6;
            wrapper.PutPhysicalValuesToInitValues();
            Assert.Equal(6, calibratable.InitValues.Constant);
            Assert.NotSame(calibratable.PhysicalValues, calibratable.InitValues);
        }

        [Fact]
        public void OnlyAStructureHasAComplexMemberAndTheOriginGivesTheLimits()
        {
            // An ArrayWidth of 4 alone does not count as a complex member; only the Structure base
            // type does.
            Calibratable calibratable = Model.Add(model.Folder, new Calibratable { Name = "Map", LocalDataType = new DataTypeValue { Name = "Arr", ArrayWidth = 4 } });
            CalibrationVariableEntityWrapper wrapper = new CalibrationVariableEntityWrapper(calibratable);
            Assert.False(wrapper.HasComplexMember);
            calibratable.LocalDataType.BaseType = BaseTypeEnum.Structure;
            Assert.True(wrapper.HasComplexMember);

            // When the origin is a calibration element, its array supplies the limits, -4 and 4,
            // and the wrapper shows them as text.
            CalibrationArrayValue array = new CalibrationArrayValue { Name = "Array", MinValue = new Limit(-4), MaxValue = new Limit(4) };
            calibratable.SwaElement = new CalibrationElementValue { Name = "Element", CalibrationArrayValue = array };
            Assert.Equal("Element", wrapper.OriginName);
            Assert.Equal("-4", wrapper.MinValue);
            Assert.Equal("4", wrapper.MaxValue);

            // For a calibration parameter the limits come from CalibrationArray. The missing
            // minimum shows as an empty string, not as zero.
            calibratable.SwaElement = new IBCalibrationParameterValue { Name = "Parameter", CalibrationArray = new CalibrationArrayValue { MaxValue = new Limit(8) } };
            Assert.Equal("8", wrapper.MaxValue);
            Assert.Equal(string.Empty, wrapper.MinValue);

            // A DataTypeValue used as the origin supplies its own limits directly.
            calibratable.SwaElement = new DataTypeValue { Name = "Type", MinValue = new Limit(1), MaxValue = new Limit(2) };
            Assert.Equal("1", wrapper.MinValue);
            Assert.Equal("2", wrapper.MaxValue);

            // EditTarget is false by default and becomes true once the variable is a visible
            // calibration variable.
            Assert.False(wrapper.EditTarget);
            calibratable.SimulationVariableType = SimulationVariableType.VisibleCalibrationVariable;
            Assert.True(wrapper.EditTarget);
        }

        [Fact]
        public void ACalibrationRowShowsAndEditsNameGroupFolderAndImage()
        {
            Calibratable calibratable = Model.Add(model.Folder, new Calibratable { Name = "Gain" });
            CalibrationVariableEntityWithEventsWrapper wrapper = new CalibrationVariableEntityWithEventsWrapper(calibratable);
            List<string> notices = Model.Notices(wrapper);

            // GroupName is the experiment and folder path of the calibratable.
            Assert.Equal("Gain", wrapper.CalibratableName);
            Assert.Equal("Experiment1/Folder1", wrapper.GroupName);
            // The row image must treat magenta as transparent.
            Model.AssertMagentaIsTransparent(wrapper.CalibratablesImage);

            wrapper.CalibratableName = "Gain2";
            // A name starting with an underscore is refused. The message window shows the entity's
            // own CheckSetName text, and the name stays Gain2.
            string shown = MessageWindow.Capture(() => wrapper.CalibratableName = "_Gain");
            Assert.Equal("Gain2", calibratable.Name);
            Assert.Contains(calibratable.CheckSetName("_Gain").MessageText, shown);

            // Moving the calibratable to the other folder changes its owner, so GroupName becomes
            // Folder2. The expected notices fix the order of name, group and folder.
            wrapper.CalibratableFolder = model.OtherFolder;
            Assert.Same(model.OtherFolder, wrapper.CalibratableFolder);
            Assert.Same(calibratable, Assert.Single(model.OtherFolder.Calibratables));
            Assert.Equal("Experiment1/Folder2", wrapper.GroupName);
            Assert.Equal(new[] { "CalibratableName", "GroupName", "CalibratableFolder" }, notices);

            // A second Gain2 in the first folder makes the move back a name clash. The move is
            // refused with a message, and the entity stays in OtherFolder.
            Model.Add(model.Folder, new Calibratable { Name = "Gain2" });
            shown = MessageWindow.Capture(() => wrapper.CalibratableFolder = model.Folder);
            Assert.Same(model.OtherFolder, calibratable.Owner);
            Assert.NotEmpty(shown);

            // While ErrorList holds an entry for CalibratableFolder, even an empty one, the test
            // expects the folder to read as null.
            wrapper.ErrorList["CalibratableFolder"] = string.Empty;
            Assert.Null(wrapper.CalibratableFolder);

            notices.Clear();
            // Deleting marks the entity deleted, removes it from its folder and sends exactly one
            // notice with this text.
            wrapper.DeleteCalibratableElement();
            Assert.True(calibratable.IsDeleted);
            Assert.Empty(model.OtherFolder.Calibratables);
            Assert.Equal(new[] { "Deleted a Element" }, notices);
        }

        [Fact]
        public void CalibratableChangesAreAnnouncedUntilDisconnected()
        {
            NamedElement first = new NamedElement { Name = "First" };
            Calibratable calibratable = Model.Add(model.Folder, new Calibratable { Name = "Gain", SwaElement = first });
            CalibrationVariableEntityWithEventsWrapper wrapper = new CalibrationVariableEntityWithEventsWrapper(calibratable);
            List<string> notices = Model.Notices(wrapper);

            // One change of PhysicalValues is expected to raise four notices: the values, their
            // display name, the internal values and the internal display name.
            calibratable.PhysicalValues = new ConstantValue();
            calibratable.Vpu = model.Vpu1;
            calibratable.TargetSymbolName = "sym";
            calibratable.LocalDataType = new DataTypeValue();
            calibratable.Description = "text";
            // A Description change on the origin element is announced under the same name, which
            // is why Description appears twice.
            first.Description = "origin text";
            Assert.Equal(new[] { "PhysicalValues", "PhysicalValuesDisplayName", "InternalValues", "InternalValuesDisplayName", "Vpu", "TargetSymbolName", "DataType", "Description", "Description" }, notices);

            NamedElement second = new NamedElement { Name = "Second" };
            // After SwaElement is replaced, the old origin must no longer be watched and the new
            // one must be. The notices from the replacement itself are cleared and not checked.
            calibratable.SwaElement = second;
            notices.Clear();
            first.Description = "ignored";
            second.Description = "seen";
            Assert.Equal(new[] { "Description" }, notices);

            // After DisconnectEvents, neither the calibratable nor its origin element announces
            // anything.
            wrapper.DisconnectEvents();
            notices.Clear();
            calibratable.Name = "Other";
            second.Description = "ignored";
            Assert.Empty(notices);
        }
    }
}
