/*
 * Tests with xUnit how a stimulus variable wrapper picks a signal generator by name, and how the
 * row wrapper with events edits name and folder and reports changes. The Model field gives each
 * test its own experiment, folders and first generator. Rejected generator edits land in
 * ErrorList. Rejected row edits show up in text caught from MessageWindow, while the variable
 * keeps its old state.
 */
using System.Collections.Generic;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.Simulations;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers;
using torneTec.SystemDesk.Entities.SoftwareSystems.Datatype;
using Xunit;

namespace EntityWrappers.Tests
{
    /// <summary>A stimulus variable and its row.</summary>
    public class StimulusTests
    {
        /// <summary>
        /// Last entry of every generator list; choosing it clears the variable's generator, and the
        /// shown name then reads empty.
        /// </summary>
        private const string NoGenerator = "No signal generator";

        private readonly Model model = new Model();

        [Fact]
        public void AStimulusVariableChoosesOrCreatesItsSignalGenerator()
        {
            StimulusVariable variable = Model.Add(model.Folder, new StimulusVariable { Name = "Throttle" });
            StimulusVariableEntityWrapper wrapper = new StimulusVariableEntityWrapper(variable);

            // Names come from the variable's experiment, with the no-generator entry last. A
            // created generator is expected at index 1 and listed before that entry.
            Assert.Equal(new[] { "SignalGenerator1", NoGenerator }, wrapper.SignalGeneratorList);
            wrapper.SignalGeneratorName = "SignalGenerator1";
            Assert.Same(model.Generator, variable.SignalGenerator);
            Assert.Equal("SignalGenerator1", wrapper.SignalGeneratorName);

            SignalGenerator created = wrapper.CreateNewSignalGenerator();
            Assert.Same(created, model.Experiment.SignalGenerators[1]);
            wrapper.SignalGeneratorName = created.Name;
            Assert.Same(created, wrapper.SignalGenerator);
            Assert.Equal(new[] { "SignalGenerator1", "SignalGenerator2", NoGenerator }, wrapper.SignalGeneratorList);

            wrapper.SignalGeneratorName = NoGenerator;
            Assert.Null(variable.SignalGenerator);
            Assert.Equal(string.Empty, wrapper.SignalGeneratorName);
        }

        [Fact]
        public void AGeneratorOfAnotherExperimentIsRejected()
        {
            StimulusVariable variable = Model.Add(model.Folder, new StimulusVariable { Name = "Throttle", SignalGenerator = model.Generator });
            StimulusVariableEntityWrapper wrapper = new StimulusVariableEntityWrapper(variable);
            SignalGenerator foreign = new Experiment { Name = "Other" }.AddNewSignalGenerator();

            // A generator of another experiment is refused with CheckSetSignalGenerator's text. A
            // name not in the list leaves the generator as it was.
            wrapper.SignalGenerator = foreign;
            Assert.Same(model.Generator, variable.SignalGenerator);
            Assert.Equal(variable.CheckSetSignalGenerator(foreign).MessageText, wrapper.ErrorList["SignalGenerator"]);
            Assert.NotEmpty(wrapper.ErrorList["SignalGenerator"]);

            wrapper.SignalGeneratorName = "Unknown";
            Assert.Same(model.Generator, variable.SignalGenerator);
        }

        [Fact]
        public void AStimulusVariableUnderAResultListsTheResultsGenerators()
        {
            // Under a result folder, the list comes from that result's generators.
            StimulusVariable variable = Model.Add(Model.ResultFolder(), new StimulusVariable { Name = "Throttle" });
            StimulusVariableEntityWrapper wrapper = new StimulusVariableEntityWrapper(variable);

            Assert.Equal(new[] { "ResultGenerator", NoGenerator }, wrapper.SignalGeneratorList);
            wrapper.SignalGeneratorName = "ResultGenerator";
            Assert.Equal("ResultGenerator", variable.SignalGenerator.Name);
        }

        [Fact]
        public void AStimulusRowShowsAndEditsNameGroupFolderImageAndAnnouncesChanges()
        {
            StimulusVariable variable = Model.Add(model.Folder, new StimulusVariable { Name = "Throttle" });
            StimulusVariableEntityWithEventsWrapper wrapper = new StimulusVariableEntityWithEventsWrapper(variable);
            List<string> notices = Model.Notices(wrapper);

            Assert.Equal("Throttle", wrapper.StimulusVariableName);
            Assert.Equal("Folder1", wrapper.GroupName);
            Model.AssertMagentaIsTransparent(wrapper.StimulusVariablesImage);

            wrapper.StimulusVariableName = "Pedal";
            // Row renames report a refusal through the message window rather than ErrorList;
            // Pe-dal is refused and the name stays Pedal.
            string shown = MessageWindow.Capture(() => wrapper.StimulusVariableName = "Pe-dal");
            Assert.Equal("Pedal", variable.Name);
            Assert.Contains(variable.CheckSetName("Pe-dal").MessageText, shown);

            wrapper.StimulusVariableFolder = model.OtherFolder;
            Assert.Same(model.OtherFolder, wrapper.StimulusVariableFolder);
            Assert.Same(variable, Assert.Single(model.OtherFolder.StimulusVariables));

            // A second Pedal in Folder makes the move back clash, so the variable stays in
            // OtherFolder and a message is shown.
            Model.Add(model.Folder, new StimulusVariable { Name = "Pedal" });
            shown = MessageWindow.Capture(() => wrapper.StimulusVariableFolder = model.Folder);
            Assert.Same(model.OtherFolder, variable.Owner);
            Assert.NotEmpty(shown);

            variable.SignalGenerator = model.Generator;
            variable.LocalDataType = new DataTypeValue();
            // Only one name notice is expected for the two renames, since the refused one
            // announces nothing. Generator and data type changes made on the entity itself are
            // relayed too.
            Assert.Equal(new[] { "StimulusVariableName", "StimulusVariableFolder", "StimulusVariableFolder", "StimulusVariableFolder", "SignalGenerator", "DataType" }, notices);

            NamedElement origin = new NamedElement { Name = "Origin" };
            // Renaming the linked element also announces a name change on the row.
            variable.SwaElement = origin;
            notices.Clear();
            origin.Name = "Renamed";
            Assert.Equal(new[] { "StimulusVariableName" }, notices);

            // After DisconnectEvents, changes to neither the entity nor the linked element reach
            // the row.
            wrapper.DisconnectEvents();
            notices.Clear();
            variable.Name = "Other";
            origin.Name = "Again";
            Assert.Empty(notices);

            // Deleting through the row marks the variable deleted and takes it out of its folder.
            wrapper.DeleteStimulusVariableElement();
            Assert.True(variable.IsDeleted);
            Assert.Empty(model.OtherFolder.StimulusVariables);
        }
    }
}
