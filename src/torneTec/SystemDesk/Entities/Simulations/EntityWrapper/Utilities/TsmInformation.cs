
namespace torneTec.SystemDesk.Entities.Simulations.EntityWrapper.Utilities
{
    /// <summary>
    /// Holds information of the compiler and target that is selected for memory page.
    /// </summary>
    public class TsmInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TsmInformation"/> class.
        /// </summary>
        /// <param name="compilerUserName">User-defined compiler name</param>
        /// <param name="compilerName">Compiler name</param>
        /// <param name="compilerVersion">Compiler version</param>
        /// <param name="targetBoard">Target board name</param>
        public TsmInformation(string compilerUserName, string compilerName, string compilerVersion, string targetBoard)
        {
            // All four values are fixed at construction and kept in readonly fields, so a changed
            // compiler or target selection needs a new instance. Values are stored as given, and
            // null or empty strings are not checked here.
            this.compilerUserName = compilerUserName;
            this.compilerName = compilerName;
            this.compilerVersion = compilerVersion;
            this.targetBoard = targetBoard;
        }

        /// <summary>
        /// Gets the user-defined compiler name.
        /// </summary>
        public string CompilerUserName
        {
            get
            {
                return this.compilerUserName;
            }
        }

        /// <summary>
        /// Gets the compiler name.
        /// </summary>
        public string CompilerName
        {
            get
            {
                return this.compilerName;
            }
        }

        /// <summary>
        /// Gets the compiler version.
        /// </summary>
        public string CompilerVersion
        {
            get
            {
                return this.compilerVersion;
            }
        }

        /// <summary>
        /// Gets the target board name.
        /// </summary>
        public string TargetBoard
        {
            get
            {
                return this.targetBoard;
            }
        }

        /// <summary>
        /// Converts the current TsmInformation object to its
        /// equivalent string representation.
        /// </summary>
        /// <returns>A string that represents the TsmInformation object.</returns>
        public override string ToString()
        {
            // The display text comes from TsmInformationHelper.GetVisibleCompilerName, so lists
            // that show this object use that name rather than any single stored field.
            return TsmInformationHelper.GetVisibleCompilerName(this);
        }

        /// <summary>
        /// Stores the user-defined compiler name.
        /// </summary>
        private readonly string compilerUserName;

        /// <summary>
        /// Stores the compiler name.
        /// </summary>
        private readonly string compilerName;

        /// <summary>
        /// Stores the compiler version.
        /// </summary>
        private readonly string compilerVersion;

        /// <summary>
        /// Stores the target board name.
        /// </summary>
        private readonly string targetBoard;
    }
}
