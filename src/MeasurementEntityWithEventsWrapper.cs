/*
 * Wraps a Measurement for a view. It exposes the measurement's image, name, group, type and folder
 * as bindable properties, and re-raises changes from the model under the wrapper's own property
 * names. The constructor subscribes to the measurement's PropertyChanged event. Through
 * ReConnectSwaElementEvents it also subscribes to the element held in SwaElement and, for data
 * element and inter-runnable variable values, to that element's data type. connectedSwaElement
 * records which element is subscribed, so a later "SwaElement" change can drop the old
 * subscription before adding the new one. DisconnectEvents removes all of these handlers, and
 * setters report failed checks through WrapperHelper or ErrorList instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.SoftwareSystems.InterfaceElements;
using torneTec.SystemDesk.Entities.SoftwareSystems.InternalBehaviour;
using torneTec.SystemDesk.Entities.SoftwareSystems.Variables;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// This class is used to wrap <see cref="Measurement"/>
    /// </summary>
    public class MeasurementEntityWithEventsWrapper : MeasurementEntityWrapper
    {
        /// <summary>
        /// Element whose events this wrapper is currently subscribed to, or null when none. It is
        /// compared by reference with Measurement.SwaElement to detect that the element was
        /// replaced.
        /// </summary>
        private BaseElement connectedSwaElement;
        /// <summary>
        /// Constructor of <see cref="MeasurementEntityWithEventsWrapper"/>
        /// used to wrap the input <see cref="Measurement"/>
        /// </summary>
        public MeasurementEntityWithEventsWrapper(Measurement measurement)
            : base(measurement)
        {
            //
            //  connection to events of wrapped Measurement
            //
            ConnectEvents();
        }

        /// <summary>
        /// Gets the measurementsimage.
        /// </summary>
        public Image MeasurementsImage
        {
            get
            {
                // Copies ActualImage into a new Bitmap, so MakeTransparent changes the copy and
                // not the measurement's own image. Each read allocates a new bitmap.
                Bitmap bmp = new Bitmap(Measurement.ActualImage);
                bmp.MakeTransparent(Color.Magenta);
                return bmp;
            }
        }

        /// <summary>
        /// Gets the name of the measurement.
        /// </summary>
        public string MeasurementName
        {
            get
            {
                // Empty when there is no measurement. Otherwise TryGetName's out value overwrites
                // it and is returned as given.
                string measName = string.Empty;
                if(Measurement != null)
                {
                    Measurement.TryGetName(out measName);
                }
                return measName;
            }
            set
            {
                if(Measurement != null)
                {
                    // The name is assigned only when CheckSetName passes, since ElementCheckResult
                    // is tested as a bool. On failure the message is shown and the name stays
                    // unchanged. No notification is raised here: the view learns of a rename when
                    // the measurement reports "Name" to measurement_PropertyChanged.
                    ElementCheckResult checkResult = Measurement.CheckSetName(value);
                    if(checkResult)
                    {
                        Measurement.Name = value;
                    }
                    else
                    {
                        WrapperHelper.SubmitDisplayCheckSetNameErrorMessage(checkResult.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the name of the measurement group.
        /// </summary>
        public string GroupName
        {
            get
            {
                string groupName = string.Empty;
                if(Measurement != null)
                {
                    // The group is the name of the measurement's Namespace.
                    groupName = Measurement.Namespace.Name;
                }
                return groupName;
            }
        }

        /// <summary>
        /// Gets the type of the measurement.
        /// </summary>
        public string MeasurementType
        {
            get
            {
                if(Measurement != null)
                {
                    return Measurement.ElementType;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// the measurement folder of the <see cref="Measurement"/> wrapped by the wrapper -
        /// this acts as an interface between the view and the model.
        /// </summary>
        public VariableFolder MeasurementFolder
        {
            get
            {
                if(Measurement != null)
                {
                    // Null when the owner is not a VariableFolder.
                    return Measurement.Owner as VariableFolder;
                }
                return null;
            }

            set
            {
                if(Measurement != null)
                {
                    // With an owner, the measurement is moved to the end of the target folder.
                    // Without an owner, the folder is only checked and the missing-folder error is
                    // cleared; no add happens here.
                    ElementCheckResult checkResult = ElementCheckResult.Empty;
                    VariableFolder owner = Measurement.Owner as VariableFolder;
                    if(owner != null)
                    {
                        //
                        //  Perform internal check (see External check below).
                        //  The internal check is already performed if there is an owner.
                        //
                        checkResult = owner.CheckMoveMeasurementTo(Measurement, value.Measurements, value.Measurements.Count);
                        if(checkResult)
                        {
                            owner.MoveMeasurementTo(Measurement, value.Measurements, value.Measurements.Count);
                        }
                        else
                        {
                            //
                            //  Add failed - show error message!
                            //
                            WrapperHelper.SubmitDisplayAddErrorMessage(checkResult.Message);
                        }
                    }
                    else
                    {
                        // A deleted measurement without an owner is neither checked nor allowed to
                        // clear its folder error.
                        if(!Measurement.IsDeleted)
                        {
                            //
                            //  External check whether the measurement can be added to the folder
                            //
                            checkResult = value.CheckAddMeasurement(Measurement);
                            if(checkResult)
                            {
                                //
                                //  Remove error entry associated to "this" wrapper:
                                //
                                ErrorList.Remove("MeasurementFolder");
                            }
                            else
                            {
                                //
                                //  Add failed - show error message!
                                //
                                WrapperHelper.SubmitDisplayAddErrorMessage(checkResult.Message);
                            }
                        }
                    }

                    // Raised whether the move or check succeeded or not. The view re-reads the
                    // getter and so shows the actual owner after a rejected move.
                    NotifyPropertyChanged("MeasurementFolder");
                }
            }
        }

        private void ConnectEvents()
        {
            // The same handler also receives events from the SWA element and its data type, which
            // are wired up next.
            Measurement.PropertyChanged += new PropertyChangedEventHandler(measurement_PropertyChanged);
            //
            ReConnectSwaElementEvents();
        }

        /// <summary>
        /// Subscribes to the current SwaElement according to the measurement's
        /// SimulationVariableType. It is called at construction and again whenever "SwaElement"
        /// changes.
        /// </summary>
        private void ReConnectSwaElementEvents()
        {
            // Compared by reference, so repeated calls with an unchanged element do not add
            // duplicate handlers.
            if(connectedSwaElement != Measurement.SwaElement)
            {
                // Must run before connectedSwaElement is overwritten, because the disconnect reads
                // that field to find what to unsubscribe from.
                DisconnectSwaElementEvents();
                //
                connectedSwaElement = Measurement.SwaElement;
                if(connectedSwaElement != null)
                {
                    // OperationArgumentValue and any other types reach default and get no handler,
                    // although connectedSwaElement is still recorded. For the two value types, the
                    // element must also be of the matching class, or nothing is subscribed.
                    switch(Measurement.SimulationVariableType)
                    {
                        case SimulationVariableType.Other:
                            connectedSwaElement.PropertyChanged += measurement_PropertyChanged;
                            break;
                        case SimulationVariableType.DataElementValue:
                            DataElementValue deVal = connectedSwaElement as DataElementValue;
                            if(deVal != null)
                            {
                                deVal.PropertyChanged += measurement_PropertyChanged;
                                if(deVal.DataType != null)
                                {
                                    // Subscribing to the data type lets changes there reach the
                                    // handler, where a "DataType" name is forwarded.
                                    deVal.DataType.PropertyChanged += measurement_PropertyChanged;
                                }
                            }
                            break;
                        case SimulationVariableType.InterRunnableVariableValue:
                            InterRunnableVariableValue irVarVal = connectedSwaElement as InterRunnableVariableValue;
                            if(irVarVal != null)
                            {
                                irVarVal.PropertyChanged += measurement_PropertyChanged;
                                if(irVarVal.DataType != null)
                                {
                                    irVarVal.DataType.PropertyChanged += measurement_PropertyChanged;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Disconnects from events of the <see cref="Measurement"/> wrapped by the wrapper.
        /// </summary>
        public void DisconnectEvents()
        {
            // Must be called to detach the wrapper from the model; the constructor's subscriptions
            // stay until then.
            Measurement.PropertyChanged -= measurement_PropertyChanged;
            DisconnectSwaElementEvents();
        }

        private void DisconnectSwaElementEvents()
        {
            if(connectedSwaElement != null)
            {
                // Picks the branch from the measurement's current SimulationVariableType,
                // mirroring the branches used when subscribing.
                switch(Measurement.SimulationVariableType)
                {
                    case SimulationVariableType.Other:
                        connectedSwaElement.PropertyChanged -= measurement_PropertyChanged;
                        break;
                    case SimulationVariableType.DataElementValue:
                        DataElementValue deVal = connectedSwaElement as DataElementValue;
                        if(deVal != null)
                        {
                            deVal.PropertyChanged -= measurement_PropertyChanged;
                            if(deVal.DataType != null)
                            {
                                deVal.DataType.PropertyChanged -= measurement_PropertyChanged;
                            }
                        }
                        break;
                    case SimulationVariableType.InterRunnableVariableValue:
                        InterRunnableVariableValue irVarVal = connectedSwaElement as InterRunnableVariableValue;
                        if(irVarVal != null)
                        {
                            irVarVal.PropertyChanged -= measurement_PropertyChanged;
                            if(irVarVal.DataType != null)
                            {
                                irVarVal.DataType.PropertyChanged -= measurement_PropertyChanged;
                            }
                        }
                        break;
                    default:
                        break;
                }
                // Cleared so the next ReConnectSwaElementEvents sees a difference from any
                // non-null element and subscribes again.
                connectedSwaElement = null;
            }
        }

        /// <summary>
        /// Deletes this instance of <see cref="Measurement"/>.
        /// </summary>
        public void DeleteMeasurementsElement()
        {
            if(Measurement != null)
            {
                Measurement.Delete();
            }
        }

        /// <summary>
        /// Adds an error for the measurement folder.
        /// </summary>
        public void SetFolderErrorForMeasurement()
        {
            // Adds the entry only once; the MeasurementFolder setter removes it after a successful
            // folder check.
            if(!ErrorList.ContainsKey("MeasurementFolder"))
            {
                ErrorList.Add("MeasurementFolder", Properties.Resources.EntityHasNoFolderError);
            }
        }

        #region Overrides

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Returns the Name property directly, not the TryGetName result used by
            // MeasurementName.
            return Measurement.Name;
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Maps model property names to the wrapper property names the view binds to; one change
        /// may raise several notifications. The sender is not inspected, so events from the
        /// measurement, the SWA element and its data type are all treated the same way. Names not
        /// listed here are ignored.
        /// </summary>
        internal void measurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "Name")
            {
                NotifyPropertyChanged("MeasurementName");
            }
            else if(e.PropertyName == "PhysicalValues")
            {
                // Physical and internal values are raised together, so "PhysicalValues" produces
                // four notifications.
                NotifyPropertyChanged("PhysicalValues");
                NotifyPropertyChanged("PhysicalValuesDisplayName");
                NotifyPropertyChanged("InternalValues");
                NotifyPropertyChanged("InternalValuesDisplayName");
            }
            else if(e.PropertyName == "Owner")
            {
                NotifyPropertyChanged("GroupName");
            }
            else if(e.PropertyName == "Vpu")
            {
                NotifyPropertyChanged("Vpu");
            }
            else if(e.PropertyName == "OsTask")
            {
                // An OsTask change affects both raster properties defined in
                // MeasurementEntityWrapper.
                NotifyPropertyChanged("Raster");
                NotifyPropertyChanged("RasterName");
            }
            else if(e.PropertyName == "TargetSymbolName")
            {
                NotifyPropertyChanged("TargetSymbolName");
            }
            else if(e.PropertyName == "LocalDataType" || e.PropertyName == "DataType")
            {
                NotifyPropertyChanged("DataType");
            }
            else if(e.PropertyName == "Description")
            {
                NotifyPropertyChanged("Description");
            }
            else if(e.PropertyName == "SwaElement")
            {
                // Re-subscribing first moves the handler to the new element before dependents
                // re-read the data type and target symbol name.
                ReConnectSwaElementEvents();
                NotifyPropertyChanged("DataType");
                NotifyPropertyChanged("TargetSymbolName");
            }

        }

        #endregion

    }
}
