/*
 * Keeps an editable list of LookupTableElementWrapper points, built from the ReplaySignal's lookup
 * table. The points are written back as key/value pairs only when ApplyLookUpTable is called.
 * Every point in the list is subscribed to wrapper_ValueChanged, which recomputes a single
 * "XYValue" error entry over the whole list after any edit or deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.SystemDesk.Algorithms;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;
using torneTec.SystemDesk.Entities.Simulations.Signals;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// UI wrapper for ReplaySignal entity.
    /// </summary>
    public class ReplaySignalEntityWrapper : BaseEntityWrapper<ReplaySignal>
    {
        public ReplaySignalEntityWrapper(ReplaySignal replaySignal)
            : base(replaySignal)
        {
            this.replaySignal = replaySignal;
            this.lookupTableElementList = new List<LookupTableElementWrapper>();

            // populate the list with given lookup data
            var lookupTable = this.replaySignal.LookupTable;
            // A null lookup table leaves the list empty. Otherwise each pair's Key becomes X and
            // its Value becomes Y, in the table's enumeration order.
            if (lookupTable != null)
            {
                foreach (var xyValuePair in lookupTable)
                {
                    LookupTableElementWrapper item =
                        new LookupTableElementWrapper(new XYValue(xyValuePair.Key, xyValuePair.Value));

                    item.ValueChanged += new EventHandler(wrapper_ValueChanged);

                    this.lookupTableElementList.Add(item);
                }
            }
        }

        private void wrapper_ValueChanged(object sender, EventArgs e)
        {
            // The whole list is scanned rather than only the sender, so the error stays set while
            // any point is invalid and clears only once all are valid.
            if (lookupTableElementList.Any(item => !item.IsValid))
            {
                this.ErrorList["XYValue"] = "Invalid value.";
            }
            else
            {
                this.ErrorList["XYValue"] = string.Empty;
            }
        }

        /// <summary>
        /// Disable interpolation
        /// </summary>
        public bool DisableInterpolate
        {
            get
            {
                return replaySignal.DisableInterpolate;
            }

            set
            {
                replaySignal.DisableInterpolate = value;
            }
        }

        public List<LookupTableElementWrapper> LookupTableElementList
        {
            get
            {
                return lookupTableElementList;
            }
        }

        public LookupTableElementWrapper AddNewLookupTableElement()
        {
            var item = new LookupTableElementWrapper(new XYValue());
            item.ValueChanged += new EventHandler(wrapper_ValueChanged);
            lookupTableElementList.Add(item);

            return item;
        }

        /// <summary>
        /// An index outside 0 to Count-1 is ignored and sets no error.
        /// </summary>
        public void DeleteLookupTableElement(int index)
        {
            if (index > -1 && index < lookupTableElementList.Count)
            {
                // remove the event handler
                lookupTableElementList[index].ValueChanged -= new EventHandler(wrapper_ValueChanged);

                lookupTableElementList.RemoveAt(index);
                // The removed point may have been the only invalid one, so the error entry is
                // recomputed once it is gone.
                wrapper_ValueChanged(this, EventArgs.Empty);
            }
        }

        public void ApplyLookUpTable()
        {
            // Builds a new list of pairs from the current points in list order, with X as key and
            // Y as value, and assigns it to EditableEntity's table. Edits made in the wrappers do
            // not reach the entity before this call.
            base.EditableEntity.LookupTable =
                lookupTableElementList.ConvertAll(item => new KeyValuePair<double,double>(item.XYValue.X, item.XYValue.Y));
        }

        private ReplaySignal replaySignal;
        private List<LookupTableElementWrapper> lookupTableElementList;
    }
}
