/*
 * Tests the wrappers for simulation settings and lists. These cover a configuration's stop time,
 * signal history, break time and recursion level, an experiment's signal generator list, and a
 * simulation system's VPU list. Each test sets values through a wrapper and reads them back from
 * the entity, or changes the entity and reads the wrapper's list. Model.Notices records the
 * announced property names, so each expected array fixes their count and order. A refused value
 * must leave the entity unchanged and put the entity's own check message into ErrorList under the
 * property's name.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using torneTec.SystemDesk.Entities.EntityFoundation.Collections;
using torneTec.SystemDesk.Entities.Simulations;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers;
using Xunit;

namespace EntityWrappers.Tests
{
    /// <summary>A simulation configuration, an experiment's generators and a system's VPUs.</summary>
    public class ExperimentTests
    {
        /// <summary>
        /// Each test gets a fresh model, because xUnit builds a new class instance for every test.
        /// </summary>
        private readonly Model model = new Model();

        [Fact]
        public void AConfigurationChecksItsTimesAndAnnouncesTheirChanges()
        {
            Configuration configuration = new Configuration { Name = "Configuration1" };
            ConfigurationEntityWrapper wrapper = new ConfigurationEntityWrapper(configuration);
            List<string> notices = Model.Notices(wrapper);

            // While the signal history is computed by default, setting StopTime to 20 also makes
            // SignalHistory 20.
            wrapper.StopTime = 20;
            Assert.Equal(20, configuration.StopTime);
            Assert.Equal(20, wrapper.SignalHistory);
            wrapper.ComputeSignalHistoryDefault = false;
            // With the default off, 30 is stored and -1 is refused. The configuration keeps 30,
            // and ErrorList holds the message CheckSetStopTime gives for -1.
            wrapper.StopTime = 30;
            wrapper.StopTime = -1;
            Assert.Equal(30, configuration.StopTime);
            Assert.Equal(configuration.CheckSetStopTime(-1).MessageText, wrapper.ErrorList["StopTime"]);
            // Five changes are made but only four notices are expected, and SignalHistory appears
            // only once, after the first stop time.
            Assert.Equal(new[] { "StopTime", "SignalHistory", "ComputeSignalHistoryDefault", "StopTime" }, notices);

            notices.Clear();
            // A signal history of 5 is kept and -5 is refused with an error. Switching the default
            // back on resets that error to an empty string.
            wrapper.SignalHistory = 5;
            wrapper.SignalHistory = -5;
            Assert.Equal(5, configuration.SignalHistory);
            Assert.NotEmpty(wrapper.ErrorList["SignalHistory"]);
            wrapper.ComputeSignalHistoryDefault = true;
            Assert.Equal(string.Empty, wrapper.ErrorList["SignalHistory"]);
            Assert.Equal(new[] { "SignalHistory", "ComputeSignalHistoryDefault", "SignalHistory" }, notices);
        }

        [Fact]
        public void TheBreakTimeIsTextAndTheRecursionLevelIsChosenByName()
        {
            // The German culture writes decimals with a comma, so the asserts show that BreakTime
            // is read and written with a point in any culture. The finally block restores the
            // previous culture so that other tests are not affected.
            CultureInfo previous = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                Configuration configuration = new Configuration { Name = "Configuration1", StopTime = 10 };
                ConfigurationEntityWrapper wrapper = new ConfigurationEntityWrapper(configuration);

                // A break time that has never been set reads as empty text.
                Assert.Equal(string.Empty, wrapper.BreakTime);
                wrapper.BreakTime = "2.5";
                Assert.Equal(2.5, configuration.BreakAtTime);
                Assert.Equal("2.5", wrapper.BreakTime);
                // With StopTime 10, a break time of 12 is refused. The value stays 2.5, and
                // ErrorList holds the message CheckSetBreakAtTime gives for 12.
                wrapper.BreakTime = "12";
                Assert.Equal(2.5, configuration.BreakAtTime);
                Assert.Equal(configuration.CheckSetBreakAtTime(12).MessageText, wrapper.ErrorList["BreakTime"]);
                // Text that is not a number is not refused. It sets the break time to NaN and
                // clears the error.
                wrapper.BreakTime = "none";
                Assert.True(double.IsNaN(configuration.BreakAtTime));
                Assert.Equal(string.Empty, wrapper.ErrorList["BreakTime"]);

                // The recursion levels are listed by display name, from widest to narrowest.
                // Setting a level by name maps it to the enum value, and an unknown name leaves
                // the level unchanged.
                Assert.Equal(new[] { "Simulation, simulation group and experiment", "Simulation and simulation group", "Simulation" }, wrapper.SimRecursionLevelList);
                wrapper.SimRecursionLevelName = "Simulation and simulation group";
                Assert.Equal(SimulationRecursionLevel.SimulationSimulationgroup, configuration.SimRecursionLevel);
                Assert.Equal("Simulation and simulation group", wrapper.SimRecursionLevelName);
                wrapper.SimRecursionLevelName = "Unknown";
                Assert.Equal(SimulationRecursionLevel.SimulationSimulationgroup, configuration.SimRecursionLevel);
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }

        [Fact]
        public void TheGeneratorListStartsWithTheAddNewEntryAndFollowsTheExperiment()
        {
            ExperimentEntityWithEventsWrapper wrapper = new ExperimentEntityWithEventsWrapper(model.Experiment);
            List<string> notices = Model.Notices(wrapper);
            string addNew = SignalGeneratorElementWrapper.AddNewSignalGeneratorItemName;

            // Entry 0 is a placeholder named AddNewSignalGeneratorItemName, and its ToString gives
            // the same text. The experiment's generators follow it in order.
            SignalGeneratorElementWrapper dummy = wrapper.SignalGeneratorWrapperList[0];
            Assert.Equal("Add new signal generator", addNew);
            Assert.True(dummy.IsAddNewDummy);
            Assert.Equal(addNew, dummy.Name);
            Assert.Equal(addNew, dummy.ToString());
            Assert.Equal(new[] { addNew, "SignalGenerator1" }, wrapper.SignalGeneratorWrapperList.Select(entry => entry.Name));

            // Adding or removing a generator on the experiment updates the list after the
            // placeholder, and the new entry wraps the same generator object.
            SignalGenerator added = model.Experiment.AddNewSignalGenerator();
            Assert.Equal(new[] { addNew, "SignalGenerator1", "SignalGenerator2" }, wrapper.SignalGeneratorWrapperList.Select(entry => entry.Name));
            Assert.Same(added, wrapper.SignalGeneratorWrapperList[2].SignalGenerator);
            model.Experiment.SignalGenerators.Remove(model.Generator);
            Assert.Equal(new[] { addNew, "SignalGenerator2" }, wrapper.SignalGeneratorWrapperList.Select(entry => entry.Name));

            dummy = wrapper.SignalGeneratorWrapperList[0];
            // Giving the placeholder a generator turns it into a normal entry that shows that
            // generator's name.
            dummy.SignalGenerator = added;
            Assert.False(dummy.IsAddNewDummy);
            Assert.Equal("SignalGenerator2", dummy.Name);

            // Replacing the whole SignalGenerators collection is followed as well. The list drops
            // back to the placeholder alone and then tracks the new collection.
            model.Experiment.SignalGenerators = new EntityList<SignalGenerator>(model.Experiment);
            Assert.Equal(new[] { addNew }, wrapper.SignalGeneratorWrapperList.Select(entry => entry.Name));
            model.Experiment.AddNewSignalGenerator();
            Assert.Equal(new[] { addNew, "SignalGenerator1" }, wrapper.SignalGeneratorWrapperList.Select(entry => entry.Name));
            // Only one notice is expected across all the adds, removes and the collection
            // replacement.
            Assert.Equal(new[] { "SignalGeneratorWrapperList" }, notices);
        }

        [Fact]
        public void TheExperimentOfAVariableGivesTheGeneratorList()
        {
            Measurement measurement = Model.Add(model.Folder, new Measurement { Name = "Speed" });
            // For a measurement, the wrapper edits the experiment the measurement belongs to. Its
            // entry 1, after the placeholder, is that experiment's generator.
            ExperimentEntityWithEventsWrapper wrapper = new ExperimentEntityWithEventsWrapper(measurement);

            Assert.Same(model.Experiment, wrapper.EditableEntity);
            Assert.Same(model.Generator, wrapper.SignalGeneratorWrapperList[1].SignalGenerator);
        }

        [Fact]
        public void TheVpuListFollowsTheSimulationSystem()
        {
            SimulationSystem system = model.Experiment.SimulationSystem;
            SimulationSystemEntityWithEventsWrapper wrapper = new SimulationSystemEntityWithEventsWrapper(system);
            List<string> notices = Model.Notices(wrapper);

            // Unlike the generator list, the VPU list has no placeholder, and its entries show the
            // same text through Name and ToString.
            Assert.Equal(new[] { "Vpu1", "Vpu2" }, wrapper.VpuWrapperList.Select(entry => entry.Name));
            Assert.Same(model.Vpu1, wrapper.VpuWrapperList[0].Vpu);
            system.Vpus.Add(new Vpu { Name = "Vpu3" });
            system.Vpus.Remove(model.Vpu1);
            Assert.Equal(new[] { "Vpu2", "Vpu3" }, wrapper.VpuWrapperList.Select(entry => entry.ToString()));

            // After the Vpus collection is replaced, only the VPUs of the new collection appear.
            system.Vpus = new EntityList<Vpu>(system);
            system.Vpus.Add(new Vpu { Name = "Vpu4" });
            Assert.Equal(new[] { "Vpu4" }, wrapper.VpuWrapperList.Select(entry => entry.Name));
            // Four VpuWrapperList notices are expected for the four changes: add, remove, replace
            // and add.
            Assert.Equal(Enumerable.Repeat("VpuWrapperList", 4), notices);
            // A VPU wrapper around null gives an empty name.
            Assert.Equal(string.Empty, new VpuElementWrapper(null).Name);
        }

        [Fact]
        public void AVariableGivesTheSystemOfItsExperimentOrItsResult()
        {
            // A variable in an experiment folder gives that experiment's simulation system. A
            // variable in a result folder gives the result's system instead, whose only VPU is
            // ResultVpu.
            Measurement inExperiment = Model.Add(model.Folder, new Measurement { Name = "Speed" });
            Assert.Same(model.Experiment.SimulationSystem, new SimulationSystemEntityWithEventsWrapper(inExperiment).EditableEntity);

            Measurement inResult = Model.Add(Model.ResultFolder(), new Measurement { Name = "Speed" });
            SimulationSystemEntityWithEventsWrapper wrapper = new SimulationSystemEntityWithEventsWrapper(inResult);
            Assert.Equal(new[] { "ResultVpu" }, wrapper.VpuWrapperList.Select(entry => entry.Name));
        }
    }
}
