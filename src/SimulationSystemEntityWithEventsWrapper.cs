/*
 * Exposes the VPUs of a simulation system as a list of VpuElementWrapper objects and keeps that
 * list in step with the system. The list is rebuilt when the Vpus collection reports a change or
 * when the system reports a new Vpus collection, and PropertyChanged is then raised for
 * "VpuWrapperList". Both constructors resolve the system, build the list and only then subscribe,
 * so the list is filled before any notification. The system may be null; in that case the list
 * stays empty and no events are subscribed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Collections;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;
using torneTec.SystemDesk.Entities.Simulations;
using torneTec.SystemDesk.Entities.Simulations.Utilities;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// UI wrapper for simulation system entity with events.
    /// </summary>
    public class SimulationSystemEntityWithEventsWrapper : NamedEntityWrapper<SimulationSystem>, INotifyPropertyChanged
    {
        #region Constructors

        public SimulationSystemEntityWithEventsWrapper(SimulationSystem simulationSystem)
            : base(simulationSystem)
        {
            this.simulationSystem = simulationSystem;

            this.vpuWrapperList = new List<VpuElementWrapper>();

            UpdateVpuWrapperList();
            ConnectEvents();
        }
        /// <summary>
        /// The system is looked up from the variable's experiment or result, once for the base
        /// class and once for this field, and it can be null.
        /// </summary>
        public SimulationSystemEntityWithEventsWrapper(MeasCalStimVariableBase measCalStimVariable)
            : base(FindSimulationSystem(measCalStimVariable))
        {
            this.simulationSystem = FindSimulationSystem(measCalStimVariable);

            this.vpuWrapperList = new List<VpuElementWrapper>();

            UpdateVpuWrapperList();
            ConnectEvents();
        }

        #endregion // Constructors


        #region Public properties

        public List<VpuElementWrapper> VpuWrapperList
        {
            get
            {
                return vpuWrapperList;
            }
        }

        #endregion // Public properties


        #region Private functions

        private static SimulationSystem FindSimulationSystem(MeasCalStimVariableBase measCalStimVariable)
        {
            // A variable under a result node takes the result's system, and any other variable
            // takes its experiment's; a missing experiment or result yields null.
            if (!measCalStimVariable.IsUnderResultNode())
            {
                Experiment experiment = measCalStimVariable.Experiment();
                return ((experiment != null) ? experiment.SimulationSystem : null);
            }

            Result result = measCalStimVariable.Result();
            return ((result != null) ? result.SimulationSystem : null);
        }

        /// <summary>
        /// Updates the Vpu Wrapper List.
        /// </summary>
        private void UpdateVpuWrapperList()
        {
            if (this.vpuWrapperList == null)
            {
                this.vpuWrapperList = new List<VpuElementWrapper>();
            }

            // Old wrappers are dropped and new ones are created for every VPU, so wrapper
            // instances are not kept across rebuilds.
            this.vpuWrapperList.Clear();

            if (simulationSystem != null)
            {
                foreach (Vpu vpu in simulationSystem.Vpus)
                {
                    this.vpuWrapperList.Add(new VpuElementWrapper(vpu));
                }
            }
        }

        private void ConnectEvents()
        {
            if (simulationSystem != null)
            {
                // The system's PropertyChanged lets a replaced Vpus collection be picked up, while
                // the collection's own ListChanged covers additions and removals within it.
                simulationSystem.PropertyChanged += new PropertyChangedEventHandler(SimulationSystem_PropertyChanged);

                if (simulationSystem.Vpus != null)
                {
                    simulationSystem.Vpus.ListChanged += new ListChangedEventHandler(SimulationSystemVpus_ListChanged);
                }
            }
        }

        private void SimulationSystemVpus_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only events from the collection currently held in Vpus trigger a rebuild.
            if (sender == simulationSystem.Vpus)
            {
                UpdateVpuWrapperList();
                NotifyPropertyChanged("VpuWrapperList");
            }
        }

        private void SimulationSystem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new Vpus collection is listened to and the list rebuilt from it. Other property
            // changes are not forwarded.
            if (e.PropertyName == "Vpus")
            {
                if (simulationSystem.Vpus != null)
                {
                    // Removing the handler before adding it keeps it from being attached twice to
                    // the same collection.
                    simulationSystem.Vpus.ListChanged -= new ListChangedEventHandler(SimulationSystemVpus_ListChanged);
                    simulationSystem.Vpus.ListChanged += new ListChangedEventHandler(SimulationSystemVpus_ListChanged);
                    UpdateVpuWrapperList();
                }
                NotifyPropertyChanged("VpuWrapperList");
            }
        }

        #endregion // Private functions


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is raised only when a listener is attached, and the wrapper itself is the
        /// sender.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion // INotifyPropertyChanged Members


        #region Private fields

        private SimulationSystem simulationSystem;

        private List<VpuElementWrapper> vpuWrapperList;

        #endregion // Private fields
    }
}
