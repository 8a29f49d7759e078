/*
 * Adapts a simulation Configuration for data binding. The time and signal history setters first
 * ask the configuration to check the new value. They then either store it, empty that property's
 * entry in ErrorList and raise PropertyChanged, or leave the value unchanged and record the
 * check's message in ErrorList under the property name. StopTime and ComputeSignalHistoryDefault
 * also announce SignalHistory so bound views reread it. The recursion level is shown by display
 * name: a dictionary built in the constructor maps each SimulationRecursionLevel to a resource
 * text, and the two recursion-level properties translate between level and text.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    public class ConfigurationEntityWrapper : NamedEntityWrapper<Configuration>, INotifyPropertyChanged
    {
        /// <summary>
        /// The wrapped configuration, read and written directly by every property; the same
        /// instance is handed to the base constructor.
        /// </summary>
        private Configuration configuration;
        /// <summary>
        /// Maps each recursion level to its display text; filled by InitSimRecursionLevelList and
        /// read by both recursion-level properties.
        /// </summary>
        private Dictionary<SimulationRecursionLevel, string> simRecursionLevelList;

        public event PropertyChangedEventHandler PropertyChanged;

        public ConfigurationEntityWrapper(Configuration configuration)
            : base(configuration)
        {
            this.configuration = configuration;
            this.simRecursionLevelList = new Dictionary<SimulationRecursionLevel, string>();
            // Must run before a binding reads SimRecursionLevelList or SimRecursionLevelName,
            // otherwise both see an empty mapping and return empty results.
            this.InitSimRecursionLevelList();
        }

        public double StopTime
        {
            get
            {
                return this.configuration.StopTime;
            }
            set
            {
                ElementCheckResult elementCheckResult;
                elementCheckResult = this.configuration.CheckSetStopTime(value);
                // The check result is used as a condition and counts as true when the
                // configuration accepts the value; a rejected value is never written.
                if (elementCheckResult)
                {
                    this.ErrorList["StopTime"] = string.Empty;
                    this.configuration.StopTime = value;
                    this.NotifyPropertyChanged("StopTime");
                    // With the default signal history switched on, SignalHistory is announced as
                    // well, so bound views reread it after the stop time changes.
                    if (this.configuration.ComputeSignalHistoryDefault)
                    {
                        this.NotifyPropertyChanged("SignalHistory");
                    }
                }
                else
                {
                    this.ErrorList["StopTime"] = elementCheckResult.MessageText;
                }
            }
        }

        public string BreakTime
        {
            get
            {
                // NaN stands for no break time and shows as an empty text.
                if (double.IsNaN(this.configuration.BreakAtTime))
                {
                    return string.Empty;
                }
                else
                {
                    // Always formatted with en-US, so 2.5 reads "2.5" under any UI culture and
                    // round-trips through the setter's en-US parse.
                    return this.configuration.BreakAtTime.ToString(CultureInfo.GetCultureInfo("en-US"));
                }
            }
            set
            {
                double breakTime;
                // Text that does not parse, including empty or null, becomes NaN and clears the
                // break time if the check accepts it. Parsed with en-US, as the getter writes it.
                if (!double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.GetCultureInfo("en-US"), out breakTime))
                    breakTime = double.NaN;

                // For example "1,250.5" parses to 1250.5 because of AllowThousands, while "abc"
                // becomes NaN; either value still goes through CheckSetBreakAtTime before it is
                // stored.
                ElementCheckResult result = this.configuration.CheckSetBreakAtTime(breakTime);
                if (result)
                {
                    this.ErrorList["BreakTime"] = string.Empty;
                    this.configuration.BreakAtTime = breakTime;
                    this.NotifyPropertyChanged("BreakTime");
                }
                else
                {
                    this.ErrorList["BreakTime"] = result.MessageText;
                }
            }
        }

        public double SignalHistory
        {
            get
            {
                return this.configuration.SignalHistory;
            }
            set
            {
                ElementCheckResult result = this.configuration.CheckSetSignalHistory(value);
                if (result)
                {
                    this.ErrorList["SignalHistory"] = string.Empty;
                    this.configuration.SignalHistory = value;
                    this.NotifyPropertyChanged("SignalHistory");
                }
                else
                {
                    this.ErrorList["SignalHistory"] = result.MessageText;
                }
            }
        }

        public bool ComputeSignalHistoryDefault
        {
            get
            {
                return this.configuration.ComputeSignalHistoryDefault;
            }
            set
            {
                ElementCheckResult result = this.configuration.CheckSetComputeSignalHistoryDefault(value);
                if (result)
                {
                    this.ErrorList["ComputeSignalHistoryDefault"] = string.Empty;
                    // A pending SignalHistory message is cleared as well whenever the flag is
                    // accepted, in either direction.
                    this.ErrorList["SignalHistory"] = string.Empty;

                    this.configuration.ComputeSignalHistoryDefault = value;
                    this.NotifyPropertyChanged("ComputeSignalHistoryDefault");
                    // Only switching the default on announces SignalHistory; switching it off
                    // raises just the flag's own change.
                    if (value)
                    {
                        this.NotifyPropertyChanged("SignalHistory");
                    }
                }
                else
                {
                    this.ErrorList["ComputeSignalHistoryDefault"] = result.MessageText;
                }
            }
        }

        public List<string> SimRecursionLevelList
        {
            get
            {
                // A fresh list is built on every read, in the dictionary's enumeration order, so
                // callers may change it without touching the mapping.
                List<string> simRecursionLevelNameList = new List<string>();
                if (this.simRecursionLevelList != null)
                {
                    foreach (string value in this.simRecursionLevelList.Values)
                    {
                        simRecursionLevelNameList.Add(value);
                    }
                }

                return simRecursionLevelNameList;
            }
        }

        public string SimRecursionLevelName
        {
            get
            {
                // A level without an entry in the mapping yields an empty name instead of a
                // KeyNotFoundException.
                if (this.simRecursionLevelList != null && this.simRecursionLevelList.ContainsKey(this.configuration.SimRecursionLevel))
                {
                    return this.simRecursionLevelList[this.configuration.SimRecursionLevel];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Null, or a text matching no display name, is ignored: nothing is stored and
                // ErrorList is left as it was.
                if (this.simRecursionLevelList != null && value != null)
                {
                    foreach (SimulationRecursionLevel key in this.simRecursionLevelList.Keys)
                    {
                        // Exact comparison under the invariant culture, so case must match; the
                        // first matching level is checked and the loop stops whether or not the
                        // check accepts it.
                        if (value.Equals(this.simRecursionLevelList[key], StringComparison.InvariantCulture))
                        {
                            ElementCheckResult result = this.configuration.CheckSetSimRecursionLevel(key);
                            if (result)
                            {
                                this.ErrorList["SimRecursionLevel"] = string.Empty;
                                this.configuration.SimRecursionLevel = key;
                            }
                            else
                            {
                                this.ErrorList["SimRecursionLevel"] = result.MessageText;
                            }

                            break;
                        }
                    }
                }
            }
        }

        private void InitSimRecursionLevelList()
        {
            if (this.simRecursionLevelList == null)
            {
                this.simRecursionLevelList = new Dictionary<SimulationRecursionLevel, string>();
            }

            // Clearing first lets the method run again without Add throwing on a duplicate key.
            this.simRecursionLevelList.Clear();
            this.simRecursionLevelList.Add(SimulationRecursionLevel.SimulationSimulationgroupExperiment,Properties.Resources.SimulationRecursionLevelSimulationSimulationgroupExperiment);
            this.simRecursionLevelList.Add(SimulationRecursionLevel.SimulationSimulationgroup,Properties.Resources.SimulationRecursionLevelSimulationSimulationgroup);
            this.simRecursionLevelList.Add(SimulationRecursionLevel.Simulation,Properties.Resources.SimulationRecursionLevelSimulation);
        }

        protected void NotifyPropertyChanged(String propertyName)
        {
            // With no subscribers the event field is null, so invoking it unguarded would throw.
            if (null != this.PropertyChanged)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
