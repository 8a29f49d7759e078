/*
 * Wraps a SignalGenerator for display in a list, where one wrapper may be the add-new placeholder.
 * While flagged as that placeholder, Name and ToString return the add-new resource text instead of
 * the generator's name. Assigning a generator through the SignalGenerator property clears the
 * flag. Without a generator, Name is empty and ToString falls back to the base text.
 */
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    public class SignalGeneratorElementWrapper : NamedEntityWrapper<SignalGenerator>
    {
        private SignalGenerator signalGenerator;
        /// <summary>
        /// False unless the two-argument constructor sets it; only the SignalGenerator setter
        /// clears it afterwards.
        /// </summary>
        private bool isAddNewDummy;

        public SignalGeneratorElementWrapper(SignalGenerator signalGenerator)
            : base(signalGenerator)
        {
            this.signalGenerator = signalGenerator;
        }

        public SignalGeneratorElementWrapper(SignalGenerator signalGenerator, bool isAddNewDummy)
            : base(signalGenerator)
        {
            this.signalGenerator = signalGenerator;
            this.isAddNewDummy = isAddNewDummy;
        }

        /// <summary>
        /// The same text a placeholder's Name returns, so a view can compare a typed or selected
        /// item against it.
        /// </summary>
        public static string AddNewSignalGeneratorItemName
        {
            get { return Properties.Resources.AddNewSignalGeneratorItemName; }
        }

        public string Name
        {
            get
            {
                if (this.signalGenerator != null)
                {
                    if (this.isAddNewDummy)
                    {
                        return Properties.Resources.AddNewSignalGeneratorItemName;
                    }
                    else
                    {
                        return this.signalGenerator.Name;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public SignalGenerator SignalGenerator
        {
            get
            {
                return this.signalGenerator;
            }

            set
            {
                this.signalGenerator = value;

                // The SignalGeneratorElementWrapper now contains an existing SignalGenerator not the placeholder that has been added with AddNew
                this.isAddNewDummy = false;
            }
        }

        public bool IsAddNewDummy
        {
            get {return this.isAddNewDummy; }
        }

        /// <summary>
        /// Mirrors Name so list controls that show items through ToString display the same text.
        /// </summary>
        public override string ToString()
        {
            if (this.signalGenerator != null)
            {
                if (this.isAddNewDummy)
                {
                    return Properties.Resources.AddNewSignalGeneratorItemName;
                }
                else
                {
                    return this.signalGenerator.Name;
                }
            }
            else
            {
                return base.ToString();
            }
        }
    }
}
