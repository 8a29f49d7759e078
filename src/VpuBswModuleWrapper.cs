namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// Class for wrapping the VPU-BSW Module entity.
    /// </summary>
    [System.Obsolete("BSW Modules are no longer supported by VPU.")]
    public class VpuBswModuleWrapper
    {
        private string name;
        /// <summary>
        /// The constructor for this wrapper class.
        /// </summary>
        /// <param name="name">The name of the BSW Module.</param>
        public VpuBswModuleWrapper(string name)
        {
            // The name is stored as given, including null.
            this.name = name;
        }

        /// <summary>
        /// The name of the BSW Module.
        /// </summary>
        /// <returns>A string that represents the name of the bsw module</returns>
        public string Name
        {
            get
            {
                return this.name;
            }
        }        
    }
}
