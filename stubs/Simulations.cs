// Stand-in for the host tool's entity model: VPUs, ports, ECU configurations, experiments, results,
// simulation systems, signal generators, configurations and simulation variables.
// Plain classes with only the members that src/ calls; values are kept in fields.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using torneTec.SystemDesk.Entities.EcuConfigurations;
using torneTec.SystemDesk.Entities.EcuConfigurations.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Collections;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.Simulations.Signals;
using torneTec.SystemDesk.Entities.Simulations.Utilities;
using torneTec.SystemDesk.Entities.SoftwareSystems;
using torneTec.SystemDesk.Entities.SoftwareSystems.Datatype;
using torneTec.SystemDesk.Entities.SoftwareSystems.Implementation;
using torneTec.SystemDesk.Entities.SoftwareSystems.InterfaceElements;
using torneTec.SystemDesk.Entities.SoftwareSystems.Variables;

namespace torneTec.SystemDesk.Entities.Topology
{
    public class EcuInstanceValue : NamedElement
    {
        public EcuInstanceValue()
        {
            EcuConfigurations = new EntityList<EcuConfiguration>(this);
        }

        public EntityList<EcuConfiguration> EcuConfigurations { get; }
    }
}

namespace torneTec.SystemDesk.Entities.EcuConfigurations
{
    public class EcuConfiguration : NamedElement
    {
        private readonly Dictionary<string, ModuleConfiguration> modules = new Dictionary<string, ModuleConfiguration>();

        public ModuleConfiguration AddModuleConfiguration(string name)
        {
            ModuleConfiguration module = new ModuleConfiguration { Name = name, Owner = this };
            modules[name] = module;
            return module;
        }

        public ModuleConfiguration GetModuleConfiguration(string name)
        {
            ModuleConfiguration module;
            return modules.TryGetValue(name, out module) ? module : null;
        }
    }
}

namespace torneTec.SystemDesk.Entities.EcuConfigurations.Core
{
    public class ModuleConfiguration : NamedElement
    {
        private readonly List<KeyValuePair<string, EcuConfigurationContainer>> containers = new List<KeyValuePair<string, EcuConfigurationContainer>>();

        public EcuConfigurationContainer AddContainer(string definition, string name)
        {
            EcuConfigurationContainer container = new EcuConfigurationContainer { Name = name, Owner = this };
            containers.Add(new KeyValuePair<string, EcuConfigurationContainer>(definition, container));
            return container;
        }

        public IEnumerable<EcuConfigurationContainer> GetContainers(string definition)
        {
            return containers.Where(c => c.Key == definition).Select(c => c.Value).ToList();
        }
    }

    public class EcuConfigurationContainer : NamedElement
    {
        public bool ExtendedTask { get; set; }

        public double TaskSampleTime { get; set; } = double.NaN;

        public bool IsExtendedTask()
        {
            return ExtendedTask;
        }

        public double SampleTime()
        {
            return TaskSampleTime;
        }
    }
}

namespace torneTec.SystemDesk.Entities.Simulations
{
    public enum PilCommunicationPortEnum
    {
        Com1,
        Com2,
        Ethernet
    }

    public enum PilSerialBaudRateEnum
    {
        Baud9600,
        Baud57600,
        Baud115200
    }

    public enum SDVpuPortDirection
    {
        componentInput,
        componentOutput,
        componentInputOutput,
        InPort,
        OutPort,
        Returnvalue
    }

    public enum SimulationRecursionLevel
    {
        Simulation,
        SimulationSimulationgroup,
        SimulationSimulationgroupExperiment
    }

    public enum SimulationVariableType
    {
        Other,
        MeasuredVariable,
        VisibleCalibrationVariable,
        DataElementValue,
        InterRunnableVariableValue,
        OperationArgumentValue
    }

    public class ExternalVpu : NamedElement
    {
        private double drift;
        private double offset;
        private PilCommunicationPortEnum pilCommunicationPort;
        private bool stoAreSynchronToOsaFile;

        public double Drift { get { return drift; } set { Set(ref drift, value); } }

        public double Offset { get { return offset; } set { Set(ref offset, value); } }

        public PilCommunicationPortEnum PilCommunicationPort { get { return pilCommunicationPort; } set { Set(ref pilCommunicationPort, value); } }

        public bool StoAreSynchronToOsaFile { get { return stoAreSynchronToOsaFile; } set { Set(ref stoAreSynchronToOsaFile, value); } }

        public ElementCheckResult CheckSetDrift(double value)
        {
            return ElementCheckResult.Finite(value, "The drift");
        }

        public ElementCheckResult CheckSetOffset(double value)
        {
            return ElementCheckResult.Finite(value, "The offset");
        }
    }

    public class Vpu : ExternalVpu
    {
        private string tsm;
        private string compilerOptions;
        private EcuConfiguration ecuConfiguration;
        private ushort xcpPort1 = 5000;
        private ushort xcpPort2 = 5001;
        private uint xcpTargetBufferSize = 4096;
        private PilSerialBaudRateEnum pilSerialBaudRate;
        private bool enableCodeCoverage;
        private string codeCoveragePath;
        private bool generateCodesizeInformation;
        private bool isMarkedForDeletion;

        public Vpu()
        {
            CodeDescriptors = new EntityList<CodeDescriptor>(this);
        }

        public string Tsm { get { return tsm; } set { Set(ref tsm, value); } }

        public string CompilerOptions { get { return compilerOptions; } set { Set(ref compilerOptions, value); } }

        public EcuConfiguration EcuConfiguration { get { return ecuConfiguration; } set { Set(ref ecuConfiguration, value); } }

        public ushort XcpPort1 { get { return xcpPort1; } set { Set(ref xcpPort1, value); } }

        public ushort XcpPort2 { get { return xcpPort2; } set { Set(ref xcpPort2, value); } }

        public uint XcpTargetBufferSize { get { return xcpTargetBufferSize; } set { Set(ref xcpTargetBufferSize, value); } }

        public PilSerialBaudRateEnum PilSerialBaudRate { get { return pilSerialBaudRate; } set { Set(ref pilSerialBaudRate, value); } }

        public bool EnableCodeCoverage { get { return enableCodeCoverage; } set { Set(ref enableCodeCoverage, value); } }

        public string CodeCoveragePath { get { return codeCoveragePath; } set { Set(ref codeCoveragePath, value); } }

        public bool GenerateCodesizeInformation { get { return generateCodesizeInformation; } set { Set(ref generateCodesizeInformation, value); } }

        public bool IsMarkedForDeletion { get { return isMarkedForDeletion; } set { Set(ref isMarkedForDeletion, value); } }

        public EntityList<CodeDescriptor> CodeDescriptors { get; }

        public ElementCheckResult CheckSetCompilerOptions(string value)
        {
            return ElementCheckResult.Empty;
        }

        public ElementCheckResult CheckSetXcpPort1(ushort value)
        {
            return ElementCheckResult.That(value != 0 && value != xcpPort2, "The XCP port must not be 0 and must differ from the other XCP port.");
        }

        public ElementCheckResult CheckSetXcpPort2(ushort value)
        {
            return ElementCheckResult.That(value != 0 && value != xcpPort1, "The XCP port must not be 0 and must differ from the other XCP port.");
        }

        public ElementCheckResult CheckSetCodeCoveragePath(string value)
        {
            return ElementCheckResult.That(!string.IsNullOrWhiteSpace(value), "The code coverage path must not be blank.");
        }

        public ElementCheckResult CheckAddNewCodeDescriptor()
        {
            return ElementCheckResult.Empty;
        }

        public CodeDescriptor AddNewCodeDescriptor()
        {
            int number = CodeDescriptors.Count + 1;
            while (CodeDescriptors.Any(c => c.Name == "CodeDescriptor" + number))
            {
                number++;
            }

            CodeDescriptor codeDescriptor = new CodeDescriptor { Name = "CodeDescriptor" + number };
            CodeDescriptors.Add(codeDescriptor);
            return codeDescriptor;
        }

        public ElementCheckResult CheckRemoveCodeDescriptor(CodeDescriptor codeDescriptor)
        {
            return ElementCheckResult.That(CodeDescriptors.Contains(codeDescriptor), "The VPU does not hold this code descriptor.");
        }

        public void RemoveCodeDescriptor(CodeDescriptor codeDescriptor)
        {
            CodeDescriptors.Remove(codeDescriptor);
        }
    }

    public class SimulationVariableDataTypeBase : NamedElement
    {
        private BaseElement swaElement;
        private DataTypeValue localDataType;
        private string complexTypeMemberName;

        public BaseElement SwaElement { get { return swaElement; } set { Set(ref swaElement, value); } }

        public DataTypeValue LocalDataType { get { return localDataType; } set { Set(ref localDataType, value); } }

        public string ComplexTypeMemberName { get { return complexTypeMemberName; } set { Set(ref complexTypeMemberName, value); } }

        /// <summary>Gives the local data type, else the data type of the SWA element.</summary>
        public bool TryGetDataType(out DataTypeValue dataType)
        {
            dataType = localDataType ?? (swaElement is TypedElement ? ((TypedElement)swaElement).DataType : null);
            return dataType != null;
        }

        /// <summary>A member name needs a structure or an array wider than 1.</summary>
        public ElementCheckResult CheckSetComplexTypeMemberName(string value)
        {
            DataTypeValue dataType;
            TryGetDataType(out dataType);
            DataElementValue dataElement = swaElement as DataElementValue;
            bool complex = (dataType != null && (dataType.BaseType == BaseTypeEnum.Structure || dataType.ArrayWidth > 1))
                || (dataElement != null && dataElement.ArrayWidth > 1);
            return ElementCheckResult.That(complex, "The data type of " + Name + " has no members.");
        }

        public DataTypeValue SetDataTypeInstance(DataType dataType)
        {
            LocalDataType = new DataTypeValue { Name = dataType.Name, BaseType = dataType.BaseType, Owner = this };
            return LocalDataType;
        }

        public void SetNewDataType()
        {
            LocalDataType = new DataTypeValue { Name = Name + "_Type", Owner = this };
        }
    }

    public class ExternalVpuPort : SimulationVariableDataTypeBase
    {
        private SDVpuPortDirection vpuPortDirection = SDVpuPortDirection.InPort;

        public SDVpuPortDirection VpuPortDirection { get { return vpuPortDirection; } set { Set(ref vpuPortDirection, value); } }

        public List<double> InitialValues { get; } = new List<double>();
    }

    public class MeasCalStimVariableBase : SimulationVariableDataTypeBase
    {
        private Vpu vpu;
        private string targetSymbolName;
        private ConstantValue physicalValues;
        private ConstantValue internalValues;

        public SimulationVariableType SimulationVariableType { get; set; }

        public string DisplayIdentifier { get; set; }

        public Vpu Vpu { get { return vpu; } set { Set(ref vpu, value); } }

        public string TargetSymbolName { get { return targetSymbolName; } set { Set(ref targetSymbolName, value); } }

        public ConstantValue PhysicalValues { get { return physicalValues; } set { Set(ref physicalValues, value); } }

        public ConstantValue InternalValues { get { return internalValues; } set { Set(ref internalValues, value); } }

        /// <summary>A small image: magenta background with a blue mark.</summary>
        public Image ActualImage
        {
            get
            {
                Bitmap image = new Bitmap(16, 16);
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    graphics.Clear(Color.Magenta);
                    graphics.FillRectangle(Brushes.Blue, 4, 4, 8, 8);
                }

                return image;
            }
        }

        /// <summary>A VPU must belong to the variable's own simulation system; null passes.</summary>
        public ElementCheckResult CheckSetVpu(Vpu value)
        {
            ExperimentNode node = this.IsUnderResultNode() ? (ExperimentNode)this.Result() : this.Experiment();
            return ElementCheckResult.That(value == null || (node != null && node.SimulationSystem != null && node.SimulationSystem.Vpus.Contains(value)),
                "The VPU does not belong to the simulation system of " + Name + ".");
        }

        public ElementCheckResult CheckSetTargetSymbolName(string value)
        {
            return ElementCheckResult.Empty;
        }

        public ElementCheckResult CheckSetPhysicalValues(ConstantValue value)
        {
            return ElementCheckResult.Empty;
        }
    }

    public class Measurement : MeasCalStimVariableBase
    {
        private EcuConfigurationContainer osTask;

        public EcuConfigurationContainer OsTask { get { return osTask; } set { Set(ref osTask, value); } }

        /// <summary>An OS task must belong to the ECU configuration of the variable's VPU; null passes.</summary>
        public ElementCheckResult CheckSetOsTask(EcuConfigurationContainer value)
        {
            bool owned = value == null;
            for (BaseElement e = value; e != null && !owned; e = e.Owner)
            {
                owned = Vpu != null && e == Vpu.EcuConfiguration;
            }

            return ElementCheckResult.That(owned, "The OS task does not belong to the ECU configuration of " + Name + ".");
        }
    }

    public class StimulusVariable : CalStimVariableBase
    {
        private SignalGenerator signalGenerator;

        public SignalGenerator SignalGenerator { get { return signalGenerator; } set { Set(ref signalGenerator, value); } }

        /// <summary>A signal generator must belong to the variable's experiment (or result); null passes.</summary>
        public ElementCheckResult CheckSetSignalGenerator(SignalGenerator value)
        {
            BaseElement node = this.IsUnderResultNode() ? (BaseElement)this.Result() : this.Experiment();
            return ElementCheckResult.That(value == null || (node != null && value.Owner == node),
                "The signal generator does not belong to the experiment of " + Name + ".");
        }
    }

    public class VariableFolder : Namespace
    {
        public VariableFolder()
        {
            Measurements = new EntityList<Measurement>(this);
            Calibratables = new EntityList<Calibratable>(this);
            StimulusVariables = new EntityList<StimulusVariable>(this);
        }

        public EntityList<Measurement> Measurements { get; }

        public EntityList<Calibratable> Calibratables { get; }

        public EntityList<StimulusVariable> StimulusVariables { get; }

        public ElementCheckResult CheckAddMeasurement(Measurement measurement)
        {
            return CheckNameFree(Measurements, measurement);
        }

        public ElementCheckResult CheckMoveMeasurementTo(Measurement measurement, EntityList<Measurement> target, int index)
        {
            return CheckNameFree(target, measurement);
        }

        public void MoveMeasurementTo(Measurement measurement, EntityList<Measurement> target, int index)
        {
            Move(Measurements, measurement, target, index);
        }

        public ElementCheckResult CheckMoveCalibratableTo(Calibratable calibratable, EntityList<Calibratable> target, int index)
        {
            return CheckNameFree(target, calibratable);
        }

        public void MoveCalibratableTo(Calibratable calibratable, EntityList<Calibratable> target, int index)
        {
            Move(Calibratables, calibratable, target, index);
        }

        public ElementCheckResult CheckMoveStimulusVariableTo(StimulusVariable stimulusVariable, EntityList<StimulusVariable> target, int index)
        {
            return CheckNameFree(target, stimulusVariable);
        }

        public void MoveStimulusVariableTo(StimulusVariable stimulusVariable, EntityList<StimulusVariable> target, int index)
        {
            Move(StimulusVariables, stimulusVariable, target, index);
        }

        private static ElementCheckResult CheckNameFree<T>(EntityList<T> target, T element) where T : NamedElement
        {
            return ElementCheckResult.That(!target.Any(e => e != element && e.Name == element.Name),
                "The folder already holds an element named " + element.Name + ".");
        }

        private static void Move<T>(EntityList<T> source, T element, EntityList<T> target, int index) where T : NamedElement
        {
            source.Remove(element);
            target.Insert(Math.Min(index, target.Count), element);
        }
    }

    public class SimulationSystem : NamedElement
    {
        private EntityList<Vpu> vpus;

        public SimulationSystem()
        {
            vpus = new EntityList<Vpu>(this);
        }

        public EntityList<Vpu> Vpus { get { return vpus; } set { Set(ref vpus, value); } }
    }

    /// <summary>What an experiment and a result share: a simulation system, signal generators and variable folders.</summary>
    public class ExperimentNode : NamedElement
    {
        private SimulationSystem simulationSystem;
        private EntityList<SignalGenerator> signalGenerators;

        public ExperimentNode()
        {
            SimulationSystem = new SimulationSystem { Name = "SimulationSystem", Owner = this };
            signalGenerators = new EntityList<SignalGenerator>(this);
            VariableFolders = new EntityList<VariableFolder>(this);
        }

        public SimulationSystem SimulationSystem { get { return simulationSystem; } set { Set(ref simulationSystem, value); } }

        public EntityList<SignalGenerator> SignalGenerators { get { return signalGenerators; } set { Set(ref signalGenerators, value); } }

        public EntityList<VariableFolder> VariableFolders { get; }
    }

    public class Result : ExperimentNode
    {
    }

    public class Experiment : ExperimentNode
    {
        public SignalGenerator AddNewSignalGenerator()
        {
            SignalGenerator generator = SignalGenerator.CreateNew(this);
            SignalGenerators.Add(generator);
            return generator;
        }
    }

    public class SignalGenerator : NamedElement
    {
        private double startTime;
        private double stopTime = 10;
        private double sampleTimeInterval = 0.01;
        private SDSignalType signalType;
        private SDSignalForm signalForm;
        private BaseSignal signalParam;

        public double StartTime { get { return startTime; } set { Set(ref startTime, value); } }

        public double StopTime { get { return stopTime; } set { Set(ref stopTime, value); } }

        public double SampleTimeInterval { get { return sampleTimeInterval; } set { Set(ref sampleTimeInterval, value); } }

        public SDSignalType SignalType { get { return signalType; } set { Set(ref signalType, value); } }

        public SDSignalForm SignalForm { get { return signalForm; } set { Set(ref signalForm, value); } }

        public BaseSignal SignalParam { get { return signalParam; } set { Set(ref signalParam, value); } }

        /// <summary>Makes a generator with a fresh name, owned by the experiment but not added to its list.</summary>
        public static SignalGenerator CreateNew(Experiment experiment)
        {
            int number = 1;
            while (experiment.SignalGenerators.Any(g => g.Name == "SignalGenerator" + number))
            {
                number++;
            }

            SignalGenerator generator = new SignalGenerator { Name = "SignalGenerator" + number, Owner = experiment };
            generator.SignalParam = ConstantSignal.CreateNew(generator);
            return generator;
        }

        public ElementCheckResult CheckSetStartTime(double value)
        {
            return ElementCheckResult.NotNegative(value, "The start time");
        }

        public ElementCheckResult CheckSetStopTime(double value)
        {
            return ElementCheckResult.NotNegative(value, "The stop time");
        }

        public ElementCheckResult CheckSetSampleTimeInterval(double value)
        {
            return ElementCheckResult.Positive(value, "The sample time");
        }

        public ElementCheckResult CheckSetSignalType(SDSignalType value)
        {
            return ElementCheckResult.Empty;
        }

        public ElementCheckResult CheckSetSignalForm(SDSignalForm value)
        {
            return ElementCheckResult.Empty;
        }

        /// <summary>The parameter must be a signal of the kind that the current signal form uses.</summary>
        public ElementCheckResult CheckSetSignalParam(BaseSignal value)
        {
            Type kind;
            switch (signalForm)
            {
                case SDSignalForm.SignalFormConstant: kind = typeof(ConstantSignal); break;
                case SDSignalForm.SignalFormRamp: kind = typeof(RampSignal); break;
                case SDSignalForm.SignalFormStep: kind = typeof(StepSignal); break;
                case SDSignalForm.SignalFormReplay: kind = typeof(ReplaySignal); break;
                case SDSignalForm.SignalFormUniformRandom: kind = typeof(UniformRandomSignal); break;
                case SDSignalForm.SignalFormWhiteNoise: kind = typeof(WhiteNoiseSignal); break;
                default: kind = typeof(WaveFormSignal); break;
            }

            return ElementCheckResult.That(value != null && value.GetType() == kind, "The signal parameter does not fit the signal form " + signalForm + ".");
        }
    }

    public class Configuration : NamedElement
    {
        private double stopTime = 10;
        private double breakAtTime = double.NaN;
        private double signalHistory;
        private bool computeSignalHistoryDefault = true;
        private SimulationRecursionLevel simRecursionLevel;

        public double StopTime { get { return stopTime; } set { Set(ref stopTime, value); } }

        public double BreakAtTime { get { return breakAtTime; } set { Set(ref breakAtTime, value); } }

        /// <summary>The stop time while the history is computed by default.</summary>
        public double SignalHistory { get { return computeSignalHistoryDefault ? stopTime : signalHistory; } set { Set(ref signalHistory, value); } }

        public bool ComputeSignalHistoryDefault { get { return computeSignalHistoryDefault; } set { Set(ref computeSignalHistoryDefault, value); } }

        public SimulationRecursionLevel SimRecursionLevel { get { return simRecursionLevel; } set { Set(ref simRecursionLevel, value); } }

        public ElementCheckResult CheckSetStopTime(double value)
        {
            return ElementCheckResult.NotNegative(value, "The stop time");
        }

        /// <summary>NaN means no break time; otherwise between 0 and the stop time.</summary>
        public ElementCheckResult CheckSetBreakAtTime(double value)
        {
            return ElementCheckResult.That(double.IsNaN(value) || (value >= 0 && value <= stopTime), "The break time must lie between 0 and the stop time.");
        }

        public ElementCheckResult CheckSetSignalHistory(double value)
        {
            return ElementCheckResult.NotNegative(value, "The signal history");
        }

        public ElementCheckResult CheckSetComputeSignalHistoryDefault(bool value)
        {
            return ElementCheckResult.Empty;
        }

        public ElementCheckResult CheckSetSimRecursionLevel(SimulationRecursionLevel value)
        {
            return ElementCheckResult.Empty;
        }
    }
}
