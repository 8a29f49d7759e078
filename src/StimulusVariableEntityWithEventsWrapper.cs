/*
 * Builds on StimulusVariableEntityWrapper with a bitmap, name, group and folder properties. It
 * also relays change notifications from the model to a bound view. The constructor subscribes one
 * handler to the stimulus variable and to its current SwaElement. That handler turns each model
 * property name it recognizes into the wrapper property name(s) a view binds to. When SwaElement
 * changes, the second subscription is moved to the new element. DisconnectEvents removes both
 * subscriptions; until it is called, the model elements keep a delegate referencing this wrapper.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// Custom wrapper for <see cref="StimulusVariable"/>.
    /// The wrapper provides the features of <see cref="StimulusVariableEntityWrapper"/>
    /// plus change notifications of the stimulus variable and its connected SWA element.
    /// </summary>
    public class StimulusVariableEntityWithEventsWrapper : StimulusVariableEntityWrapper
    {
        /// <summary>
        /// The SWA element whose PropertyChanged is currently subscribed, kept so the same
        /// reference can later be unsubscribed even after StimulusVariable.SwaElement points
        /// elsewhere.
        /// </summary>
        private BaseElement connectedSwaElement;

        /// <summary>
        /// Initializes a new instance of the <see cref="StimulusVariableEntityWithEventsWrapper"/> class.
        /// </summary>
        /// <param name="stimulusVariable">
        /// The wrappered stimulus variable.</param>
        public StimulusVariableEntityWithEventsWrapper(StimulusVariable stimulusVariable) : 
            base(stimulusVariable)
        {
         
            this.ConnectEvents();
        }

        #region properties
        /// <summary>
        /// Gets the image which represents the stimulus variable.
        /// </summary>
        public Image StimulusVariablesImage
        {
            get
            {
                //the stimulus variable uses a magenta background for the image,
                //so we set it as a transparent background
                var image = new Bitmap(StimulusVariable.ActualImage);
                image.MakeTransparent(Color.Magenta);
                return image;
            }
        }

        /// <summary>
        /// Gets or sets the name of the stimulus variable.
        /// </summary>
        public string StimulusVariableName
        {
            get
            {
                var name = string.Empty;
                if (StimulusVariable != null)
                {
                    // If TryGetName fails, the result is whatever TryGetName wrote to name; for a
                    // null variable it stays empty.
                    StimulusVariable.TryGetName(out name);
                }
                return name;
            }
            set
            {
                if (StimulusVariable != null)
                {
                    // A rejected name is not stored in ErrorList; the message is handed to
                    // WrapperHelper for display instead, and the name remains unchanged.
                    var result = StimulusVariable.CheckSetName(value);
                    if (result)
                    {
                        StimulusVariable.Name = value;
                    }
                    else
                    {
                        WrapperHelper.SubmitDisplayCheckSetNameErrorMessage(result.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the group name of the stimulus variable.
        /// </summary>
        public string GroupName
        {
            get
            {
                var name = string.Empty;
                if (StimulusVariable != null)
                {
                    name =StimulusVariable.Namespace.Name;
                }
                return name;
            }
        }

        /// <summary>
        /// Gets or sets the containing stimulus variable folder.
        /// </summary>
        public VariableFolder StimulusVariableFolder
        {
            get
            {
                // An entry under this key in ErrorList makes the getter report no folder at all.
                if (StimulusVariable != null && !base.ErrorList.ContainsKey("StimulusVariableFolder"))
                {

                    return StimulusVariable.Owner as VariableFolder;

                }
                return null;
            }
            set
            {
                if (StimulusVariable != null)
                {
                    ElementCheckResult result = ElementCheckResult.Empty;
                    var oldVariableFolder = StimulusVariable.Owner as VariableFolder;

                    if (oldVariableFolder != null)
                    {
                        // The variable is appended at the end of the target folder (index = its
                        // current count). The value must be non-null whenever the variable already
                        // has a folder owner, because its StimulusVariables is read here.
                        result = oldVariableFolder.CheckMoveStimulusVariableTo(StimulusVariable, value.StimulusVariables, value.StimulusVariables.Count);
                        if (result)
                        {
                            oldVariableFolder.MoveStimulusVariableTo(StimulusVariable, value.StimulusVariables, value.StimulusVariables.Count);
                        }
                        else
                        {
                            WrapperHelper.SubmitDisplayAddErrorMessage(result.Message);
                        }
                    }

                    // Raised whether or not the move happened, so a bound view re-reads the folder
                    // and falls back to the actual owner after a rejected move.
                    this.NotifyPropertyChanged("StimulusVariableFolder");
                }
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Deletes the wrappered stimulus variable.
        /// </summary>
        public void DeleteStimulusVariableElement()
        {
            if (StimulusVariable != null)
            {
                StimulusVariable.Delete();
            }
        }
        #endregion

        #region events
        private void ConnectEvents()
        {
            this.StimulusVariable.PropertyChanged += new PropertyChangedEventHandler(StimulusVariable_PropertyChanged);
            ReConnectSwaElementEvents();
        }

        private void ReConnectSwaElementEvents()
        {
            // The reference comparison skips work when the element hasn't changed, so the handler
            // is never attached twice to the same element.
            if (this.connectedSwaElement != StimulusVariable.SwaElement)
            {
                DisconnectSwaElementEvents();

                connectedSwaElement = StimulusVariable.SwaElement;
                if (this.connectedSwaElement != null)
                {
                    this.connectedSwaElement.PropertyChanged += new PropertyChangedEventHandler(StimulusVariable_PropertyChanged);
                }
            }
        }
        /// <summary>
        /// Disconnects the raised events of <see cref="StimulusVariable"/>.
        /// </summary>
        public void DisconnectEvents()
        {
            this.StimulusVariable.PropertyChanged -= StimulusVariable_PropertyChanged;
            DisconnectSwaElementEvents();
        }

        private void DisconnectSwaElementEvents()
        {
            if (this.connectedSwaElement != null)
            {
                this.connectedSwaElement.PropertyChanged -= StimulusVariable_PropertyChanged;
                this.connectedSwaElement = null;
            }
        }

        /// <summary>
        /// The sender isn't examined, so a matching property name from either the stimulus variable
        /// or its SWA element raises the same notification. Each branch returns after handling one
        /// name; unrecognized names raise nothing.
        /// </summary>
        private void StimulusVariable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                NotifyPropertyChanged("StimulusVariableName");
                return;
            }

            // One model change fans out to four wrapper properties, covering both physical and
            // internal values and their display names.
            if (e.PropertyName == "PhysicalValues")
            {
                NotifyPropertyChanged("PhysicalValues");
                NotifyPropertyChanged("PhysicalValuesDisplayName");
                NotifyPropertyChanged("InternalValues");
                NotifyPropertyChanged("InternalValuesDisplayName");
                return;
            }

            if (e.PropertyName == "Owner")
            {
                NotifyPropertyChanged("StimulusVariableFolder");
                return;
            }

            if (e.PropertyName == "SignalGenerator")
            {
                NotifyPropertyChanged("SignalGenerator");
                return;
            }

            if (e.PropertyName == "Vpu")
            {
                NotifyPropertyChanged("Vpu");
                return;
            }

            if (e.PropertyName == "TargetSymbolName")
            {
                NotifyPropertyChanged("TargetSymbolName");
                return;
            }

            // Both LocalDataType and DataType on the model are reported as the single wrapper
            // property DataType.
            if ((e.PropertyName == "LocalDataType") ||
                 (e.PropertyName == "DataType"))
            {
                NotifyPropertyChanged("DataType");
                return;
            }

            if (e.PropertyName == "Description")
            {
                NotifyPropertyChanged("Description");
                return;
            }

            if (e.PropertyName == "SwaElement")
            {   //SwaElement has changed. 
                // The subscription moves to the new element first, then DataType and
                // TargetSymbolName are re-announced so views refresh them after the switch.
                ReConnectSwaElementEvents();

                NotifyPropertyChanged("DataType");
                NotifyPropertyChanged("TargetSymbolName");
            }

        }
        #endregion
    }
}
