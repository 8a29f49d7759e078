using System;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrapper.Utilities
{
    /// <summary>
    /// Helper class for the TSM usage in the <see cref="SIL variant simulation platform settings wrapper"/>.
    /// </summary>
    public static class TsmInformationHelper
    {
        #region CreateTsmString

        /// <summary>
        /// Creates the TSM string from the <see cref="TsmInformation"/>.
        /// </summary>
        /// <param name ="tsmInformation">The TSM information.</param>
        /// <returns>A string containing the TSM+Compiler in the format "TSM\Compiler_version"</returns>
        public static string CreateTsmString(TsmInformation tsmInformation)
        {
            // A null TsmInformation yields an empty string, so callers can store the result
            // directly without a null check.
            if (tsmInformation != null)
            {
                // Board and compiler are joined by one backslash; GetBoard, GetCompiler and
                // GetTsmForTsmString split on exactly that character and expect two parts, so a
                // board or compiler name containing a backslash cannot be read back.
                string result = tsmInformation.TargetBoard + @"\" + tsmInformation.CompilerName;
                if (!string.IsNullOrWhiteSpace(tsmInformation.CompilerVersion))
                    {
                    // For example board "HostPC", compiler "gcc" and version "4.8" give
                    // "HostPC\gcc_4.8".
                    result += "_" + tsmInformation.CompilerVersion;
                    }

                return result;
            }            
            return string.Empty;
        }
        #endregion

        #region available TSM/compiler mappings

        /// <summary>
        /// Gets or sets the target modules available. (Internal use only!)
        /// </summary>
        /// <value>
        /// The <see cref="IList{TsmInformation}" /> that gives the available target modules and their compiler/target board information.
        /// </value>
        public static IList<TsmInformation> TargetModulesAvailable { get; internal set; } = new List<TsmInformation>();
        
        /// <summary>
        /// Gets or sets the default target module. (Internal use only!)
        /// </summary>
        /// <value>
        /// The <see cref="TsmInformation" /> that gives the default target module.
        /// May be null if there are no target modules available.
        /// </value>
        public static TsmInformation DefaultTargetModule { get; set; }
        
        #endregion
        
        #region visible strings for the compiler and board selection controls

        /// <summary>
        /// Marked as an error when used, so every remaining reference fails to compile instead of
        /// showing the old label.
        /// </summary>
        [Obsolete("Use NoCompilerSpecified", true)]
        internal static readonly string VisibleDefaultCompilerName = "Default";

        /// <summary>
        /// The HostPC check in TsmManager.UpdateCompilerList compares against a literal without
        /// regard to case, not against this field, so the two must be kept in step by hand.
        /// </summary>
        internal static readonly string VisibleDefaultBoardName = "HostPC";
        internal static readonly string NoCompilerSpecified = "(no compiler specified)";
        internal static readonly string NoBoardAvailable = "(no board/compiler available)";

        internal static readonly string UnsupportedCompilerSpecified = "(unsupported compiler)";

        internal static string GetVisibleCompilerName(TsmInformation tsmInformation)
        {
            // The display form "Name (Version)" is parsed back by
            // GetTsmForVisibleTargetAndCompilerName, so both must change together; an empty
            // version gives "Name ()", which cannot be parsed back into a version.
            return tsmInformation.CompilerName + " (" + tsmInformation.CompilerVersion + ")";
        }

        internal static string GetVisibleBoardName(TsmInformation tsmInformation)
        {
            return tsmInformation.TargetBoard;
        }

        /// <summary>
        /// Converts the visible compiler/target names to a TSM.
        /// </summary>
        /// <param name="visibleTargetName">The visible name of the target board.</param>
        /// <param name="visibleCompilerName">The visible name of the compiler.</param>
        /// <returns>The matching TSM if available or <code>null</code> otherwise.</returns>
        internal static TsmInformation GetTsmForVisibleTargetAndCompilerName(string visibleTargetName, string visibleCompilerName)
        {
            TsmInformation result = null;
            // The placeholder entry never maps to a TSM, so it returns null instead of being
            // split.
            if (!NoCompilerSpecified.Equals(visibleCompilerName))
            {
                // Splitting on " (" and ")" turns "gcc (4.8)" into "gcc" and "4.8". A compiler
                // name that itself contains " (" moves the version into a later element and the
                // lookup then fails.
                string[] splittedCompilerAndVersion = visibleCompilerName.Split(new[] {" (", ")"},
                                                                                StringSplitOptions.RemoveEmptyEntries);
                // Entries with no version part, such as an unsupported compiler label, return null
                // here.
                if (splittedCompilerAndVersion.Length > 1)
                {
                    string compilerName = splittedCompilerAndVersion[0];
                    string compilerVersion = splittedCompilerAndVersion[1];
                    result = GetTsm(visibleTargetName, compilerName, compilerVersion);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the TSM for target and compiler.
        /// </summary>
        /// <param name="targetName">Name of the target.</param>
        /// <param name="compilerName">Name of the compiler.</param>
        /// <param name="compilerVersion">The compiler version.</param>
        /// <returns></returns>
        private static TsmInformation GetTsm(string targetName, string compilerName, string compilerVersion)
        {
            foreach (TsmInformation currentTsmInformation in TargetModulesAvailable)
            {
                // The compiler name and board are compared without regard to case, but the version
                // must match exactly, so "4.8" does not match "4.8.0".
                if (currentTsmInformation.CompilerName.Equals(compilerName, StringComparison.InvariantCultureIgnoreCase)
                    && currentTsmInformation.CompilerVersion.Equals(compilerVersion, StringComparison.InvariantCulture)
                    && string.Equals(targetName, currentTsmInformation.TargetBoard, StringComparison.InvariantCultureIgnoreCase))
                {
                    return currentTsmInformation;
                }
            }

            return null;
        }

        #endregion

        #region internal functions

        private static Version GetValidVersionNumber(string versionNumber)
        {
            // Version.TryParse needs at least two components, so a bare major number such as "5"
            // is padded to "5.0".
            if (!versionNumber.Contains(@"."))
            {
                versionNumber = string.Format("{0}.0", versionNumber);
            }

            Version tempCompilerVersion;
            if (Version.TryParse(versionNumber, out tempCompilerVersion))
            {
                return tempCompilerVersion;
            }

            return null;
        }

        /// <summary>
        /// Gets the TSM for the TSM string.
        /// </summary>
        /// <param name="tsmString">The TSM string.</param>
        /// <returns>The matching TSM or null.</returns> 
        public static TsmInformation GetTsmForTsmString(string tsmString)
        {
            if (!string.IsNullOrEmpty(tsmString))
            {
                Version tsmStringCompilerVersion;
                // The last underscore is used because board or compiler names may contain
                // underscores themselves; only the text after the final one is treated as the
                // version.
                int lastUnderscoreIdx = tsmString.LastIndexOf("_", StringComparison.InvariantCulture);

                if (-1 != lastUnderscoreIdx)
                {
                    tsmStringCompilerVersion = GetValidVersionNumber(tsmString.Substring(lastUnderscoreIdx + 1));
                    tsmString = tsmString.Substring(0, lastUnderscoreIdx);
                }
                else
                {
                    tsmStringCompilerVersion = new Version(0, 0, 0, 0);
                }

                // A suffix that cannot be parsed as a version gives null, and the whole string
                // then has no match.
                if (tsmStringCompilerVersion != null)
                {
                    string[] splittedBoardAndCompiler = tsmString.Split('\\');
                    // The remainder must be exactly "board\compiler"; any other number of
                    // backslashes has no match.
                    if (splittedBoardAndCompiler.Length == 2)
                    {
                        // Create a list of possible matches based on the board and the compiler name and determine which one is closed.
                        IList<TsmInformation> possibleMatches = new List<TsmInformation>();
                        foreach (TsmInformation currentTsmInformation in TargetModulesAvailable)
                        {
                            if (currentTsmInformation.CompilerName.Equals(splittedBoardAndCompiler[1], StringComparison.InvariantCultureIgnoreCase)
                                && currentTsmInformation.TargetBoard.Equals(splittedBoardAndCompiler[0], StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Versions are compared as parsed Version values, so "5" and "5.0"
                                // match, unlike in GetTsm. Entries whose version cannot be parsed
                                // are skipped altogether.
                                Version tempCompilerVersion = GetValidVersionNumber(currentTsmInformation.CompilerVersion);
                                if (tempCompilerVersion != null)
                                {
                                    if (tsmStringCompilerVersion.Equals(tempCompilerVersion))
                                    {
                                        return currentTsmInformation;
                                    }
                                    
                                    // Near matches are kept only for the versionless case below;
                                    // when an explicit version was given and not found, they are
                                    // dropped and the result is null.
                                    possibleMatches.Add(currentTsmInformation);
                                }
                            }
                        }

                        // A string that carries an explicit version never falls back to another
                        // version of the same compiler.
                        if (possibleMatches.Any() && tsmStringCompilerVersion.Equals(new Version(0, 0, 0, 0)))
                        {
                            // Version values are compared component by component, so "10.0" ranks
                            // above "9.5", unlike a plain string comparison.
                            Version maxCompilerVersion = new Version(0, 0, 0, 0);
                            foreach (TsmInformation currTsm in possibleMatches)
                            {
                                Version tempCompilerVersion = GetValidVersionNumber(currTsm.CompilerVersion);
                                if (tempCompilerVersion != null && tempCompilerVersion > maxCompilerVersion)
                                {
                                    maxCompilerVersion = tempCompilerVersion;
                                }
                            }
                            
                            // With several entries at the same highest version, the first one in
                            // TargetModulesAvailable order wins.
                            return
                                possibleMatches
                                .Select(currentTsm => new { currentTsm, tempCompilerVersion = GetValidVersionNumber(currentTsm.CompilerVersion) })
                                .Where(e => e.tempCompilerVersion.Equals(maxCompilerVersion))
                                .Select(e => e.currentTsm)
                                .FirstOrDefault();
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the board from TSM string.
        /// </summary>
        /// <param name="tsmString">The TSM string.</param>
        /// <returns>The board name of the TSM.</returns>
        internal static string GetBoard(string tsmString)
        {
            if (!string.IsNullOrEmpty(tsmString))
            {
                string[] splittedBoardAndCompiler = tsmString.Split('\\');
                // Returns empty for strings that are not of the form "board\compiler", including
                // an unsupported string without a backslash.
                if (splittedBoardAndCompiler.Length == 2)
                {
                    return splittedBoardAndCompiler[0];
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the compiler from TSM.
        /// </summary>
        /// <param name="tsmString">The TSM string.</param>
        /// <returns>The compiler of the TSM.</returns>
        internal static string GetCompiler(string tsmString)
        {
            if (!string.IsNullOrEmpty(tsmString))
            {
                string[] splittedBoardAndCompiler = tsmString.Split('\\');
                if (splittedBoardAndCompiler.Length == 2)
                {
                    // The compiler part still includes any "_version" suffix, for example
                    // "gcc_4.8".
                    return splittedBoardAndCompiler[1];
                }
            }

            return string.Empty;
        }

        #endregion
    }
}
