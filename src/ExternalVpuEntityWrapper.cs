/*
 * Binds an ExternalVpu's timing and port settings. The entity checks Drift and Offset before they
 * are written; on rejection the check's message is kept in ErrorList under the property name. The
 * communication port and the synchronisation flag are passed straight to EditableEntity without a
 * check. No change notification is raised here.
 */
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    public class ExternalVpuEntityWrapper : NamedEntityWrapper<ExternalVpu>
    {
        private ExternalVpu externalVpu;

        public ExternalVpuEntityWrapper(ExternalVpu externalVpu)
            : base(externalVpu)
        {
            this.externalVpu = externalVpu;
        }

        public double Drift
        {
            get
            {
                return this.externalVpu.Drift;
            }
            set
            {
                ElementCheckResult result = this.externalVpu.CheckSetDrift(value);
                if (result)
                {
                    // The value is stored before its error entry is emptied; on rejection the
                    // early return is skipped and the old value stays.
                    this.externalVpu.Drift = value;
                    this.ErrorList["Drift"] = string.Empty;
                    return;
                }

                this.ErrorList["Drift"] = result.MessageText;
            }
        }

        public double Offset
        {
            get
            {
                return this.externalVpu.Offset;
            }
            set
            {
                ElementCheckResult result = this.externalVpu.CheckSetOffset(value);
                if (result)
                {
                    this.externalVpu.Offset = value;
                    this.ErrorList["Offset"] = string.Empty;
                    return;
                }

                this.ErrorList["Offset"] = result.MessageText;
            }
        }

        public PilCommunicationPortEnum PilCommunicationPort
        {
            get { return this.EditableEntity.PilCommunicationPort; }
            // Written without a check, so no ErrorList entry is ever set for this property.
            set { this.EditableEntity.PilCommunicationPort = value; }
        }

        public bool StoAreSynchronToOsaFile
        {
            get { return this.EditableEntity.StoAreSynchronToOsaFile; }
            set { this.EditableEntity.StoAreSynchronToOsaFile = value; }
        }
    }
}
