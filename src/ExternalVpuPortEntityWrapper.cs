/*
 * Presents an ExternalVpuPort for editing. The direction is exposed as the text of its
 * SDVpuPortDirection value and parsed back on set, and the initial values are flattened into
 * display text. Data type, range and scaling come from the shared base wrapper.
 */
using System.Collections.Generic;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Interfaces;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    public class ExternalVpuPortEntityWrapper : SimulationVariableDataTypeBaseEntityWrapper<ExternalVpuPort>, IDirectionData
    {
        private ExternalVpuPort externalVpuPort;

        public ExternalVpuPortEntityWrapper(ExternalVpuPort externalVpuPort)
            : base(externalVpuPort)
        {
            this.externalVpuPort = externalVpuPort;
        }

        private ExternalVpuPort ExternalVpuPort
        {
            get { return this.externalVpuPort; }
        }

        public string DirectionName
        {
            get
            {
                return this.ExternalVpuPort.VpuPortDirection.ToString();
            }

            set
            {
                if (this.EditDirection)
                {
                    // Enum.Parse is case-sensitive here and throws for null or for a name that is
                    // not a member, so the value should come from DirectionNameList.
                    this.ExternalVpuPort.VpuPortDirection = (SDVpuPortDirection)System.Enum.Parse(typeof(SDVpuPortDirection), value);
                }
            }
        }
        
        public bool EditDirection
        {
            // Always true, so the DirectionName setter always applies the parsed value.
            get { return true; }
        }

        public List<string> DirectionNameList
        {
            get
            {
                // The same three names Enum.Parse accepts in the setter, rebuilt on each read.
                return new List<string>
                {
                    SDVpuPortDirection.InPort.ToString(),
                    SDVpuPortDirection.OutPort.ToString(),
                    SDVpuPortDirection.Returnvalue.ToString()
                };
            }
        }

        public string InitialValue
        {
            get
            {
                string retVal = "";
                // Values are joined with ", ": three values 1, 2 and 3 give "1, 2, 3", one value
                // gives "1", and no values give an empty string.
                if (this.externalVpuPort.InitialValues.Count == 1)
                {
                    retVal += this.externalVpuPort.InitialValues[0].ToString();
                }
                else if (this.externalVpuPort.InitialValues.Count > 1)
                {
                    for (int i = 0; i < this.externalVpuPort.InitialValues.Count - 1; i++)
                    {
                        retVal += this.externalVpuPort.InitialValues[i].ToString() + ", ";
                    }

                    retVal += this.externalVpuPort.InitialValues[this.externalVpuPort.InitialValues.Count - 1].ToString();
                }

                return retVal;
            }
        }

        public string InitialValueArraySize
        {
            get
            {
                string retVal = "";
                // Empty unless there are at least two values, so a single initial value reads as a
                // scalar; three values give "3".
                if (this.externalVpuPort.InitialValues.Count > 1)
                {
                    retVal += this.externalVpuPort.InitialValues.Count.ToString();
                }

                return retVal;
            }
        }
    }
}
