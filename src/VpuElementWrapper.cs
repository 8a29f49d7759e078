using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;
using torneTec.SystemDesk.Entities.Simulations;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// UI wrapper for Vpu entity.
    /// </summary>
    public class VpuElementWrapper : NamedEntityWrapper<Vpu>
    {
        private Vpu vpu;

        /// <summary>
        /// UI wrapper for Vpu entity.
        /// </summary>
        public VpuElementWrapper(Vpu vpu)
            : base(vpu)
        {
            this.vpu = vpu;
        }

        /// <summary>
        /// Converts an instance of <see cref="VpuElementWrapper"/> class to its string representation.
        /// </summary>
        /// <returns>A string representation of an instance of <see cref="VpuElementWrapper"/> class.</returns>
        public override string ToString()
        {
            // Falls back to the base representation when no Vpu was given, so a null entity does
            // not throw here.
            if (vpu != null)
            {
                return vpu.Name;
            }
            else
            {
                return base.ToString();
            }
        }

        public string Name
        {
            get
            {
                // Returns an empty string rather than null when no Vpu is set.
                return (vpu != null) ? vpu.Name : string.Empty;
            }
        }

        public Vpu Vpu
        {
            get
            {
                return vpu;
            }
        }
    }
}
