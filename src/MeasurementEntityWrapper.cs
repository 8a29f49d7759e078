/*
 * Base wrapper that exposes a Measurement's origin element and its OS task raster selection.
 * Origin casts SwaElement to the concrete class that matches SimulationVariableType, and
 * OriginName and HasOrigin build on that result. The raster properties work against osTaskList, a
 * cached list of OS task containers. UpdateOsTaskList rebuilds that list from the Vpu's ECU
 * configuration. Name lookups search the cached list, rebuild it and search again when nothing
 * matches. Check failures are written to ErrorList under the property's name, and the entry is
 * reset to an empty string on success.
 */
using System;
using System.Collections.Generic;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.SoftwareSystems.InterfaceElements;
using torneTec.SystemDesk.Entities.SoftwareSystems.InternalBehaviour;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Interfaces;
using torneTec.SystemDesk.Entities.EcuConfigurations.Core;
using torneTec.SystemDesk.Entities.EcuConfigurations;
using torneTec.SystemDesk.Entities.Simulations.Utilities;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// This class is used to wrap <see cref="Measurement"/>
    /// </summary>
    public class MeasurementEntityWrapper : MeasCalStimVariableBaseEntityWrapper<Measurement>, IRasterData
    {
        /// <summary>
        /// OS task containers offered as rasters. Filled in the constructor and rebuilt by
        /// UpdateOsTaskList on each RasterNameList read or a lookup miss.
        /// </summary>
        private List<EcuConfigurationContainer> osTaskList;

        /// <summary>
        /// Constructor of <see cref="MeasurementEntityWrapper"/>
        /// used to wrap the input <see cref="Measurement"/>
        /// </summary>
        public MeasurementEntityWrapper(Measurement measurement)
            : base(measurement)
        {
            //  create the list for schedule periods
            //
            osTaskList = new List<EcuConfigurationContainer>();
            //
            //  collect the available schedule period
            //
            UpdateOsTaskList();
        }


        /// <summary>
        /// Null when the wrapped variable is not a Measurement, which is why the members below test
        /// it before use.
        /// </summary>
        protected Measurement Measurement
        {
            get
            {
                if(MeasCalStimVariable is Measurement)
                {
                    return MeasCalStimVariable as Measurement;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the object this handles.
        /// </summary>
        public override string OriginName
        {
            get
            {
                // Origin is read once so the type tests and casts below work on the same object.
                INamedEntity origin = Origin;
                if((Measurement != null) 
                    && (origin != null))
                {
                    // For each of the three value types, the qualified name is returned only when
                    // CheckGetQualifiedName passes. Otherwise ErrorList["OriginName"] gets the
                    // message and an empty string is returned. An origin of any other type returns
                    // empty without touching ErrorList.
                    ElementCheckResult ret = ElementCheckResult.Empty;
                    if(Measurement.SimulationVariableType == SimulationVariableType.DataElementValue)
                    {
                        if(origin is DataElementValue)
                        {
                            ret = (origin as DataElementValue).CheckGetQualifiedName();
                            if(ret)
                            {
                                //
                                //  reset the error entry in case of OK check
                                //
                                ErrorList["OriginName"] = string.Empty;
                                return (origin as DataElementValue).QualifiedName.ToString();
                            }
                            else
                            {
                                ErrorList["OriginName"] = ret.MessageText;
                            }
                        }
                    }
                    else if(Measurement.SimulationVariableType == SimulationVariableType.InterRunnableVariableValue)
                    {
                        if(origin is InterRunnableVariableValue)
                        {
                            ret = (origin as InterRunnableVariableValue).CheckGetQualifiedName();
                            if(ret)
                            {
                                //
                                //  reset the error entry in case of OK check
                                //
                                ErrorList["OriginName"] = string.Empty;
                                return (origin as InterRunnableVariableValue).QualifiedName.ToString();
                            }
                            else
                            {
                                ErrorList["OriginName"] = ret.MessageText;
                            }
                        }
                    }
                    else if(Measurement.SimulationVariableType == SimulationVariableType.OperationArgumentValue)
                    {
                        if(origin is OperationArgumentValue)
                        {
                            ret = (origin as OperationArgumentValue).CheckGetQualifiedName();
                            if(ret)
                            {
                                //
                                //  reset the error entry in case of OK check
                                //
                                ErrorList["OriginName"] = string.Empty;
                                return (origin as OperationArgumentValue).QualifiedName.ToString();
                            }
                            else
                            {
                                ErrorList["OriginName"] = ret.MessageText;
                            }
                        }
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns SwaElement only when its class matches SimulationVariableType. The "as" cast
        /// yields null on a mismatch, and any other variable type yields null.
        /// </summary>
        public override INamedEntity Origin
        {
            get
            {
                if(Measurement != null)
                {
                    if(Measurement.SimulationVariableType == SimulationVariableType.DataElementValue)
                    {
                        if(Measurement.SwaElement != null)
                        {
                            return Measurement.SwaElement as DataElementValue;
                        }
                    }
                    else if(Measurement.SimulationVariableType == SimulationVariableType.InterRunnableVariableValue)
                    {
                        if(Measurement.SwaElement != null)
                        {
                            return Measurement.SwaElement as InterRunnableVariableValue;
                        }
                    }
                    else if(Measurement.SimulationVariableType == SimulationVariableType.OperationArgumentValue)
                    {
                        if(Measurement.SwaElement != null)
                        {
                            return Measurement.SwaElement as OperationArgumentValue;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// False for variable types other than the three value types, even when SwaElement is set.
        /// For those three it is true exactly when Origin resolves.
        /// </summary>
        public override bool HasOrigin
        {
            get
            {
                if(Measurement != null)
                {
                    if((Measurement.SimulationVariableType == SimulationVariableType.DataElementValue)
                        || (Measurement.SimulationVariableType == SimulationVariableType.InterRunnableVariableValue)
                        || (Measurement.SimulationVariableType == SimulationVariableType.OperationArgumentValue))
                    {
                        return Origin != null;
                    }
                }
                return false;
            }
        }

        #region IRasterData Members

        /// <summary>
        /// Gets a value indicating whether [edit raster].
        /// </summary>
        /// <value><c>true</c> if [edit raster]; otherwise, <c>false</c>.</value>
        public virtual bool EditRaster
        {
            // Virtual so a derived wrapper can turn raster editing off; here it is always allowed.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the list of the schedule periods
        /// </summary>
        public List<string> RasterNameList
        {
            get
            {
                // Rebuilds the list on every read, then puts an empty string first to stand for
                // "no raster". For example, tasks A and B give ["", "A", "B"].
                UpdateOsTaskList();
                List<string> rasterNameList = new List<string>();
                rasterNameList.Add(string.Empty);
                //
                foreach(EcuConfigurationContainer item in osTaskList)
                {
                    rasterNameList.Add(item.Name);
                }
                return rasterNameList;
            }
        }

        public string RasterName
        {
            get
            {
                if(Measurement != null)
                {
                    // The error entry is reset on every read, even though this getter never sets
                    // one.
                    ErrorList["RasterName"] = string.Empty;
                    EcuConfigurationContainer cont = Measurement.OsTask as EcuConfigurationContainer;
                    if(cont != null)
                    {
                        // Matches by reference. The list is rebuilt only when the cached list
                        // lacks the task. If the task is still absent afterwards, for instance
                        // because it is filtered out as an extended task, its own name is returned
                        // anyway.
                        foreach(EcuConfigurationContainer item in osTaskList)
                        {
                            if(item == cont)
                            {
                                return item.Name;
                            }
                        }
                        //
                        //  update the list because of changes
                        //
                        UpdateOsTaskList();
                        //
                        //  try to find the schedule period in updated list
                        //
                        foreach(EcuConfigurationContainer item2 in osTaskList)
                        {
                            if(item2 == cont)
                            {
                                return item2.Name;
                            }
                        }
                        return cont.Name;
                    }
                }
                return string.Empty;
            }

            set
            {
                // A null value is ignored entirely, while an empty string skips the search and
                // clears OsTask below.
                if(value != null)
                {
                    if(Measurement != null)
                    {
                        if(!string.IsNullOrEmpty(value))
                        {
                            ElementCheckResult checkResult = ElementCheckResult.Empty;
                            foreach(EcuConfigurationContainer item in osTaskList)
                            {
                                // Culture-invariant comparison of names. When a match fails
                                // CheckSetOsTask the loop keeps going, so a later task with the
                                // same name can still be accepted. If no match passes, the list is
                                // rebuilt and searched once more.
                                if(value.Equals(item.Name, StringComparison.InvariantCulture))
                                {
                                    checkResult = Measurement.CheckSetOsTask(item);
                                    if(checkResult)
                                    {
                                        ErrorList["RasterName"] = string.Empty;
                                        Measurement.OsTask = item;
                                        return;
                                    }
                                    else
                                    {
                                        ErrorList["RasterName"] = checkResult.MessageText;
                                    }
                                }
                            }
                            //
                            //  update the list because of changes
                            //
                            UpdateOsTaskList();
                            //
                            //  try to find the schedule period in updated list
                            //
                            foreach(EcuConfigurationContainer item2 in osTaskList)
                            {
                                if(value.Equals(item2.Name, StringComparison.InvariantCulture))
                                {
                                    checkResult = Measurement.CheckSetOsTask(item2);
                                    if(checkResult)
                                    {
                                        ErrorList["RasterName"] = string.Empty;
                                        Measurement.OsTask = item2;
                                        return;
                                    }
                                    else
                                    {
                                        ErrorList["RasterName"] = checkResult.MessageText;
                                    }
                                }
                            }
                        }
                        // Reached for an empty value, for a name found in neither list, or when
                        // every match was rejected. In that last case OsTask is cleared while
                        // ErrorList keeps the last rejection message.
                        Measurement.OsTask = null;
                    }
                }
            }
        }

        /// <summary>
        /// Works on the container directly, so unlike RasterName any container passing
        /// CheckSetOsTask can be set, not only those in osTaskList.
        /// </summary>
        public EcuConfigurationContainer Raster
        {
            get
            {
                if(Measurement != null)
                {
                    ErrorList["Raster"] = string.Empty;
                    return Measurement.OsTask;
                }
                return null;
            }

            set
            {
                if(Measurement != null)
                {
                    ElementCheckResult checkResult = Measurement.CheckSetOsTask(value);
                    if(checkResult)
                    {
                        ErrorList["Raster"] = string.Empty;
                        Measurement.OsTask = value;
                    }
                    else
                    {
                        ErrorList["Raster"] = checkResult.MessageText;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Update the schedule periods list
        /// </summary>
        protected void UpdateOsTaskList()
        {
            // Reuses and clears the same list, so callers holding osTaskList see it refilled in
            // place.
            if(osTaskList == null)
            {
                osTaskList = new List<EcuConfigurationContainer>();
            }
            osTaskList.Clear();
            // Walks Vpu, EcuConfiguration, the "Os" module and its "OsTask" containers; a missing
            // link at any step leaves the list empty.
            Vpu vpu = MeasCalStimVariable.Vpu;
            if(vpu != null)
            {
                EcuConfiguration ecuConfiguration = vpu.EcuConfiguration;
                if(ecuConfiguration != null)
                {
                    ModuleConfiguration osModule = ecuConfiguration.GetModuleConfiguration("Os");
                    if(osModule != null)
                    {
                        foreach(EcuConfigurationContainer item in osModule.GetContainers("OsTask"))
                        {
                            // Excludes extended tasks and tasks whose SampleTime is NaN, so only
                            // tasks with a usable sample time can serve as rasters.
                            if(!item.IsExtendedTask() && (!double.IsNaN(item.SampleTime())))
                            {
                                osTaskList.Add(item);
                            }
                        }
                    }
                }
            }
        }

    }
}
