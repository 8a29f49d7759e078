/*
 * Presents a SignalGenerator for editing. Each setter first asks the generator's matching CheckSet
 * method and writes the value only when that check passes. It records the outcome in the inherited
 * ErrorList under the property's key, where an empty string means no error. The constructor fills
 * two lookups: one from signal type to display name, and one from signal form to a display name
 * plus a BaseSignal instance. A UI can therefore list choices by name and map a chosen name back
 * to its enum. Every form keeps its own parameter object in that lookup; SignalParam follows the
 * generator's current form through it, and DeleteSignalForms removes the instances not in use.
 */
using System;
using System.Collections.Generic;
using torneTec.SystemDesk.Entities.Simulations;
using torneTec.SystemDesk.Entities.Simulations.Signals;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityWrappers;
using StringResources = torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Properties.Resources;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers
{
    /// <summary>
    /// Pairs the display name of one signal form with the parameter object used for that form, so a
    /// form name and its BaseSignal can be looked up by one SDSignalForm key.
    /// </summary>
    internal struct SignalFormTupel
    {
        internal string FormName;
        internal BaseSignal FormInstance;

        internal SignalFormTupel(string name, BaseSignal instance)
        {
            this.FormName = name;
            this.FormInstance = instance;
        }

    }
    /// <summary>
    /// Custom wrapper for signal generator.
    /// </summary>
    public class SignalGeneratorEntityWrapper : NamedEntityWrapper<SignalGenerator>
    {
        /// <summary>
        /// The wrapped model element; every property reads from and writes to it, and
        /// CreateNewBaseSignal passes it as the owner of newly created signals.
        /// </summary>
        private SignalGenerator signalGenerator;
        /// <summary>
        /// The parameter object currently shown for the generator's form; the SignalParam getter
        /// swaps it for the cached instance of whatever form the generator now has.
        /// </summary>
        private BaseSignal signalParam;
        private Dictionary<SDSignalType, string> signalTypeList;
        /// <summary>
        /// Holds one entry for each of the ten forms added in LoadSignalForms; four wave forms each
        /// get a separate WaveFormSignal instance.
        /// </summary>
        private Dictionary<SDSignalForm, SignalFormTupel> signalFormList;

        /// <summary>
        /// Initializes a new instance of the <see cref="SignalGeneratorEntityWrapper"/> class.
        /// </summary>
        /// <param name="signalGenerator">
        /// The wrappered sinal generator.</param>
        public SignalGeneratorEntityWrapper(SignalGenerator signalGenerator)
            : base(signalGenerator)
        {
            // The field must be set before the two loaders run, because LoadSignalForms compares
            // each form with the generator's current form and ends by writing through SignalParam.
            this.signalGenerator = signalGenerator;
            this.signalTypeList = new Dictionary<SDSignalType, string>();
            this.signalFormList = new Dictionary<SDSignalForm, SignalFormTupel>();

            this.LoadSignalTypes();
            this.LoadSignalForms();
        }


        #region properties
        /// <summary>
        /// Gets or sets the starttime.
        /// </summary>
        public double StartTime
        {
            get
            {
                return this.signalGenerator.StartTime;
            }

            set
            {
                // ElementCheckResult is used directly as a condition, so a passing check reads as
                // true and a failing one supplies MessageText for the error list.
                ElementCheckResult result = this.signalGenerator.CheckSetStartTime(value);

                // The start time is written whenever the generator's own check passes; the
                // ordering rule against StopTime only decides which message ends up in ErrorList.
                if (result)
                {
                    //stoptime restriction
                    if (value >= signalGenerator.StopTime)
                    {
                        base.ErrorList["StartTime"] = StringResources.SignalGeneratorStartTimeBiggerStopTimeError;
                    }
                    else
                    {
                        base.ErrorList["StartTime"] = string.Empty;

                        // Only the ordering message on StopTime is cleared here, since a valid
                        // start now resolves it; any other StopTime error stays. Example: with
                        // StartTime 0, a StopTime of -1 records the ordering error on StopTime;
                        // setting StartTime to -5 then clears both entries.
                        if ((base.ErrorList["StopTime"] != null) &&
                        (base.ErrorList["StopTime"] as string == StringResources.SignalGeneratorStartTimeBiggerStopTimeError))
                        {
                            base.ErrorList["StopTime"] = string.Empty;
                        }
                    }

                    this.signalGenerator.StartTime = value;
                }
                else
                {
                    base.ErrorList["StartTime"] = result.MessageText;
                }
            }
        }

        /// <summary>
        /// Gets or sets the stoptime.
        /// </summary>
        public double StopTime
        {
            get
            {
                return this.signalGenerator.StopTime;
            }
            set
            {
                ElementCheckResult result = this.signalGenerator.CheckSetStopTime(value);
                // Mirrors the StartTime setter: equal times count as an ordering error (value <=
                // StartTime), and a valid stop clears only the ordering message on StartTime.
                if (result)
                {
                    //stoptime restriction
                    if (value <= signalGenerator.StartTime)
                    {
                        base.ErrorList["StopTime"] = StringResources.SignalGeneratorStartTimeBiggerStopTimeError;
                    }
                    else
                    {
                        base.ErrorList["StopTime"] = string.Empty;
                        if ((base.ErrorList["StartTime"] != null) &&
                            (base.ErrorList["StartTime"] as string == StringResources.SignalGeneratorStartTimeBiggerStopTimeError))
                        {
                            base.ErrorList["StartTime"] = string.Empty;
                        }
                    }
                    
                    this.signalGenerator.StopTime = value;
                }
                else
                {
                    base.ErrorList["StopTime"] = result.MessageText;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the signal generator does not have a sampling time
        /// </summary>
        public bool HasNoSampleTime
        {
            get
            {
                // True for every signal type except periodically sampled, including the continuous
                // type offered in the type list.
                return !(this.signalGenerator.SignalType == SDSignalType.SignalTypePeriodicallySampled);
            }
        }

        /// <summary>
        /// Gets or sets the sample time.
        /// </summary>
        public double SampleTime
        {
            get
            {
                // Reading the property also clears a stale SampleTime error once the type no
                // longer uses a sample time, so a switch to continuous removes an earlier sampling
                // error from the error list.
                if (this.HasNoSampleTime)
                {
                    base.ErrorList["SampleTime"] = string.Empty;
                }
                return this.signalGenerator.SampleTimeInterval;
            }
            set
            {
                // For non-sampled types, the incoming value is dropped without any check, and the
                // generator's interval is left unchanged.
                if (this.signalGenerator.SignalType != SDSignalType.SignalTypePeriodicallySampled)
                {
                    base.ErrorList["SampleTime"] = string.Empty;
                }
                else
                {
                    ElementCheckResult result = this.signalGenerator.CheckSetSampleTimeInterval(value);

                    if (result)
                    {
                        base.ErrorList["SampleTime"] = string.Empty;

                        this.signalGenerator.SampleTimeInterval = value;
                    }
                    else
                    {
                        base.ErrorList["SampleTime"] = result.MessageText;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of signal type names.
        /// </summary>
        public List<string> SignalTypeList
        {
            get
            {
                // Returns a fresh copy of the display names on each read, so callers can't change
                // the lookup through it; the list is empty only if the lookup is null.
                List<string> itemNames = new List<string>();
                if (this.signalTypeList != null)
                {
                    foreach (string name in this.signalTypeList.Values)
                    {
                        itemNames.Add(name);
                    }
                }
                return itemNames;
            }
        }

        /// <summary>
        /// Gets or sets the name of the type.
        /// </summary>
        public string SignalTypeName
        {
            get
            {
                // An SignalType that has no entry in the lookup shows as an empty name instead of
                // throwing.
                if ((this.signalTypeList != null) &&
                    this.signalTypeList.ContainsKey(this.signalGenerator.SignalType))
                {
                    return this.signalTypeList[this.signalGenerator.SignalType];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Maps the display name back to its enum by a linear search with invariant-culture
                // comparison; a null, empty or unknown name changes nothing and leaves ErrorList
                // untouched.
                if (!string.IsNullOrEmpty(value) && (this.signalTypeList != null))
                {
                    foreach (SDSignalType type in this.signalTypeList.Keys)
                    {
                        if (value.Equals(this.signalTypeList[type], StringComparison.InvariantCulture))
                        {
                            ElementCheckResult result = this.signalGenerator.CheckSetSignalType(type);

                            if (result)
                            {
                                base.ErrorList["SignalType"] = string.Empty;
                                this.signalGenerator.SignalType = type;
                            }
                            else
                            {
                                base.ErrorList["SignalType"] = result.MessageText;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of signal form names.
        /// </summary>
        public List<string> SignalFormList
        {
            get
            {
                List<string> itemNames = new List<string>();
                if (this.signalFormList != null)
                {
                    foreach (SignalFormTupel signalFormTupel in this.signalFormList.Values)
                    {
                        itemNames.Add(signalFormTupel.FormName);
                    }
                }
                return itemNames;
            }
        }

        /// <summary>
        /// Gets or sets the name of the form.
        /// </summary>
        public string SignalFormName
        {
            get
            {
                // Same pattern as SignalTypeName: the current form's display name, or empty when
                // the form isn't in the lookup.
                if ((this.signalFormList != null) &&
                    this.signalFormList.ContainsKey(this.signalGenerator.SignalForm))
                {
                    return this.signalFormList[this.signalGenerator.SignalForm].FormName;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Finds the form by display name and checks it with the generator. This changes
                // only SignalForm; the matching parameter object is switched later, when
                // SignalParam is read.
                if (!string.IsNullOrEmpty(value) && (this.signalFormList != null))
                {
                    foreach (SDSignalForm form in this.signalFormList.Keys)
                    {
                        if (value.Equals(this.signalFormList[form].FormName, StringComparison.InvariantCulture))
                        {
                            ElementCheckResult result = this.signalGenerator.CheckSetSignalForm(form);

                            if (result)
                            {
                                base.ErrorList["SignalForm"] = string.Empty;
                                this.signalGenerator.SignalForm = form;
                            }
                            else
                            {
                                base.ErrorList["SignalForm"] = result.MessageText;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of base signals.
        /// </summary>
        public List<BaseSignal> BaseSignalList
        {
            get
            {
                // Lists the cached parameter objects in the lookup's enumeration order, one for
                // each form; an entry can be null only if CreateNewBaseSignal reached its default
                // case.
                List<BaseSignal> baseSignals = new List<BaseSignal>();
                if (this.signalFormList != null)
                {
                    foreach (SignalFormTupel signalFormTupel in this.signalFormList.Values)
                    {
                        baseSignals.Add(signalFormTupel.FormInstance);
                    }
                }
                return baseSignals;
            }
        }
        /// <summary>
        /// Gets or sets the signal parameter.
        /// </summary>
        public BaseSignal SignalParam
        {
            get
            {
                // If the generator's form now maps to a different cached instance, the wrapper
                // takes that instance and writes it back through the setter so the generator
                // receives it too. If that check fails, the wrapper still returns the new instance
                // while the generator keeps its old parameter and SignalParam's error is recorded.
                if (this.UpdateSignalForms(ref this.signalParam, this.signalGenerator.SignalForm))
                {
                    this.SignalParam = this.signalParam;
                }
                return this.signalParam;
            }
            set
            {
                // A passing parameter is kept in the wrapper and set in the generator.
                ElementCheckResult result = this.signalGenerator.CheckSetSignalParam(value);

                if (result)
                {
                    base.ErrorList["SignalParam"] = string.Empty;

                    this.signalParam = value;
                    this.signalGenerator.SignalParam = value;
                }
                else
                {
                    base.ErrorList["SignalParam"] = result.MessageText;
                }
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Removes the created signal forms
        /// </summary>
        public void DeleteSignalForms()
        {
            // The generator's SignalParam is compared at call time, so the instance of the form
            // active at that moment is left alone and the others are deleted.
            if (this.signalFormList != null)
            {
                foreach (SignalFormTupel formTupel in this.signalFormList.Values)
                {
                    if ((formTupel.FormInstance != null) &&
                        (formTupel.FormInstance != this.signalGenerator.SignalParam))//because signal parameter  is deleted together with the GlobalSignalAlgorithm implementation
                    {
                        formTupel.FormInstance.Delete();
                    }
                }
            }
        }
        #endregion

        #region helper

        /// <summary>
        /// Rebuilds the type lookup from scratch; Clear before Add keeps a repeated call from
        /// throwing on duplicate keys.
        /// </summary>
        private void LoadSignalTypes()
        {
            if (this.signalTypeList == null)
            {
                this.signalTypeList = new Dictionary<SDSignalType, string>();
            }

            this.signalTypeList.Clear();
            this.signalTypeList.Add(SDSignalType.SignalTypeContinuous, StringResources.SDSignalTypeContinuos);
            this.signalTypeList.Add(SDSignalType.SignalTypePeriodicallySampled, StringResources.SDSignalTypePeriodicallySampled);
        }


        /// <summary>
        /// Clears and rebuilds all ten form entries, so every call creates fresh parameter objects
        /// for each form the generator isn't currently using.
        /// </summary>
        private void LoadSignalForms()
        {
            if (this.signalFormList == null)
            {
                this.signalFormList = new Dictionary<SDSignalForm, SignalFormTupel>();
            }

            this.signalFormList.Clear();
            this.signalFormList.Add(SDSignalForm.SignalFormConstant, 
                new SignalFormTupel(StringResources.SDSignalFormConstant, 
                                    this.CreateNewBaseSignal(SDSignalForm.SignalFormConstant)));

            this.signalFormList.Add(SDSignalForm.SignalFormRamp, 
                new SignalFormTupel(StringResources.SDSignalFormLinearRamp, 
                                    this.CreateNewBaseSignal(SDSignalForm.SignalFormRamp)));

            this.signalFormList.Add(SDSignalForm.SignalFormStep, 
                new SignalFormTupel(StringResources.SDSignalFormSingleStep, 
                                    this.CreateNewBaseSignal(SDSignalForm.SignalFormStep)));

            this.signalFormList.Add(SDSignalForm.SignalFormSine, 
                new SignalFormTupel(StringResources.SDSignalFormSineWave, 
                                    this.CreateNewBaseSignal(SDSignalForm.SignalFormSine)));

            this.signalFormList.Add(SDSignalForm.SignalFormSquare, 
                new SignalFormTupel(StringResources.SDSignalFormSquareWave, 
                                    this.CreateNewBaseSignal(SDSignalForm.SignalFormSquare)));

            this.signalFormList.Add(SDSignalForm.SignalFormTriangle, 
                new SignalFormTupel(StringResources.SDSignalFormTriangularWave, 
                                    this.CreateNewBaseSignal(SDSignalForm.SignalFormTriangle)));

            this.signalFormList.Add(SDSignalForm.SignalFormSawtooth, 
                new SignalFormTupel(StringResources.SDSignalFormSawtoothWave, 
                                    this.CreateNewBaseSignal(SDSignalForm.SignalFormSawtooth)));

            this.signalFormList.Add(SDSignalForm.SignalFormReplay, 
                new SignalFormTupel(StringResources.SDSignalFormReplay, 
                                    this.CreateNewBaseSignal(SDSignalForm.SignalFormReplay)));

            this.signalFormList.Add(SDSignalForm.SignalFormUniformRandom, 
                new SignalFormTupel(StringResources.SDSignalFormUniformRandomNoise, 
                                    this.CreateNewBaseSignal(SDSignalForm.SignalFormUniformRandom)));

            this.signalFormList.Add(SDSignalForm.SignalFormWhiteNoise, 
                new SignalFormTupel(StringResources.SDSignalFormGausianWhiteNoise, 
                                    this.CreateNewBaseSignal(SDSignalForm.SignalFormWhiteNoise)));

            //initialize signal params of the wrapper entity
            this.SignalParam = this.signalGenerator.SignalParam;
            
            

        }

        
        /// <summary>
        /// For the generator's current form, this reuses its existing SignalParam so its values
        /// survive. Any other form gets a new signal created against the generator. Example: if the
        /// generator is on Ramp, the Ramp entry holds the generator's parameter and Step gets
        /// StepSignal.CreateNew.
        /// </summary>
        private BaseSignal CreateNewBaseSignal(SDSignalForm form)
        {
            switch (form)
            {
                case SDSignalForm.SignalFormConstant:
                    {
                        if (this.signalGenerator.SignalForm == form)
                        {
                            return this.signalGenerator.SignalParam;
                        }
                        else
                        {
                            return ConstantSignal.CreateNew(this.signalGenerator);
                        }
                    }
                case SDSignalForm.SignalFormRamp:
                    {
                        if (this.signalGenerator.SignalForm == form)
                        {
                            return this.signalGenerator.SignalParam;
                        }
                        else
                        {
                            return RampSignal.CreateNew(this.signalGenerator);
                        }
                    }
                case SDSignalForm.SignalFormStep:
                    {
                        if (this.signalGenerator.SignalForm == form)
                        {
                            return this.signalGenerator.SignalParam;
                        }
                        else
                        {
                            return StepSignal.CreateNew(this.signalGenerator);
                        }
                    }

                // These four forms share one parameter class, but each call creates its own
                // instance, so every wave form keeps separate settings.
                case SDSignalForm.SignalFormSine:
                case SDSignalForm.SignalFormSawtooth:
                case SDSignalForm.SignalFormSquare:
                case SDSignalForm.SignalFormTriangle:
                    {
                        if (this.signalGenerator.SignalForm == form)
                        {
                            return this.signalGenerator.SignalParam;
                        }
                        else
                        {
                            return WaveFormSignal.CreateNew(this.signalGenerator);
                        }
                    }
                case SDSignalForm.SignalFormReplay:
                    {
                        if (this.signalGenerator.SignalForm == form)
                        {
                            return this.signalGenerator.SignalParam;
                        }
                        else
                        {
                            return ReplaySignal.CreateNew(this.signalGenerator);
                        }
                    }
                case SDSignalForm.SignalFormUniformRandom:
                    {
                        if (this.signalGenerator.SignalForm == form)
                        {
                            return this.signalGenerator.SignalParam;
                        }
                        else
                        {
                            return UniformRandomSignal.CreateNew(this.signalGenerator);
                        }
                    }
                case SDSignalForm.SignalFormWhiteNoise:
                    {
                        if (this.signalGenerator.SignalForm == form)
                        {
                            return this.signalGenerator.SignalParam;
                        }
                        else
                        {
                            return WhiteNoiseSignal.CreateNew(this.signalGenerator);
                        }
                    }
                default:
                    {
                        // Only enum values without a case above end up here; the null is tolerated
                        // by DeleteSignalForms' null check.
                        return null;
                    }
            }
        }

        /// <summary>
        /// Returns true and replaces the caller's reference when the cached instance for the given
        /// form differs from it by reference. It returns false when they already match or the form
        /// has no entry, and the reference is then left as it is.
        /// </summary>
        private bool UpdateSignalForms(ref BaseSignal baseSignal, SDSignalForm form)
        {
            // Rebuilds the lookup if it was ever dropped. LoadSignalForms writes through the
            // SignalParam setter, not the getter, so this does not call back into itself.
            if (this.signalFormList == null)
            {
                this.signalFormList = new Dictionary<SDSignalForm, SignalFormTupel>();
                this.LoadSignalForms();
            }

            if (this.signalFormList.ContainsKey(form) &&
               (this.signalFormList[form].FormInstance != baseSignal))
            {
                baseSignal = this.signalFormList[form].FormInstance;
                return true;
            }

            return false;
        }

        #endregion
    }
}
