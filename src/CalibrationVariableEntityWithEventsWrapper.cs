/*
 * Adds change notification to the calibration-variable wrapper, so a bound view refreshes when the
 * underlying Calibratable or its targeted SwaElement changes. The constructor subscribes
 * Calibratable_PropertyChanged to the Calibratable. Through ReConnectSwaElementEvents it also
 * subscribes that handler to the current SwaElement, which it remembers in connectedSwaElement.
 * The handler maps entity property names to the wrapper property names it raises, and it moves the
 * subscription when the SwaElement itself is replaced. DisconnectEvents removes both
 * subscriptions, and DeleteCalibratableElement calls it before deleting the entity.
 */
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Utilities;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Properties;
using torneTec.SystemDesk.Entities.SoftwareSystems.Variables;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// The wrapper for the CalibrationVariable element, which provides all methods and properties for the DisplayValues spreadsheet interaction.
    /// An instance of CalibrationVariableEntityWrapper is created for each CalibrationVariable element, whenever the calibration variable collection is built.
    /// </summary>
    public class CalibrationVariableEntityWithEventsWrapper : CalibrationVariableEntityWrapper, INotifyPropertyChanged
    {
        /// <summary>
        /// Handles SwaElement change events.
        /// </summary>
        private BaseElement connectedSwaElement = null;

        /// <summary>
        /// Instantiates the CalibrationVariableEntityWithEventsWrapper class.
        /// </summary>
        /// <param name="calibratable">The SystemDesk based Calibratable Element.</param>
        public CalibrationVariableEntityWithEventsWrapper(Calibratable calibratable)
            : base(calibratable)
        {
            // The constructor takes a Calibratable, so CalibrationVariable is non-null here
            // whenever a non-null calibratable was passed, and subscription starts as soon as the
            // wrapper exists.
            this.ConnectEvents();
        }

        /// <summary>
        /// Returns the calibratable's image with magenta shown as transparent.
        /// </summary>
        public System.Drawing.Image CalibratablesImage
        {

            get
            {
                // Copying ActualImage into a new Bitmap makes MakeTransparent alter the copy
                // rather than the entity's image; each read creates a fresh bitmap.
                Bitmap bm = new System.Drawing.Bitmap(this.CalibrationVariable.ActualImage);
                bm.MakeTransparent(Color.Magenta);
                return bm;
            }
        }

        /// <summary>
        /// Gets the calibratable's name.
        /// </summary>
        public string CalibratableName
        {
            get
            {
                string result = string.Empty;
                if (this.CalibrationVariable != null)
                {
                    // The returned name is whatever TryGetName writes to result; the empty default
                    // survives only when there is no CalibrationVariable.
                    this.CalibrationVariable.TryGetName(out result);
                }
                return result;
            }
            set
            {
                if (this.CalibrationVariable != null)
                {
                    // The name is checked first, and only a passing check renames the element. A
                    // failure is shown as a display message instead of being recorded in
                    // ErrorList.
                    ElementCheckResult result = this.CalibrationVariable.CheckSetName(value);

                    if (result)
                    {
                        this.CalibrationVariable.Name = value;
                        return;
                    }
                    WrapperHelper.SubmitDisplayCheckSetNameErrorMessage(result.Message);

                }
                return;
            }
        }

        /// <summary>
        /// Returns the group's name where the element belongs to.
        /// </summary>
        public string GroupName
        {
            get
            {
                string result = string.Empty;
                Namespace myNamespace;
                if (this.CalibrationVariable != null)
                {
                    if (this.CalibrationVariable.TryGetNamespace(out myNamespace) == true)
                    {
                        if ( myNamespace!= null)
                        {
                            // The namespace's qualified name is shown when the element has one;
                            // otherwise the group name is empty.
                            result = (string)myNamespace.QualifiedName;
                        }
                    }
                }
                return result.ToString();
            }
        }

        /// <summary>
        /// Returns / Sets the target folder where the calibratable belongs to.
        /// </summary>
        public VariableFolder CalibratableFolder
        {
            get
            {
                // Any entry under this key, even an empty string, makes the getter return null.
                if (this.ErrorList.ContainsKey("CalibratableFolder") == false)
                {
                    return this.CalibrationVariable.Owner as VariableFolder;
                }
                return null;
            }
            set
            {
                if (this.CalibrationVariable != null)
                {
                    ElementCheckResult check = ElementCheckResult.Empty;
                    VariableFolder owner = this.CalibrationVariable.Owner as VariableFolder;
                    if (owner != null)
                    {
                        // The move is validated against the target folder's Calibratables, passing
                        // the current Count as the position; the same arguments are used for the
                        // actual move.
                        check = owner.CheckMoveCalibratableTo(this.CalibrationVariable, value.Calibratables, value.Calibratables.Count);
                        if (check)
                        {
                            owner.MoveCalibratableTo(this.CalibrationVariable, value.Calibratables, value.Calibratables.Count);
                        }
                        else
                        {
                            WrapperHelper.SubmitDisplayAddErrorMessage(check.Message);
                        }
                    }
                    // Raised whenever a CalibrationVariable exists, even when the move failed or
                    // the owner was not a VariableFolder, so the bound view re-reads the getter.
                    this.NotifyPropertyChanged("CalibratableFolder");
                }
            }
        }
        /// <summary>
        /// Deletes the wrapped Calibratable Element out of the system.
        /// </summary>
        public void DeleteCalibratableElement()
        {
            if (this.CalibrationVariable != null)
            {
                // Unsubscribing first detaches this wrapper from both the entity and its
                // SwaElement before the entity is deleted.
                this.DisconnectEvents();
                this.CalibrationVariable.Delete();
                // This string is not the name of a property of this class; listeners receive it
                // only as a general change signal.
                this.NotifyPropertyChanged("Deleted a Element");
            }
        }

        private void ConnectEvents()
        {
            this.CalibrationVariable.PropertyChanged += new PropertyChangedEventHandler(this.Calibratable_PropertyChanged);
            this.ReConnectSwaElementEvents();
        }

        private void ReConnectSwaElementEvents()
        {
            // The comparison is by reference against the current SwaElement. When the element is
            // unchanged nothing happens, so repeated calls do not stack duplicate subscriptions.
            if (this.connectedSwaElement != ((SimulationVariableDataTypeBase)this.CalibrationVariable).SwaElement)
            {
                this.DisconnectSwaElementEvents();
                // SwaElement is reached through a cast to SimulationVariableDataTypeBase; a null
                // SwaElement leaves nothing subscribed.
                this.connectedSwaElement = ((SimulationVariableDataTypeBase)this.CalibrationVariable).SwaElement;
                if (this.connectedSwaElement != null)
                {
                    this.connectedSwaElement.PropertyChanged += new PropertyChangedEventHandler(this.Calibratable_PropertyChanged);
                }
            }
        }
        /// <summary>
        /// Disconnect the event handling for DisplayValues spreadsheet.
        /// </summary>
        public void DisconnectEvents()
        {
            ((BaseElement)this.CalibrationVariable).PropertyChanged -= new PropertyChangedEventHandler(this.Calibratable_PropertyChanged);
            this.DisconnectSwaElementEvents();
        }

        private void DisconnectSwaElementEvents()
        {
            // The null check makes repeated disconnects harmless. Clearing the field lets a later
            // ReConnectSwaElementEvents call subscribe afresh.
            if (this.connectedSwaElement != null)
            {
                this.connectedSwaElement.PropertyChanged -= new PropertyChangedEventHandler(this.Calibratable_PropertyChanged);
                this.connectedSwaElement = null;
            }
        }

        /// <summary>
        /// Both the Calibratable and its SwaElement feed this handler, and names are mapped
        /// whichever object sent them. Property names not tested below raise nothing.
        /// </summary>
        internal void Calibratable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                this.NotifyPropertyChanged("CalibratableName");
                return;
            }
            // A physical-value change also raises the internal values and both display strings,
            // because the display strings are built from these values.
            if (e.PropertyName == "PhysicalValues")
            {
                this.NotifyPropertyChanged("PhysicalValues");
                this.NotifyPropertyChanged("PhysicalValuesDisplayName");
                    this.NotifyPropertyChanged("InternalValues");
                    this.NotifyPropertyChanged("InternalValuesDisplayName");
                return;
            }
            // A new owner can mean a different namespace, so GroupName is raised.
            if (e.PropertyName == "Owner")
            {
                this.NotifyPropertyChanged("GroupName");
                return;
            }
            if (e.PropertyName == "Vpu")
            {
                this.NotifyPropertyChanged("Vpu");
                return;
            }
            if (e.PropertyName == "TargetSymbolName")
            {
                this.NotifyPropertyChanged("TargetSymbolName");
                return;
            }
            // Both entity names map onto the single wrapper property DataType.
            if (e.PropertyName == "LocalDataType" || e.PropertyName == "DataType")
            {
                this.NotifyPropertyChanged("DataType");
                return;
            }
            if (e.PropertyName == "Description")
            {
                this.NotifyPropertyChanged("Description");
                return;
            }
            if (e.PropertyName == "SwaElement")
            {
                //connect and disconnect
                this.ReConnectSwaElementEvents();
                // The subscription has already moved to the new SwaElement, so later changes on it
                // keep arriving. DataType and TargetSymbolName are raised so the view re-reads
                // them.
                this.NotifyPropertyChanged("DataType");
                this.NotifyPropertyChanged("TargetSymbolName");
                return;
            }
        }
    }
}
