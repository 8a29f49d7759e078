using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using torneTec.SystemDesk.Entities.EcuConfigurations;
using torneTec.SystemDesk.Entities.EcuConfigurations.Core;
using torneTec.SystemDesk.Entities.Simulations;
using torneTec.SystemDesk.Entities.SoftwareSystems.Variables;
using torneTec.SystemDesk.Entities.Topology;
using Xunit;

namespace EntityWrappers.Tests
{
    /// <summary>
    /// A small model on the stand-in: an experiment whose system holds two VPUs (the first with an
    /// ECU configuration and three OS tasks), a signal generator and two variable folders.
    /// </summary>
    internal class Model
    {
        public Model()
        {
            Experiment = new Experiment { Name = "Experiment1" };
            Vpu1 = new Vpu { Name = "Vpu1" };
            Vpu2 = new Vpu { Name = "Vpu2" };
            Experiment.SimulationSystem.Vpus.Add(Vpu1);
            Experiment.SimulationSystem.Vpus.Add(Vpu2);

            EcuInstanceValue ecu = new EcuInstanceValue { Name = "Ecu1" };
            EcuConfiguration = new EcuConfiguration { Name = "EcuConfiguration1" };
            ecu.EcuConfigurations.Add(EcuConfiguration);
            ModuleConfiguration os = EcuConfiguration.AddModuleConfiguration("Os");
            Task10ms = os.AddContainer("OsTask", "Task10ms");
            Task10ms.TaskSampleTime = 0.01;
            os.AddContainer("OsTask", "TaskExtended").ExtendedTask = true;
            os.AddContainer("OsTask", "TaskInit");
            Vpu1.EcuConfiguration = EcuConfiguration;

            Generator = Experiment.AddNewSignalGenerator();
            Folder = new VariableFolder { Name = "Folder1" };
            OtherFolder = new VariableFolder { Name = "Folder2" };
            Experiment.VariableFolders.Add(Folder);
            Experiment.VariableFolders.Add(OtherFolder);
        }

        public Experiment Experiment { get; }

        public Vpu Vpu1 { get; }

        public Vpu Vpu2 { get; }

        public EcuConfiguration EcuConfiguration { get; }

        public EcuConfigurationContainer Task10ms { get; }

        public SignalGenerator Generator { get; }

        public VariableFolder Folder { get; }

        public VariableFolder OtherFolder { get; }

        /// <summary>Puts a variable into a folder's list of its kind.</summary>
        public static T Add<T>(VariableFolder folder, T variable) where T : MeasCalStimVariableBase
        {
            if (variable is Measurement)
            {
                folder.Measurements.Add(variable as Measurement);
            }
            else if (variable is Calibratable)
            {
                folder.Calibratables.Add(variable as Calibratable);
            }
            else
            {
                folder.StimulusVariables.Add(variable as StimulusVariable);
            }

            return variable;
        }

        /// <summary>A result holding one VPU and one signal generator, with a folder.</summary>
        public static VariableFolder ResultFolder()
        {
            Result result = new Result { Name = "Result1" };
            result.SimulationSystem.Vpus.Add(new Vpu { Name = "ResultVpu" });
            result.SignalGenerators.Add(new SignalGenerator { Name = "ResultGenerator" });
            VariableFolder folder = new VariableFolder { Name = "ResultFolder" };
            result.VariableFolders.Add(folder);
            return folder;
        }

        /// <summary>Records the property names that an object announces.</summary>
        public static List<string> Notices(INotifyPropertyChanged source)
        {
            List<string> names = new List<string>();
            source.PropertyChanged += (sender, e) => names.Add(e.PropertyName);
            return names;
        }

        /// <summary>Asserts that a row image has its magenta background made transparent and keeps its mark.</summary>
        public static void AssertMagentaIsTransparent(Image image)
        {
            Bitmap bitmap = (Bitmap)image;
            Assert.Equal(0, bitmap.GetPixel(0, 0).A);
            Assert.Equal(255, bitmap.GetPixel(bitmap.Width / 2, bitmap.Height / 2).A);
        }
    }
}
