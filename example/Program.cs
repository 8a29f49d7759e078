using System;
using torneTec.SystemDesk.Entities.EcuConfigurations;
using torneTec.SystemDesk.Entities.EcuConfigurations.Core;
using torneTec.SystemDesk.Entities.Simulations;
using torneTec.SystemDesk.Entities.Simulations.EntityWrapper.Utilities;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers;
using torneTec.SystemDesk.Entities.Simulations.Signals;
using torneTec.SystemDesk.Entities.Topology;

namespace EntityWrappers.Example
{
    /// <summary>
    /// Does the host's part: builds a small model on the stand-in, creates the wrappers as the
    /// views do and prints what they show.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // the model: an experiment whose simulation system holds two VPUs
            Experiment experiment = new Experiment { Name = "Experiment1" };
            Vpu vpu1 = new Vpu { Name = "Vpu1" };
            Vpu vpu2 = new Vpu { Name = "Vpu2" };
            experiment.SimulationSystem.Vpus.Add(vpu1);
            experiment.SimulationSystem.Vpus.Add(vpu2);

            // the first VPU's ECU configuration with three OS tasks
            EcuInstanceValue ecu = new EcuInstanceValue { Name = "Ecu1" };
            EcuConfiguration ecuConfiguration = new EcuConfiguration { Name = "EcuConfiguration1" };
            ecu.EcuConfigurations.Add(ecuConfiguration);
            ModuleConfiguration os = ecuConfiguration.AddModuleConfiguration("Os");
            os.AddContainer("OsTask", "Task10ms").TaskSampleTime = 0.01;
            os.AddContainer("OsTask", "TaskExtended").ExtendedTask = true;
            os.AddContainer("OsTask", "TaskInit");
            vpu1.EcuConfiguration = ecuConfiguration;

            // a signal generator and a measurement in a variable folder
            SignalGenerator generator = experiment.AddNewSignalGenerator();
            VariableFolder folder = new VariableFolder { Name = "Measurements" };
            experiment.VariableFolders.Add(folder);
            Measurement measurement = new Measurement { Name = "EngineSpeed" };
            folder.Measurements.Add(measurement);

            // the target modules that the host registers at start
            TsmInformationHelper.TargetModulesAvailable.Add(new TsmInformation("gcc", "gcc", "4.8", "BoardA"));
            TsmInformationHelper.TargetModulesAvailable.Add(new TsmInformation("tasking", "tasking", "6.2", "BoardB"));

            // the VPU view: board and compiler, then a drift that the check rejects
            VpuEntityWrapper vpuWrapper = new VpuEntityWrapper(vpu1);
            vpuWrapper.Board = "BoardB";
            vpuWrapper.Compiler = "tasking (6.2)";
            Console.WriteLine("Tsm: " + vpuWrapper.Tsm);
            vpuWrapper.Drift = double.PositiveInfinity;
            Console.WriteLine("Drift error: " + vpuWrapper.ErrorList["Drift"]);

            // the signal generator view: a linear ramp given by its duration
            SignalGeneratorEntityWrapper generatorWrapper = new SignalGeneratorEntityWrapper(generator);
            generatorWrapper.SignalFormName = "Linear ramp";
            RampSignalEntityWrapper rampWrapper = new RampSignalEntityWrapper((RampSignal)generatorWrapper.SignalParam);
            rampWrapper.FirstValue = 2;
            rampWrapper.LastValue = 8;
            rampWrapper.Duration = 3;
            Console.WriteLine("Slope: " + rampWrapper.Slope);

            // the measurement view: VPU and raster chosen by name
            MeasurementEntityWrapper measurementWrapper = new MeasurementEntityWrapper(measurement);
            measurementWrapper.VpuName = "Vpu1";
            measurementWrapper.RasterName = "Task10ms";
            Console.WriteLine("Rasters: [" + string.Join(", ", measurementWrapper.RasterNameList) + "]");
            Console.WriteLine("Raster: " + measurementWrapper.RasterName);
            Console.WriteLine("VPU: " + measurementWrapper.VpuName);
        }
    }
}
