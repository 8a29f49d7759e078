/*
 * Exposes a StimulusVariable's signal generator, selectable by name or by object. The candidates
 * come from the experiment's generators, or from the result's generators when the variable sits
 * under a result node. The name list ends with the NO_GENERATOR entry, and choosing that entry
 * clears the generator. Name lookups use the cached signalGeneratorList, rebuild it and retry when
 * nothing matches. Failures are recorded in ErrorList under "SignalGeneratorName" or
 * "SignalGenerator".
 */
using System;
using System.Collections.Generic;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.SoftwareSystems.InterfaceElements;
using torneTec.SystemDesk.Entities.SoftwareSystems.InternalBehaviour;
using torneTec.SystemDesk.Entities.Simulations.Utilities;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Interfaces;


namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// This class is used to wrap <see cref="StimulusVariable"/>
    /// </summary>
    public class StimulusVariableEntityWrapper : CalStimVariableBaseEntityWrapper<StimulusVariable>, ISignalGeneratorData
    {
        /// <summary>
        /// Display text for "no generator". The setter compares against it before searching, so a
        /// generator with that same name cannot be chosen by name.
        /// </summary>
        private static string NO_GENERATOR = Properties.Resources.NoSignalGenerator;

        /// <summary>
        /// Generators offered for selection, rebuilt by UpdateSignalGeneratorList on each list read
        /// and on lookup misses.
        /// </summary>
        private List<SignalGenerator> signalGeneratorList;

        /// <summary>
        /// Constructor of <see cref="StimulusVariableEntityWrapper"/>
        /// used to wrap the input <see cref="StimulusVariable"/>
        /// </summary>
        public StimulusVariableEntityWrapper(StimulusVariable stimulusVariable)
            : base(stimulusVariable)
        {
            //  create the list for signal generators
            //
            signalGeneratorList = new List<SignalGenerator>();
            //
            //  collect the available signal generators
            //
            UpdateSignalGeneratorList();
        }

        /// <summary>
        /// Null when the wrapped variable is not a StimulusVariable.
        /// </summary>
        protected StimulusVariable StimulusVariable
        {
            get
            {
                if(MeasCalStimVariable is StimulusVariable)
                {
                    return MeasCalStimVariable as StimulusVariable;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [edit signal generator].
        /// </summary>
        /// <value><c>true</c> if [edit signal generator]; otherwise, <c>false</c>.</value>
        public bool EditSignalGenerator
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the list of the signal generators
        /// </summary>
        public List<string> SignalGeneratorList
        {
            get
            {
                // Rebuilt on every read. The "no generator" entry goes last, for example ["G1",
                // "G2", NO_GENERATOR], whereas RasterNameList puts its empty entry first.
                UpdateSignalGeneratorList();
                List<string> signalGeneratorNameList = new List<string>();
                //
                foreach(SignalGenerator item in signalGeneratorList)
                {
                    signalGeneratorNameList.Add(item.Name);
                }
                signalGeneratorNameList.Add(NO_GENERATOR);
                return signalGeneratorNameList;
            }
        }

        public string SignalGeneratorName
        {

            get
            {

                // A generator that is not a SignalGenerator fails the cast and yields an empty
                // name.
                if((StimulusVariable != null) && (StimulusVariable.SignalGenerator != null))
                {
                    SignalGenerator sigGen = StimulusVariable.SignalGenerator as SignalGenerator;
                    if(sigGen != null)
                    {
                        ElementCheckResult checkResult = ElementCheckResult.Empty;
                        // Matches by reference, and returns the name only when CheckGetName
                        // passes. After a miss or a failed check, the list is rebuilt and searched
                        // again. The final fallback checks the generator itself, so its name is
                        // shown even when it is in neither list.
                        foreach(SignalGenerator item in signalGeneratorList)
                        {
                            if(item == sigGen)
                            {
                                checkResult = item.CheckGetName();
                                if(checkResult)
                                {
                                    ErrorList["SignalGeneratorName"] = string.Empty;
                                    return item.Name;
                                }
                                else
                                {
                                    ErrorList["SignalGeneratorName"] = checkResult.MessageText;
                                }
                            }
                        }
                        //
                        //  update the list because of changes
                        //
                        UpdateSignalGeneratorList();
                        //
                        //  try to find the signal generator in updated list
                        //
                        foreach(SignalGenerator item2 in signalGeneratorList)
                        {
                            if(item2 == sigGen)
                            {
                                checkResult = item2.CheckGetName();
                                if(checkResult)
                                {
                                    ErrorList["SignalGeneratorName"] = string.Empty;
                                    return item2.Name;
                                }
                                else
                                {
                                    ErrorList["SignalGeneratorName"] = checkResult.MessageText;
                                }
                            }
                        }
                        checkResult = sigGen.CheckGetName();
                        if(checkResult)
                        {
                            ErrorList["SignalGeneratorName"] = string.Empty;
                            return sigGen.Name;
                        }
                        else
                        {
                            ErrorList["SignalGeneratorName"] = checkResult.MessageText;
                        }
                    }
                }
                return string.Empty;
            }

            set
            {
                if(StimulusVariable != null)
                {
                    // Clears the generator without CheckSetSignalGenerator and without touching
                    // ErrorList.
                    if(NO_GENERATOR.Equals(value))
                    {
                        StimulusVariable.SignalGenerator = null;
                        return;
                    }
                    // Null or empty leaves the current generator unchanged, unlike RasterName,
                    // which clears OsTask for an empty string.
                    if(!string.IsNullOrEmpty(value))
                    {
                        ElementCheckResult checkResult = ElementCheckResult.Empty;
                        foreach(SignalGenerator item in signalGeneratorList)
                        {
                            // The first generator with that name decides. A failed check returns
                            // at once without trying other generators of the same name. Only when
                            // no name matches is the list rebuilt and searched once more; a name
                            // found nowhere leaves the generator unchanged.
                            if(item.Name.Equals(value, StringComparison.InvariantCulture))
                            {
                                checkResult = StimulusVariable.CheckSetSignalGenerator(item);
                                if(checkResult)
                                {
                                    ErrorList["SignalGeneratorName"] = string.Empty;
                                    StimulusVariable.SignalGenerator = item;
                                }
                                else
                                {
                                    ErrorList["SignalGeneratorName"] = checkResult.MessageText;
                                }
                                return;
                            }
                        }
                        //
                        //  update the list because of changes
                        //
                        UpdateSignalGeneratorList();
                        //
                        //  try to find the signal generator in updated list
                        //
                        foreach(SignalGenerator item in signalGeneratorList)
                        {
                            if(item.Name.Equals(value, StringComparison.InvariantCulture))
                            {
                                checkResult = StimulusVariable.CheckSetSignalGenerator(item);
                                if(checkResult)
                                {
                                    ErrorList["SignalGeneratorName"] = string.Empty;
                                    StimulusVariable.SignalGenerator = item;
                                }
                                else
                                {
                                    ErrorList["SignalGeneratorName"] = checkResult.MessageText;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new generator to the variable's experiment. The cached list is not updated here,
        /// but the next SignalGeneratorList read rebuilds it.
        /// </summary>
        public SignalGenerator CreateNewSignalGenerator()
        {
            if(StimulusVariable != null)
            {
                Experiment experiment = StimulusVariable.Experiment();
                return experiment.AddNewSignalGenerator();
            }
            return null;
        }

        public SignalGenerator SignalGenerator
        {
            get
            {
                if(StimulusVariable != null)
                {
                    ErrorList["SignalGenerator"] = string.Empty;
                    // Null when no generator is set or the generator is not a SignalGenerator.
                    return StimulusVariable.SignalGenerator as SignalGenerator;
                }
                return null;
            }

            set
            {
                if(StimulusVariable != null)
                {
                    // The value, including null, is set only after CheckSetSignalGenerator passes;
                    // otherwise the message goes to ErrorList["SignalGenerator"].
                    ElementCheckResult checkResult = StimulusVariable.CheckSetSignalGenerator(value);
                    if(checkResult)
                    {
                        ErrorList["SignalGenerator"] = string.Empty;
                        StimulusVariable.SignalGenerator = value;
                    }
                    else
                    {
                        ErrorList["SignalGenerator"] = checkResult.MessageText;
                    }
                }
            }
        }

        private void UpdateSignalGeneratorList()
        {
            if(signalGeneratorList == null)
            {
                signalGeneratorList = new List<SignalGenerator>();
            }
            signalGeneratorList.Clear();

            // The source of candidates depends on where the variable sits: its experiment
            // normally, its result when under a result node.
            if(!StimulusVariable.IsUnderResultNode())
            {
                Experiment experiment = StimulusVariable.Experiment();
                if(experiment != null)
                {
                    foreach(SignalGenerator generator in experiment.SignalGenerators)
                    {
                        signalGeneratorList.Add(generator);
                    }
                }
            }
            else
            {
                // A missing experiment or a Result() value that is not a Result leaves the list
                // empty.
                Result result = StimulusVariable.Result() as Result;
                if(result != null)
                {
                    foreach(SignalGenerator generator in result.SignalGenerators)
                    {
                        signalGeneratorList.Add(generator);
                    }
                }
            }
        }

    }
}
