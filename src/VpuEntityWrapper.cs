using System;
using System.Collections.Generic;
using torneTec.SystemDesk.Entities.EntityFoundation;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;
using torneTec.SystemDesk.Entities.EcuConfigurations;
using torneTec.SystemDesk.Entities.SoftwareSystems.Implementation;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Utilities;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using Vpu = torneTec.SystemDesk.Entities.Simulations.Vpu;
using torneTec.SystemDesk.Entities.Simulations.Messages;


namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
	/// <summary>
	/// VPU Entity Wrapper
	/// </summary>
	public class VpuEntityWrapper : NamedEntityWrapper<Vpu>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="vpu">Instance of an VPU</param>
		public VpuEntityWrapper(Vpu vpu)
			: base(vpu)
		{
            this.vpu = vpu;
			// SIL counts as enabled when no Tsm is set or the Tsm begins with "HostPC". The check
			// is case-sensitive and culture-independent. It is evaluated once here and is not
			// re-evaluated when Board or Compiler change the Tsm later.
			silEnable = string.IsNullOrEmpty(this.vpu.Tsm) || this.vpu.Tsm.StartsWith("HostPC", StringComparison.InvariantCulture);

			// init lists
			ecuConfigurationList = new List<EcuConfiguration>();
			// Both lists are filled from the entity before the wrappers are used. The code
			// descriptor wrappers are built once here and extended only by AddNewCodeDescriptor
			// and RemoveCodeDescriptor.
			InitEcuConfigurationList();

			codeDescriptorList = new List<CodeDescriptorEntityWrapper>();
			UpdateCodeDescriptorList();

			// The manager parses the Tsm as it is at construction. Later Tsm changes made on the
			// entity directly are not seen by it.
			tsmManager = new TsmManager(this.vpu.Tsm);
		}

		/// <summary>
		/// Occurs when the board of the VPU changed
		/// </summary>
		public event Action BoardChanged;

		/// <summary>
		/// Gets / sets whether the SIL is disabled for the VPU.
		/// </summary>
		public bool IsSilDisable
		{
			get
			{
				return !silEnable;
			}

			set
			{
				silEnable = !value;
			}
		}

		/// <summary>
		/// Gets / sets drift.
		/// </summary>
		[DisableNamedEntityChecks] // this is needed to avoid name checks (some special characters are not accepted).
		public double Drift
		{
			get
			{
				return vpu.Drift;
			}
			set
			{
				ElementCheckResult result = vpu.CheckSetDrift(value);
				// ElementCheckResult converts to bool. On failure the entity keeps its previous
				// value and the message is stored under the property name for the UI.
				if (result)
				{
					vpu.Drift = value;
					ErrorList["Drift"] = string.Empty;
				}
				else
				{
					ErrorList["Drift"] = result.MessageText;
				}
			}
		}

		/// <summary>
		/// Gets / sets offset.
		/// </summary>
		[DisableNamedEntityChecks] // this is needed to avoid name checks (some special characters are not accepted).
		public double Offset
		{
			get
			{
				return vpu.Offset;
			}
			set
			{
				ElementCheckResult result = vpu.CheckSetOffset(value);
				if (result)
				{
					vpu.Offset = value;
					ErrorList["Offset"] = string.Empty;
				}
				else
				{
					ErrorList["Offset"] = result.MessageText;
				}
			}
		}

		/// <summary>
		/// Gets / sets ECU configuration.
		/// </summary>
		public string EcuConfiguration
		{
			get
			{
				if (vpu != null)
				{
					EcuConfiguration foundEcuConfig = vpu.EcuConfiguration;
					if (foundEcuConfig != null)
					{
						foreach (EcuConfiguration e in ecuConfigurationList)
						{
							if (e == foundEcuConfig)
							{
								return e.Name;
							}
						}

						// The cached list can be stale if the configuration was changed elsewhere,
						// so it is rebuilt once and searched again. If there is still no match,
						// the entity's own name is returned anyway.
						InitEcuConfigurationList();

						foreach (EcuConfiguration ecuConfiguration in ecuConfigurationList)
						{
							if (ecuConfiguration == foundEcuConfig)
							{
								return ecuConfiguration.Name;
							}
						}

						return foundEcuConfig.Name;
					}
				}

				return string.Empty;
			}

			set
			{
				if (vpu != null)
				{
					// Matches by name and takes the first hit. A name not in the list leaves the
					// entity unchanged and records no error entry.
					foreach (EcuConfiguration e in ecuConfigurationList)
					{
						if (e.Name == value)
						{
							vpu.EcuConfiguration = e;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets ECU configuration list.
		/// </summary>
		public List<string> EcuConfigurationList
		{
			get
			{
				List<string> list = new List<string>();
				if (ecuConfigurationList != null)
				{
					foreach (EcuConfiguration ecuConfiguration in ecuConfigurationList)
					{
						list.Add(ecuConfiguration.Name);
					}
				}

				return list;
			}
		}

		/// <summary>
		/// Gets the list of all available boards.
		/// </summary>
		public IList<string> BoardList
		{
			get
			{
				return tsmManager.BoardList;
			}
		}

		/// <summary>
		/// Gets / sets the board of the VPU
		/// </summary>
		public string Board
		{
			get
			{
				return tsmManager.Board;
			}

			set
			{
				tsmManager.Board = value;
				// The manager owns board and compiler, and the entity only stores the combined
				// string. It must be written back after every change, or the persisted Tsm keeps
				// the old board.
				EditableEntity.Tsm = tsmManager.CurrentTsmString;

				// Raised after Tsm is updated, so handlers read the new board and its compiler
				// list.
				if(BoardChanged != null)
				{
					BoardChanged();
				}
			}
		}

		/// <summary>
		/// Gets / sets the compiler of the VPU.
		/// </summary>
		public string Compiler
		{
			get
			{
				return tsmManager.Compiler;
			}

			set
			{
				tsmManager.Compiler = value;
				// Written back for the same reason as Board, but no event is raised for compiler
				// changes.
				EditableEntity.Tsm = tsmManager.CurrentTsmString;
			}
		}

		/// <summary>
		/// Gets the tsm string.
		/// </summary>
		public string Tsm
		{
			get
			{
				return EditableEntity.Tsm;
			}
		}

		/// <summary>
		/// Gets the list of available target system models for the selected board.
		/// </summary>
		public IList<string> CompilerList
		{
			get
			{
				return tsmManager.CompilerList;
			}
		}

		/// <summary>
		/// Gets / sets compiler options.
		/// </summary>
		public string CompilerOptions
		{
			get
			{
				return vpu.CompilerOptions;
			}

			set
			{
				ElementCheckResult result = vpu.CheckSetCompilerOptions(value);
				if (result)
				{
					vpu.CompilerOptions = value;
					ErrorList["CompilerOptions"] = string.Empty;
				}
				else
				{
					ErrorList["CompilerOptions"] = result.MessageText;
				}
			}
		}

		/// <summary>
		/// Gets all code descriptors.
		/// </summary>
		public List<CodeDescriptorEntityWrapper> CodeDescriptorList
		{
			get
			{
				return codeDescriptorList;
			}
		}

		/// <summary>
		/// Adds a new code descriptor.
		/// </summary>
		/// <returns></returns>
		public CodeDescriptor AddNewCodeDescriptor()
		{
			// On a failed check the message is shown to the user and null is returned. Callers
			// must handle null.
			if (vpu != null)
			{
				ElementCheckResult result = vpu.CheckAddNewCodeDescriptor();
				if(result)
				{
					CodeDescriptor codeDescriptor = vpu.AddNewCodeDescriptor();
					codeDescriptorList.Add(new CodeDescriptorEntityWrapper(codeDescriptor));
					return codeDescriptor;
				}
				else
				{
					WrapperHelper.SubmitDisplayAddErrorMessage(result.Message);
				}
			}

			return null;
		}

		/// <summary>
		/// Removes the given code descriptor.
		/// </summary>
		/// <param name="codeDescriptor">Code descriptor</param>
		public void RemoveCodeDescriptor(CodeDescriptor codeDescriptor)
		{
			if (vpu != null)
			{
				ElementCheckResult result = vpu.CheckRemoveCodeDescriptor(codeDescriptor);
				if(result)
				{
					foreach (CodeDescriptorEntityWrapper entity in codeDescriptorList)
					{
						if (entity.EditableEntity == codeDescriptor)
						{
							// The entity's descriptor is removed only after its wrapper left the
							// list, so the two lists stay in step. The loop must break right after
							// Remove, because modifying the list inside foreach throws on the next
							// iteration.
							if (!codeDescriptorList.Remove(entity))
							{
								break;
							}

							vpu.RemoveCodeDescriptor(codeDescriptor);
							break;
						}
					}
				}
				else
				{
					// submit message
					WrapperHelper.SubmitDisplayAddErrorMessage(result.Message);
				}
			}
		}

		/// <summary>
		/// Gets a <see cref="CodeDescriptor"/> given its index.
		/// </summary>
		/// <param name="index">Index</param>
		/// <returns>Code descriptor</returns>
		public CodeDescriptor GetCodeDescriptorAt(int index)
		{
			if ((vpu != null) && (CodeDescriptors != null))
			{
				// Indices outside 0 to Count-1, for example -1 or Count, return null rather than
				// throwing.
				if ((index > -1) && (CodeDescriptorList.Count > index))
				{
					return CodeDescriptorList[index].EditableEntity;
				}				
			}

			return null;
		}

		/// <summary>
		/// XCP port used by SystemDesk.
		/// </summary>
		public ushort? XcpPortSystemDesk
		{
			get
			{
				return EditableEntity.XcpPort1;
			}

			set
			{
				if (value != null)
				{
					// A null value records the invalid-port message and leaves the stored port
					// unchanged.
					ElementCheckResult result = EditableEntity.CheckSetXcpPort1(value.Value);
					if(result)
					{
						EditableEntity.XcpPort1 = value.Value;
					}

					// The entry is overwritten with the result's message whether or not the check
					// passed. The port itself is written only on success.
					ErrorList["XcpPortSystemDesk"] = result.MessageText;
				}
				else
				{
					ErrorList["XcpPortSystemDesk"] = BaseElement.GetMessageText(new XcpPortInvalidMessage());
				}
			}
		}

		/// <summary>
		/// XCP port used by XCP master.
		/// </summary>
		public ushort? XcpPortExternal
		{
			get
			{
				return EditableEntity.XcpPort2;
			}

			set
			{
				if (value != null)
				{
					ElementCheckResult result = EditableEntity.CheckSetXcpPort2(value.Value);
					if (result)
					{
						EditableEntity.XcpPort2 = value.Value;
					}

					ErrorList["XcpPortExternal"] = result.MessageText;
				}
				else
				{
					ErrorList["XcpPortExternal"] = BaseElement.GetMessageText(new XcpPortInvalidMessage());
				}
			}
		}

		/// <summary>
		/// XCP target buffer size
		/// </summary>
		[DisableNamedEntityChecks]  // this is needed to avoid name checks (some special characters are not accepted).
		public uint? XcpTargetBufferSize
		{
			get
			{
				return EditableEntity.XcpTargetBufferSize;
			}

			set
			{
				if (value != null)
				{
					// Any non-null size is stored without a range check. Only null is reported as
					// an error.
					EditableEntity.XcpTargetBufferSize = value.Value;
					ErrorList["XcpTargetBufferSize"] = string.Empty;
				}
				else
				{
					ErrorList["XcpTargetBufferSize"] = BaseElement.GetMessageText(new XcpTargetBufferSizeInvalidMessage());
				}
			}
		}

		/// <summary>
		/// Gets / sets the serial baud rate.
		/// </summary>
		public PilSerialBaudRateEnum SerialBaudRate
		{
			get
			{
				return EditableEntity.PilSerialBaudRate;
			}

			set
			{
				EditableEntity.PilSerialBaudRate = value;
			}
		}

		/// <summary>
		/// Gets / sets the communication.
		/// </summary>
		public PilCommunicationPortEnum PilCommunicationPort
		{
			get
			{
				return EditableEntity.PilCommunicationPort;
			}

			set
			{
				EditableEntity.PilCommunicationPort = value;
			}
		}

		/// <summary>
		/// Gets / sets whether to enable code coverage.
		/// </summary>
		public bool EnableCodeCoverage
		{
			get
			{
				return EditableEntity.EnableCodeCoverage;
			}

			set
			{
				EditableEntity.EnableCodeCoverage = value;

				// Toggling coverage re-validates the stored path. Disabling it clears any path
				// error, and enabling it may raise one for a path entered earlier.
				CheckSetCodeCoverage(EditableEntity.CodeCoveragePath);
			}
		}

		/// <summary>
		/// Gets / sets the code coverage path.
		/// </summary>
		public string CodeCoveragePath
		{
			get
			{
				return EditableEntity.CodeCoveragePath;
			}

			set
			{
				if(CheckSetCodeCoverage(value))
				{
					EditableEntity.CodeCoveragePath = value;
				}
			}
		}

		/// <summary>
		/// Checks and sets code coverage.
		/// </summary>
		/// <param name="value">Path</param>
		/// <returns>Boolean value indicating success of operation</returns>
		private bool CheckSetCodeCoverage(string value)
		{
			ElementCheckResult result = ElementCheckResult.Empty;
			// Paths are validated only while coverage is enabled. Otherwise the error is cleared
			// and the default empty result is returned.
			if (EditableEntity.EnableCodeCoverage)
			{
				result = EditableEntity.CheckSetCodeCoveragePath(value);
				if(result)
				{
					ErrorList["CodeCoveragePath"] = string.Empty;
				}
				else
				{
					ErrorList["CodeCoveragePath"] = result.MessageText;
				}
			}
			else
			{
				ErrorList["CodeCoveragePath"] = string.Empty;
			}

			return result;
		}

		/// <summary>
		/// Gets / sets whether to generate codesize information.
		/// </summary>
		public bool GenerateCodesizeInformation
		{
			get
			{
				return EditableEntity.GenerateCodesizeInformation;
			}

			set
			{
				EditableEntity.GenerateCodesizeInformation = value;
			}
		}

        /// <summary>
        /// Returns whether the VPU is marked for deletion or not.
        /// </summary>
        public bool IsMarkedForDeletion
        {
            get
            {
                return this.EditableEntity.IsMarkedForDeletion;
            }
        }

	    /// <summary>
        /// Gets / sets whether the STO files uses the following file type.
        /// </summary>
        public bool StoAreSynchronToOsaFile
        {
            get
            {
                return this.EditableEntity.StoAreSynchronToOsaFile;
            }

            set
            {
                this.EditableEntity.StoAreSynchronToOsaFile = value;
            }
        }

		#region Private methods

		/// <summary>
		/// Initializes list of ECU configurations.
		/// </summary>
		private void InitEcuConfigurationList()
		{
			if (ecuConfigurationList == null)
			{
				ecuConfigurationList = new List<EcuConfiguration>();
			}

			ecuConfigurationList.Clear();
			// Candidates come only from the owner of the currently assigned configuration. With no
			// assignment, the list stays empty and the EcuConfiguration setter can never assign
			// one.
			EcuConfiguration ecuConfiguration = vpu.EcuConfiguration;
			if (ecuConfiguration != null)
			{
				// Only an owner of type EcuInstanceValue supplies candidates. Any other owner
				// leaves the list empty, and null entries in its collection are skipped.
				torneTec.SystemDesk.Entities.Topology.EcuInstanceValue ecu = ecuConfiguration.Owner as torneTec.SystemDesk.Entities.Topology.EcuInstanceValue;
				if (ecu != null)
				{
					foreach (EcuConfiguration config in ecu.EcuConfigurations)
					{
						if (config != null)
						{
							ecuConfigurationList.Add(config);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets all code descriptors.
		/// </summary>
		private EntityFoundation.Collections.EntityList<CodeDescriptor> CodeDescriptors
		{
			get
			{
				return vpu.CodeDescriptors;
			}
		}

		/// <summary>
		/// Updates the list of code descriptors.
		/// </summary>
		private void UpdateCodeDescriptorList()
		{
			if (codeDescriptorList == null)
			{
				codeDescriptorList = new List<CodeDescriptorEntityWrapper>();	
			}

			codeDescriptorList.Clear();
			if (CodeDescriptors != null)
			{
				foreach (CodeDescriptor codeDescriptor in CodeDescriptors)
				{
					CodeDescriptorEntityWrapper entityWrapper = new CodeDescriptorEntityWrapper(codeDescriptor);
					codeDescriptorList.Add(entityWrapper);
				}
			}
		}
		#endregion

		#region Members

		/// <summary>
		/// Entity VPU
		/// </summary>
		private Vpu vpu;

		/// <summary>
		/// List of ECU configurations
		/// </summary>
		private List<EcuConfiguration> ecuConfigurationList;

		/// <summary>
		/// List of code descriptors
		/// </summary>
		private List<CodeDescriptorEntityWrapper> codeDescriptorList;

		/// <summary>
		/// Indicates whether the SIL is enabled through the VPU or not
		/// </summary>
		private bool silEnable;

		/// <summary>
		/// Instance of <see cref="TsmManager"/> class used to encapsulate the 
		/// management of the compiler, the compiler options and the tsm.
		/// </summary>
		private TsmManager tsmManager;
		#endregion
	}
}
