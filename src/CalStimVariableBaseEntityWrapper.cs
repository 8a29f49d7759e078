/*
 * Narrows the shared measurement/calibration/stimulation wrapper to calibration and stimulation
 * variables, and resolves the element they target. CalStimVariable re-types the wrapped variable.
 * Origin, HasOrigin, OriginName and GetSwaElementTarget read the SwaElement through it. OriginName
 * reports the qualified name of Origin and records the outcome of that name check in ErrorList
 * under "OriginName".
 */
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.SoftwareSystems.Variables;
using System;
using System.Linq;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// The EntityType constraint keeps the wrapped entity a CalStimVariableBase, so for any
    /// non-null entity given to the constructor the CalStimVariable cast below succeeds.
    /// </summary>
    public abstract class CalStimVariableBaseEntityWrapper<EntityType> : MeasCalStimVariableBaseEntityWrapper<EntityType>
        where EntityType : CalStimVariableBase
    {
        protected CalStimVariableBaseEntityWrapper(EntityType calStimVariableBase)
            : base(calStimVariableBase)
        {
        }

        /// <summary>
        /// Type conversion from the SystemDesk (.NET) type MeasCalStimVariable to an exact CalStimVariableBase.
        /// </summary>
        protected CalStimVariableBase CalStimVariable
        {
            get
            {
                // The is-then-as test yields null when the wrapped variable is of another kind or
                // is null.
                if (MeasCalStimVariable is CalStimVariableBase)
                {
                    return MeasCalStimVariable as CalStimVariableBase;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the fully qualified name of element, which is targeted by the Calibration/StimulationVariable.
        /// </summary>

        public override string OriginName
        {
            get
            {
                INamedEntity swaItem = this.Origin;
                // Both guards must hold; otherwise an empty name is returned and ErrorList is left
                // as it was.
                if (this.CalStimVariable != null && swaItem != null)
                {
                    ElementCheckResult result = swaItem.CheckGetQualifiedName();
                    // ElementCheckResult is tested as a boolean here, passing when the qualified
                    // name can be read.
                    if (result)
                    {
                        // Writing an empty string clears a message stored by an earlier failed
                        // read, while the key stays present.
                        this.ErrorList["OriginName"] = string.Empty;
                        return swaItem.QualifiedName.ToString();
                    }
                    // On a failed check the message is stored and the code falls through to return
                    // an empty name.
                    this.ErrorList["OriginName"] = result.MessageText;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the SwaElement of the CalibrationVariable or Calibratable.
        /// </summary>
        public override INamedEntity Origin
        {
            get
            {
                // Origin is null unless the variable exists, has a SwaElement and that element
                // implements INamedEntity.
                if (this.CalStimVariable != null && ((SimulationVariableDataTypeBase)this.CalStimVariable).SwaElement != null)
                    if (((SimulationVariableDataTypeBase)this.CalStimVariable).SwaElement is INamedEntity)
                    {
                        return ((SimulationVariableDataTypeBase)this.CalStimVariable).SwaElement as INamedEntity;
                    }
                return null;
            }
        }

        /// <summary>
        /// Returns whether the origin has been set.
        /// </summary>
        public override bool HasOrigin
        {
            get
            {
                // Origin repeats the first two tests itself, so this is true exactly when Origin
                // is non-null.
                return this.CalStimVariable != null && ((SimulationVariableDataTypeBase)this.CalStimVariable).SwaElement != null && this.Origin != null;
            }
        }

        /// <summary>
        /// Gets the element, which is targeted by the Calibration/StimulationVariable.
        /// </summary>
        public IBaseElement GetSwaElementTarget
        {
            get
            {
                // Unlike Origin, this returns the SwaElement whether or not it implements
                // INamedEntity.
                if (((SimulationVariableDataTypeBase)(this.CalStimVariable)).SwaElement != null)
                    return ((SimulationVariableDataTypeBase)this.CalStimVariable).SwaElement;
                return null;
            }
        }

    }
}
