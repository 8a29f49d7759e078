/*
 * Keeps a bindable list of SignalGenerator wrappers in step with an experiment. Whenever the
 * experiment is set, the list starts with a placeholder wrapper flagged as the add-new entry,
 * followed by one wrapper per generator of the experiment. The constructors build the list and
 * then subscribe to the experiment's PropertyChanged and to its SignalGenerators ListChanged. Any
 * change to that list rebuilds the whole wrapper list. A replaced SignalGenerators collection is
 * subscribed anew, rebuilt and announced as SignalGeneratorWrapperList.
 */
using System;
using System.ComponentModel;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;
using torneTec.SystemDesk.Entities.Simulations.Utilities;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    public class ExperimentEntityWithEventsWrapper : NamedEntityWrapper<Experiment>, INotifyPropertyChanged
    {
        private Experiment experiment;
        /// <summary>
        /// Kept as the same BindingList instance across rebuilds, which use Clear and Add, so
        /// existing bindings keep pointing at it.
        /// </summary>
        private BindingList<SignalGeneratorElementWrapper> signalGeneratorWrapperList;

        public ExperimentEntityWithEventsWrapper(Experiment experiment)
            : base(experiment)
        {
            this.experiment = experiment;
            this.signalGeneratorWrapperList = new BindingList<SignalGeneratorElementWrapper>();

            UpdateSignalGeneratorWrapperList();
            ConnectEvents();
        }

        public ExperimentEntityWithEventsWrapper(MeasCalStimVariableBase measCalStimVariable)
            : base(measCalStimVariable.Experiment())
        {
            this.experiment = measCalStimVariable.Experiment();
            this.signalGeneratorWrapperList = new BindingList<SignalGeneratorElementWrapper>();

            UpdateSignalGeneratorWrapperList();
            ConnectEvents();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public BindingList<SignalGeneratorElementWrapper> SignalGeneratorWrapperList
        {
            get { return this.signalGeneratorWrapperList; }
        }

        /// <summary>
        /// A new SignalGenerators collection is listened to and the list rebuilt from it; the
        /// change is forwarded as a change of the wrapper list, so bound views rebind.
        /// </summary>
        internal void Experiment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SignalGenerators")
            {
                if (this.experiment.SignalGenerators != null)
                {
                    // Removing before adding leaves exactly one subscription on this collection
                    // even if the property is announced again for the same instance.
                    this.experiment.SignalGenerators.ListChanged -= new ListChangedEventHandler(this.ExperimentSignalGenerators_ListChanged);
                    this.experiment.SignalGenerators.ListChanged += new ListChangedEventHandler(this.ExperimentSignalGenerators_ListChanged);
                    UpdateSignalGeneratorWrapperList();
                }
                // Raised even when the new collection is null, in which case the wrapper list
                // keeps its previous contents.
                NotifyPropertyChanged("SignalGeneratorWrapperList");
            }
        }

        protected void NotifyPropertyChanged(String propertyName)
        {
            if (null != this.PropertyChanged)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void UpdateSignalGeneratorWrapperList()
        {
            if (this.signalGeneratorWrapperList == null)
            {
                this.signalGeneratorWrapperList = new BindingList<SignalGeneratorElementWrapper>();
            }

            // Rebuilding from scratch drops every earlier wrapper, including the previous
            // placeholder.
            this.signalGeneratorWrapperList.Clear();

            if (this.experiment != null)
            {
                // A new SignalGenerator for this experiment is wrapped as the add-new placeholder
                // and sits at index 0 after each rebuild.
                SignalGenerator newDummySignalGenerator = SignalGenerator.CreateNew(this.experiment);
                this.signalGeneratorWrapperList.Add(new SignalGeneratorElementWrapper(newDummySignalGenerator, true));

                foreach (SignalGenerator item in this.experiment.SignalGenerators)
                {
                    this.signalGeneratorWrapperList.Add(new SignalGeneratorElementWrapper(item));
                }
            }
        }

        private void ConnectEvents()
        {
            if (this.experiment != null)
            {
                ((BaseElement)this.experiment).PropertyChanged += new PropertyChangedEventHandler(this.Experiment_PropertyChanged);

                if (this.experiment.SignalGenerators != null)
                {
                    this.experiment.SignalGenerators.ListChanged += new ListChangedEventHandler(this.ExperimentSignalGenerators_ListChanged);
                }
            }
        }

        private void ExperimentSignalGenerators_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only events from the experiment's current collection trigger a rebuild; events from
            // any other list that still carries this handler are ignored.
            if (sender == this.experiment.SignalGenerators)
            {
                this.UpdateSignalGeneratorWrapperList();
            }
        }
    }
}
