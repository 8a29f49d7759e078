using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Interfaces;
using torneTec.SystemDesk.Entities.SoftwareSystems.Build.SimulationApplicationCodes;
using torneTec.SystemDesk.Entities.SoftwareSystems.InterfaceElements;
using System.Collections.Generic;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// The <see cref="VpuPortEntityWrapper"/> offers all required functionality to the <see cref="VPU port MVVM-Component"/>.
    /// </summary>
    public class VpuPortEntityWrapper : SimulationVariableDataTypeBaseEntityWrapper<VpuPort>,
        IDirectionData
    {
        private VpuPort vpuPort;

        /// <summary>
        /// Constructor for the wrapper, to access the SystemDesk model through a generalized layer, model independent of the VPU port entity to handle.
        /// </summary>
        /// <param name="vpuPort">The VPU port entity.</param>
        public VpuPortEntityWrapper(VpuPort vpuPort) : base(vpuPort)
        {
            this.vpuPort = vpuPort;
        }

        private VpuPort VpuPort { get { return this.vpuPort; } }

        /// <summary>
        /// Gets an indicator, whether the VPU port stands by itself without a reference to for example a SWA context (provide or require interfaces).
        /// </summary>
        /// <returns>True, if there is no reference to other contexts, otherwise false.</returns>
        public bool IsRawVpuPort
        {
            get
            {
                return !HasOrigin;
            }
        }

        /// <summary>
        /// Gets a indicator to show, whether the data type (of the VPU port) may be deleted.
        /// </summary>
        /// <returns>True, if the VPU port is deletable, otherwise false.</returns>
        public override bool IsDataTypeDeletable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a indicator to show, whether the data type (of the VPU port) may be edited.
        /// </summary>
        /// <returns>True, if the VPU port is editable, otherwise false.</returns>
        public override bool IsDataTypeEditable
        {
            get
            {
                // Only ports linked to an origin may change their data type; raw ports are
                // read-only.
                return !IsRawVpuPort;
            }
        }

        /// <summary>
        /// Gets a indicator to show, whether the data type (of the VPU port) may be updated (taken over) from the attached library.
        /// </summary>
        /// <returns>True, if the VPU port may be updated, otherwise false.</returns>
        public override bool IsDataTypeSetableFromLibrary
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the indicator, whether the VPU port has a origin (other context references) or not.
        /// </summary>
        public override bool HasOrigin
        {
            get
            {
                // Only a DataElementValue or an OperationArgumentValue counts as an origin; any
                // other SwaElement makes the port raw.
                return (this.VpuPort != null && (((SimulationVariableDataTypeBase)this.VpuPort).SwaElement is DataElementValue || ((SimulationVariableDataTypeBase)this.VpuPort).SwaElement is OperationArgumentValue));
            }
        }

        /// <summary>
        /// The origin of the VPU port, may be different, depending on the link is a DataElementValue (provide or require) or an OperationArgument (at least at the returning value.
        /// Otherwise, if the VPU port is a port of an intersting function and the value is an out of float, double or int type.
        /// </summary>
        /// <returns>Null, if there is no origin (neither OperationArgument, nor DataElementValue), otherwise the object of the other context.</returns>
        public override INamedEntity Origin
        {
            get
            {
                if (HasOrigin)
                {
                    if (((SimulationVariableDataTypeBase)this.VpuPort).SwaElement is DataElementValue)
                        return ((SimulationVariableDataTypeBase)this.VpuPort).SwaElement as DataElementValue;
                    if (((SimulationVariableDataTypeBase)this.VpuPort).SwaElement is OperationArgumentValue)
                        return ((SimulationVariableDataTypeBase)this.VpuPort).SwaElement as OperationArgumentValue;
                }

                return null;
            }
        }

        /// <summary>
        /// The origin name of the VPU port, may be different, depending on the link is a DataElementValue (provide or require) or an OperationArgument (at least at the returning value.
        /// Otherwise, if the VPU port is a port of an intersting function and the value is an out of float, double or int type.
        /// </summary>
        /// <returns>Null, if there is no origin (neither OperationArgument, nor DataElementValue), otherwise the object of the other context.</returns>
        public override string OriginName
        {
            get
            {
                // Each branch records the validation message under "OriginName" and clears it
                // again on success; when there is no origin the previous entry is left as it was.
                var namedEntityOrigin = Origin as BaseElement;

                if (namedEntityOrigin != null)
                {
                    ElementCheckResult checkResult = ElementCheckResult.Empty;
                    if (namedEntityOrigin is DataElementValue)
                    {
                        checkResult = ((DataElementValue)namedEntityOrigin).CheckGetQualifiedName();
                        if (checkResult)
                        {
                            ErrorList["OriginName"] = string.Empty;
                            return ((DataElementValue)namedEntityOrigin).QualifiedName.ToString();
                        }

                        ErrorList["OriginName"] = checkResult.MessageText;
                    }
                    else if (namedEntityOrigin is OperationArgumentValue)
                    {
                        checkResult = ((OperationArgumentValue)namedEntityOrigin).CheckGetQualifiedName();
                        if (checkResult)
                        {
                            ErrorList["OriginName"] = string.Empty;
                            return ((OperationArgumentValue)namedEntityOrigin).QualifiedName.ToString();
                        }

                        ErrorList["OriginName"] = checkResult.MessageText;
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The VPU port direction name. 
        /// </summary>
        public string DirectionName
        {
            get
            {
                // DirectionName and DirectionNameList use the enum member names, and the setter
                // parses them back, so the list and the parse must stay consistent.
                return this.VpuPort.VpuPortDirection.ToString();
            }
            set
            {
                // Enum.Parse is case-sensitive here and throws on a name that is not in
                // SDVpuPortDirection.
                if (EditDirection)
                    this.VpuPort.VpuPortDirection = (SDVpuPortDirection)
                                                        System.Enum.Parse(typeof(SDVpuPortDirection), value);
            }
        }

        /// <summary>
        /// Checks, whether the VPU port direction may be edited or not.
        /// </summary>
        /// <returns>True, the VPU port direction may be edited, otherwise false.</returns>
        public bool EditDirection
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Delivers a string list of the "SDVpuPortDirection" values.
        /// </summary>
        /// <returns>List of string, representing the port direction variable types</returns>
        public List<string> DirectionNameList
        {
            get
            {
                return new List<string>() {SDVpuPortDirection.componentInput.ToString(),
                                            SDVpuPortDirection.componentOutput.ToString(),
                                            SDVpuPortDirection.componentInputOutput.ToString()};
            }
        }

        /// <summary>
        /// Returns a initial value string, if there is a value list containing only one element, it is delivered, otherwise all values are collected and delivered seperated by ',' (comma).
        /// </summary>
        public string InitialValue
        {
            get
            {
                string result = "";
                // For example the values 1, 2, 3 give "1, 2, 3"; an empty list gives "".
                if (this.VpuPort.InitialValues.Count == 1)
                    result += this.vpuPort.InitialValues[0].ToString();
                else if (this.VpuPort.InitialValues.Count > 1)
                {
                    for (int i = 0; i < this.VpuPort.InitialValues.Count - 1; i++)
                        result += this.vpuPort.InitialValues[i].ToString() + ", ";
                    result += this.vpuPort.InitialValues[this.VpuPort.InitialValues.Count - 1].ToString();
                }
                return result;
            }
        }

        /// <summary>
        /// Returns a initial value string, if there is a value list containing only one element, "nothing" is delivered, otherwise, the size of the initaialValues list is delivered.
        /// </summary>
        public string InitialValueArraySize
        {
            get
            {
                string result = "";
                // A single value is shown as a scalar, so the size is left empty unless there are
                // at least two values.
                if (this.VpuPort.InitialValues.Count > 1)
                    result += this.VpuPort.InitialValues.Count.ToString();
                return result;
            }
        }
    }
}
