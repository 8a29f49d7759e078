using System;
using System.Collections.Generic;
using torneTec.SystemDesk.Entities.Simulations.EntityWrapper.Utilities;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Utilities
{
    /// <summary>
    /// Class to handle the IO of the simulation platform settings dialog.
    /// </summary>
    internal class TsmManager
    {
        /// <summary>
        /// Creates a new instance of the <see cref="TsmManager"/> class.
        /// </summary>
        public TsmManager()
        {
            // The default module is tried first, then the first available module, then a
            // placeholder, so the board is never null here.
            if (TsmInformationHelper.DefaultTargetModule != null)
            {
                this.visibleBoard = TsmInformationHelper.GetVisibleBoardName(TsmInformationHelper.DefaultTargetModule);
            }
            else if (TsmInformationHelper.TargetModulesAvailable.Count > 0)
            {
                this.visibleBoard = TsmInformationHelper.GetVisibleBoardName(TsmInformationHelper.TargetModulesAvailable[0]);
            }
            else
            {
                this.visibleBoard = TsmInformationHelper.NoBoardAvailable;
            }

            // With no stored string, the compiler starts as the placeholder; the TSM string stays
            // null until Compiler is set.
            this.visibleCompiler = TsmInformationHelper.NoCompilerSpecified;
            
            InitBoardList();
            UpdateCompilerList();//Update CompilerList
        }

        /// <summary>
        /// Constructor for the TsmManager class.
        /// </summary>
        /// <param name="tsmString">The TSM string.</param>
        public TsmManager(string tsmString)
        {
            this.tsmString = tsmString;

            if (String.IsNullOrEmpty(tsmString))
            {
                // Here an empty stored string shows the fixed HostPC board, not the default module
                // used by the parameterless constructor.
                this.visibleBoard = TsmInformationHelper.VisibleDefaultBoardName;
                this.visibleCompiler = TsmInformationHelper.NoCompilerSpecified;
            }
            else
            {
                TsmInformation tsm = TsmInformationHelper.GetTsmForTsmString(tsmString);
                if (tsm != null)
                {
                    this.visibleBoard = TsmInformationHelper.GetVisibleBoardName(tsm);
                    this.visibleCompiler = TsmInformationHelper.GetVisibleCompilerName(tsm);
                }
                else
                {
                    // An unknown string is kept as it is and shown with an "(unsupported
                    // compiler)" label, so saving without changes writes the same string back.
                    this.visibleBoard = TsmInformationHelper.GetBoard(tsmString);
                    this.visibleCompiler = GetVisibleUnsupportedCompilerName(tsmString);
                    this.unsupportedCompiler = this.visibleCompiler;
                    this.unsupportedTsm = tsmString;
                }
            }

            // The board list is built after visibleBoard is set, because the current board is
            // appended to the list when it is missing.
            InitBoardList();
            UpdateCompilerList();//Update CompilerList
        }

        /// <summary>
        /// Current TSM string.
        /// </summary>
        /// <value>
        /// The <see cref="string" /> that reflects the selected TSM.
        /// </value>
        public string CurrentTsmString
        {
            get { return this.tsmString; }
        }

        /// <summary>
        /// Gets or sets the board/target.
        /// </summary>
        /// <value>
        /// The <see cref="string" /> that gives the name of the target board.
        /// </value>
        public string Board
        {
            get { return this.visibleBoard; }
            set
            {
                // Nothing happens when the value is unchanged, so a repeated assignment from the
                // view does not reset the compiler choice. Null and empty count as equal.
                if ((!String.IsNullOrEmpty(this.visibleBoard) && !this.visibleBoard.Equals(value))
                    || (!String.IsNullOrEmpty(value) && !value.Equals(this.visibleBoard)))
                {
                    this.visibleBoard = value;

                    // update compiler list
                    UpdateCompilerList();

                    // the selected compiler is set to no compiler specified if it is listed, but the item is not valid for the new simulation platform selection or 
                    // the selected compiler will set to the first available compiler
                    IList<string> compilerList = this.CompilerList;
                    // The placeholder is preferred whenever it is offered, which happens only for
                    // HostPC; other boards fall back to their first compiler.
                    if (compilerList.Contains(TsmInformationHelper.NoCompilerSpecified))
                    {
                        this.Compiler = TsmInformationHelper.NoCompilerSpecified;
                    }
                    else if (compilerList.Count > 0)
                    {
                        this.Compiler = compilerList[0];
                    }
                    else
                    {
                        // Assigning through Compiler also rebuilds tsmString; with no compiler the
                        // stored string falls back to the unsupported string, which may be null.
                        this.Compiler = String.Empty;
                    }
                }
            }
        }


        /// <summary>
        /// Gets the list of available boards/targets.
        /// </summary>
        /// <value>
        /// The read-only <see cref="IList{String}" /> that gives the available target boards.
        /// May not be changed.
        /// </value>
        public IList<string> BoardList
        {
            get { return this.visibleBoards.AsReadOnly(); }
        }

        /// <summary>
        /// Gets or sets the compiler/version.
        /// </summary>
        /// <value>
        /// The <see cref="string" /> that gives the name of the compiler.
        /// </value>
        public string Compiler
        {
            get { return this.visibleCompiler; }
            set
            {
                this.visibleCompiler = value;
                TsmInformation tsmInformation = TsmInformationHelper.GetTsmForVisibleTargetAndCompilerName(this.visibleBoard, this.visibleCompiler);

                if (tsmInformation != null)
                {
                    this.tsmString = TsmInformationHelper.CreateTsmString(tsmInformation);
                }
                else 
                {
                    // Any choice that cannot be resolved, the placeholder included, restores the
                    // original unsupported string instead of clearing it.
                    this.tsmString = this.unsupportedTsm;
                }
            }
        }

        /// <summary>
        /// Gets the list of available compilers.
        /// </summary>
        /// <value>
        /// The read-only <see cref="IList{String}" /> that gives the available compiler list.
        /// May not be changed.
        /// </value>
        public IList<string> CompilerList
        {
            get { return this.visibleCompilers.AsReadOnly(); }
        }

        #region information to create the visible strings

        private List<string> visibleBoards = new List<string>();

        /// <summary>
        /// Initializes the list with the visible board names.
        /// </summary>
        private void InitBoardList()
        {
            visibleBoards.Clear();

            foreach (TsmInformation currTsmInformation in TsmInformationHelper.TargetModulesAvailable)
            {
                string visibleTarget = currTsmInformation.TargetBoard;
                if (!visibleBoards.Contains(visibleTarget))
                {
                    visibleBoards.Add(visibleTarget);
                }
            }

            // Keeps a board that is not among the available modules, such as HostPC or one taken
            // from an unsupported string, selectable.
            if (!visibleBoards.Contains(visibleBoard))
            {
                visibleBoards.Add(visibleBoard);
            }
        }

        private string visibleCompiler;
        private List<string> visibleCompilers = new List<string>();

        /// <summary>
        /// Updates the compiler list.
        /// </summary>
        private void UpdateCompilerList()
        {
            visibleCompilers.Clear();

            string currentBoardName = Board;

            foreach (TsmInformation currTsmInformation in TsmInformationHelper.TargetModulesAvailable)
            {
                // With no board selected, compilers from every board are listed.
                if (String.IsNullOrEmpty(currentBoardName) || currTsmInformation.TargetBoard.Equals(currentBoardName))
                {
                    string visibleCompilerName = TsmInformationHelper.GetVisibleCompilerName(currTsmInformation);
                    if (!visibleCompilers.Contains(visibleCompilerName))
                    {
                        visibleCompilers.Add(visibleCompilerName);
                    }
                }
            }

            // add the unsupported compiler name, if the unsupported compiler is supported by the selected board (this shows to the user that is has been defined)
            if (!String.IsNullOrEmpty(this.unsupportedCompiler)
                && TsmInformationHelper.GetBoard(this.unsupportedTsm).Equals(currentBoardName))
            {
                visibleCompilers.Add(this.unsupportedCompiler);
            }

            // add "no compiler specified"
            if (Board != null && "HOSTPC".Equals(Board.ToUpperInvariant()) && !visibleCompilers.Contains(TsmInformationHelper.NoCompilerSpecified))
            {
                visibleCompilers.Add(TsmInformationHelper.NoCompilerSpecified);
            }
        }

        private string visibleBoard;
        private string tsmString;

        #endregion

        #region currently not directly supported TSM strings 

        private string unsupportedCompiler;
        private string unsupportedTsm;

        private static string GetVisibleUnsupportedCompilerName(string tsmString)
        {
            string compiler = TsmInformationHelper.GetCompiler(tsmString);
            if (!String.IsNullOrEmpty(compiler))
            {
                // For example "HostPC\xyz_1" is shown as "xyz_1 (unsupported compiler)".
                compiler += " " + TsmInformationHelper.UnsupportedCompilerSpecified;
                return compiler;
            }

            return String.Empty;
        }

        #endregion
    }
}
