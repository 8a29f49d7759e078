/*
 * Exercises the simulation entity wrappers for a signal generator and its signal forms with xUnit.
 * Each test edits through a wrapper and then reads the wrapped entity. Accepted input reaches the
 * entity. Rejected input leaves the old value in place and puts the text of the entity's matching
 * CheckSet call into ErrorList under the property's name. Each test builds its own wrapper around
 * the generator field, so edits do not carry over between tests. The replay tests also cover the
 * text form of a lookup table and the step that copies it back to the signal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.Simulations;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers;
using torneTec.SystemDesk.Entities.Simulations.Messages;
using torneTec.SystemDesk.Entities.Simulations.Signals;
using Xunit;

namespace EntityWrappers.Tests
{
    /// <summary>A signal generator, its signal forms and the replay table.</summary>
    public class SignalTests
    {
        /// <summary>
        /// Expected ErrorList text when the start time is not below the stop time; the tests expect
        /// it under whichever of the two properties was set last.
        /// </summary>
        private const string OrderError = "The start time must be less than the stop time.";

        /// <summary>
        /// xUnit makes a new instance of the class for every test, so each test starts from an
        /// untouched generator of a fresh experiment.
        /// </summary>
        private readonly SignalGenerator generator = new Experiment { Name = "Experiment1" }.AddNewSignalGenerator();

        [Fact]
        public void AGeneratorTakesItsFormByNameAndHoldsThatFormsParameter()
        {
            SignalGeneratorEntityWrapper wrapper = new SignalGeneratorEntityWrapper(generator);

            // The form list is expected in this exact order. A new generator starts on Constant,
            // and the wrapper hands out the very parameter object the generator holds.
            Assert.Equal(new[] { "Constant", "Linear ramp", "Single step", "Sine wave", "Square wave", "Triangular wave", "Sawtooth wave", "Replay", "Uniform random noise", "Gaussian white noise" }, wrapper.SignalFormList);
            Assert.Equal("Constant", wrapper.SignalFormName);
            Assert.Same(generator.SignalParam, wrapper.SignalParam);

            // Choosing a form by its display name sets the generator's enum and swaps SignalParam
            // to that form's own parameter object, here a RampSignal.
            wrapper.SignalFormName = "Linear ramp";
            Assert.Equal(SDSignalForm.SignalFormRamp, generator.SignalForm);
            RampSignal ramp = Assert.IsType<RampSignal>(wrapper.SignalParam);
            Assert.Same(ramp, generator.SignalParam);

            // DeleteSignalForms is expected to mark every other parameter in BaseSignalList as
            // deleted but leave the one in use, so the ramp survives.
            wrapper.DeleteSignalForms();
            Assert.False(ramp.IsDeleted);
            Assert.All(wrapper.BaseSignalList.Where(signal => signal != ramp), signal => Assert.True(signal.IsDeleted));
        }

        [Fact]
        public void EachWaveFormKeepsItsOwnParameterInstance()
        {
            SignalGeneratorEntityWrapper wrapper = new SignalGeneratorEntityWrapper(generator);

            // Sine and square both use WaveFormSignal, yet two distinct instances are expected, so
            // values set for one wave stay out of the other.
            wrapper.SignalFormName = "Sine wave";
            BaseSignal sine = wrapper.SignalParam;
            wrapper.SignalFormName = "Square wave";
            BaseSignal square = wrapper.SignalParam;

            Assert.IsType<WaveFormSignal>(sine);
            Assert.IsType<WaveFormSignal>(square);
            Assert.NotSame(sine, square);
            Assert.Same(square, generator.SignalParam);

            // While the square form is chosen, a ConstantSignal assignment is expected to be
            // refused. The generator keeps its parameter, and CheckSetSignalParam's text is stored
            // under SignalParam.
            wrapper.SignalParam = new ConstantSignal();
            Assert.Same(square, generator.SignalParam);
            Assert.Equal(generator.CheckSetSignalParam(new ConstantSignal()).MessageText, wrapper.ErrorList["SignalParam"]);
        }

        [Fact]
        public void StartAndStopTimeAreCheckedAndTheirOrderErrorIsClearedByTheNextValidChange()
        {
            SignalGeneratorEntityWrapper wrapper = new SignalGeneratorEntityWrapper(generator);

            // StartTime 12 is written yet flagged with the order error, so an order clash does not
            // block the write. StopTime 20 then gives 12 < 20 and clears both entries.
            wrapper.StartTime = 12;
            Assert.Equal(12, generator.StartTime);
            Assert.Equal(OrderError, wrapper.ErrorList["StartTime"]);
            wrapper.StopTime = 20;
            Assert.Equal(string.Empty, wrapper.ErrorList["StartTime"]);
            Assert.Equal(string.Empty, wrapper.ErrorList["StopTime"]);

            // The same in reverse: StopTime 5 lies below the start of 12, so it is written with
            // the error on StopTime. StartTime 1 then clears that error because 1 < 5.
            wrapper.StopTime = 5;
            Assert.Equal(5, generator.StopTime);
            Assert.Equal(OrderError, wrapper.ErrorList["StopTime"]);
            wrapper.StartTime = 1;
            Assert.Equal(string.Empty, wrapper.ErrorList["StopTime"]);

            // Unlike an order clash, a negative start and a NaN stop fail their own checks. The
            // generator keeps 1 and 5, and each property carries its CheckSet message.
            wrapper.StartTime = -1;
            wrapper.StopTime = double.NaN;
            Assert.Equal(1, generator.StartTime);
            Assert.Equal(5, generator.StopTime);
            Assert.Equal(generator.CheckSetStartTime(-1).MessageText, wrapper.ErrorList["StartTime"]);
            Assert.Equal(generator.CheckSetStopTime(double.NaN).MessageText, wrapper.ErrorList["StopTime"]);
        }

        [Fact]
        public void TheSampleTimeCountsOnlyForThePeriodicallySampledType()
        {
            SignalGeneratorEntityWrapper wrapper = new SignalGeneratorEntityWrapper(generator);
            Assert.Equal(new[] { "Continuous", "Periodically sampled" }, wrapper.SignalTypeList);
            // While the type is continuous, HasNoSampleTime is true and a sample time of 0.5 is
            // expected not to reach the generator, which stays at 0.01.
            Assert.True(wrapper.HasNoSampleTime);
            wrapper.SampleTime = 0.5;
            Assert.Equal(0.01, generator.SampleTimeInterval);

            wrapper.SignalTypeName = "Periodically sampled";
            Assert.Equal(SDSignalType.SignalTypePeriodicallySampled, generator.SignalType);
            Assert.Equal("Periodically sampled", wrapper.SignalTypeName);
            Assert.False(wrapper.HasNoSampleTime);
            // In the sampled type, 0 fails CheckSetSampleTimeInterval, so the interval stays 0.01
            // and the message is stored; 0.5 then passes and is written.
            wrapper.SampleTime = 0;
            Assert.Equal(0.01, generator.SampleTimeInterval);
            Assert.Equal(generator.CheckSetSampleTimeInterval(0).MessageText, wrapper.ErrorList["SampleTime"]);
            wrapper.SampleTime = 0.5;
            Assert.Equal(0.5, generator.SampleTimeInterval);

            // Switching back to Continuous after a failed 0 is expected to drop that error and
            // show the generator's 0.5 again.
            wrapper.SampleTime = 0;
            wrapper.SignalTypeName = "Continuous";
            Assert.Equal(0.5, wrapper.SampleTime);
            Assert.Equal(string.Empty, wrapper.ErrorList["SampleTime"]);
        }

        [Fact]
        public void SignalFormParametersAreWrittenOnAPassingCheckAndKeptOnAFailingOne()
        {
            // Each form wrapper follows one pattern. A valid value is written, then an invalid one
            // is refused, the earlier value reads back and the CheckSet message appears under the
            // property name.
            ConstantSignalEntityWrapper constant = new ConstantSignalEntityWrapper(new ConstantSignal());
            constant.ConstantValue = 3;
            constant.ConstantValue = double.NaN;
            Assert.Equal(3, constant.ConstantValue);
            Assert.Equal(constant.EditableEntity.CheckSetConstantValue(double.NaN).MessageText, constant.ErrorList["ConstantValue"]);

            StepSignalEntityWrapper step = new StepSignalEntityWrapper(new StepSignal());
            step.FirstValue = 1;
            step.LastValue = 4;
            step.StepTime = 2;
            // Step time -2 and a last value of negative infinity are refused, leaving 1, 4 and 2.
            step.StepTime = -2;
            step.LastValue = double.NegativeInfinity;
            Assert.Equal(new[] { 1.0, 4, 2 }, new[] { step.FirstValue, step.LastValue, step.StepTime });
            Assert.NotEmpty(step.ErrorList["StepTime"]);
            Assert.NotEmpty(step.ErrorList["LastValue"]);

            WaveFormSignalEntityWrapper wave = new WaveFormSignalEntityWrapper(new WaveFormSignal());
            wave.Period = 2;
            wave.Amplitude = 3;
            wave.Bias = -1;
            wave.PhaseShift = 0.25;
            wave.Period = 0;
            wave.Amplitude = -3;
            Assert.Equal(new[] { 2.0, 3, -1, 0.25 }, new[] { wave.Period, wave.Amplitude, wave.Bias, wave.PhaseShift });
            Assert.Equal(wave.EditableEntity.CheckSetPeriod(0).MessageText, wave.ErrorList["Period"]);
            Assert.Equal(wave.EditableEntity.CheckSetAmplitude(-3).MessageText, wave.ErrorList["Amplitude"]);
        }

        [Fact]
        public void RandomSignalsCheckTheirValuesAndANullSeedGivesTheSeedMessage()
        {
            // One shared seed message, built from WaveFormSignalSeedIsInvalidMessage, is expected
            // for a null seed on both random forms.
            string seedMessage = BaseElement.GetMessageText(new WaveFormSignalSeedIsInvalidMessage());

            UniformRandomSignalEntityWrapper uniform = new UniformRandomSignalEntityWrapper(new UniformRandomSignal());
            uniform.Amplitude = 2;
            uniform.Bias = 1;
            uniform.Seed = 7;
            uniform.Amplitude = double.NaN;
            uniform.Seed = null;
            Assert.Equal(new[] { 2.0, 1 }, new[] { uniform.Amplitude, uniform.Bias });
            Assert.Equal(7, uniform.Seed);
            Assert.Equal(seedMessage, uniform.ErrorList["Seed"]);
            Assert.NotEmpty(uniform.ErrorList["Amplitude"]);

            WhiteNoiseSignalEntityWrapper noise = new WhiteNoiseSignalEntityWrapper(new WhiteNoiseSignal());
            noise.Mean = 0.5;
            noise.StandardDeviation = 2;
            noise.Seed = 3;
            noise.StandardDeviation = -1;
            // Seed -4 is refused with CheckSetSeed's own text and 3 kept, while a later null seed
            // gives the shared seed message instead.
            noise.Seed = -4;
            Assert.Equal(new[] { 0.5, 2 }, new[] { noise.Mean, noise.StandardDeviation });
            Assert.Equal(3, noise.Seed);
            Assert.Equal(noise.EditableEntity.CheckSetSeed(-4).MessageText, noise.ErrorList["Seed"]);
            noise.Seed = null;
            Assert.Equal(seedMessage, noise.ErrorList["Seed"]);
        }

        [Fact]
        public void ARampDerivesItsSlopeFromTheDurationOrItsDurationFromTheSlope()
        {
            RampSignal ramp = new RampSignal();
            RampSignalEntityWrapper wrapper = new RampSignalEntityWrapper(ramp);
            // Duration editing is on by default, and the slope follows as (last - first) /
            // duration: (8 - 2) / 3 = 2.
            Assert.True(wrapper.EditDuration);
            wrapper.FirstValue = 2;
            wrapper.LastValue = 8;
            wrapper.Duration = 3;
            Assert.Equal(2, ramp.Slope);

            RampSignalEntityWrapper slopeWrapper = new RampSignalEntityWrapper(new RampSignal());
            // With slope editing on, the duration is derived the other way: (10 - 0) / 2 = 5.
            slopeWrapper.EditSlope = true;
            slopeWrapper.FirstValue = 0;
            slopeWrapper.LastValue = 10;
            slopeWrapper.Slope = 2;
            Assert.Equal(5, slopeWrapper.Duration);
        }

        [Fact]
        public void ARampRejectsANegativeOrMissingDurationAndAnInvalidSlope()
        {
            string durationMessage = BaseElement.GetMessageText(new RampSignalDurationIsLessThanZeroMessage());
            RampSignal ramp = new RampSignal { FirstValue = 0, LastValue = 6 };
            RampSignalEntityWrapper wrapper = new RampSignalEntityWrapper(ramp);
            // First 0, last 6 and duration 3 give slope 6 / 3 = 2, the state each later refusal
            // must keep.
            wrapper.Duration = 3;

            // A negative and then a NaN duration are both refused with the same below-zero
            // message, keeping duration 3 and slope 2.
            wrapper.Duration = -1;
            Assert.Equal(3, wrapper.Duration);
            Assert.Equal(2, ramp.Slope);
            Assert.Equal(durationMessage, wrapper.ErrorList["Duration"]);

            wrapper.Duration = double.NaN;
            Assert.Equal(3, wrapper.Duration);
            Assert.Equal(durationMessage, wrapper.ErrorList["Duration"]);

            // A tiny positive duration gives 6 / 1e-310 = 6e310, which is beyond the largest
            // double and becomes positive infinity. The slope check refuses that, and its message
            // is expected under Duration, not Slope.
            wrapper.Duration = 1e-310;
            Assert.Equal(2, ramp.Slope);
            Assert.Equal(ramp.CheckSetSlope(double.PositiveInfinity).MessageText, wrapper.ErrorList["Duration"]);

            wrapper.Duration = 3;
            // Setting an infinite slope directly is refused the same way, again with the message
            // under Duration.
            wrapper.Slope = double.PositiveInfinity;
            Assert.Equal(2, ramp.Slope);
            Assert.Equal(ramp.CheckSetSlope(double.PositiveInfinity).MessageText, wrapper.ErrorList["Duration"]);

            wrapper.FirstValue = double.NaN;
            Assert.Equal(0, ramp.FirstValue);
            Assert.NotEmpty(wrapper.ErrorList["FirstValue"]);
        }

        [Fact]
        public void AReplayTableIsEditedAsTextAndAppliedInListOrder()
        {
            // German culture writes decimals with a comma, so the expected 0.5 and 2.5 show the
            // table text ignores the current culture. The old culture is restored in finally
            // because the setting stays on the thread.
            CultureInfo previous = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                ReplaySignal replay = new ReplaySignal();
                replay.LookupTable.Add(new KeyValuePair<double, double>(0, 1));
                replay.LookupTable.Add(new KeyValuePair<double, double>(0.5, 2.5));
                ReplaySignalEntityWrapper wrapper = new ReplaySignalEntityWrapper(replay);

                Assert.Equal(new[] { "0", "0.5" }, wrapper.LookupTableElementList.Select(point => point.XValue));
                Assert.Equal(new[] { "1", "2.5" }, wrapper.LookupTableElementList.Select(point => point.YValue));

                // The new point is appended third, so valid indices are now 0 to 2.
                LookupTableElementWrapper added = wrapper.AddNewLookupTableElement();
                added.XValue = "1.5";
                added.YValue = "4.5";
                // Indices 3 and -1 lie outside 0 to 2 and are expected to change nothing; index 0
                // removes the (0, 1) point.
                wrapper.DeleteLookupTableElement(3);
                wrapper.DeleteLookupTableElement(-1);
                wrapper.DeleteLookupTableElement(0);
                wrapper.DisableInterpolate = true;
                // Applying writes the text points back in list order, (0.5, 2.5) then (1.5, 4.5),
                // and carries DisableInterpolate over to the signal.
                wrapper.ApplyLookUpTable();

                Assert.Equal(new[] { new KeyValuePair<double, double>(0.5, 2.5), new KeyValuePair<double, double>(1.5, 4.5) }, replay.LookupTable);
                Assert.True(replay.DisableInterpolate);
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }

        [Fact]
        public void TextThatIsNoNumberMarksThePointInvalidUntilEveryPointIsValidAgain()
        {
            ReplaySignalEntityWrapper wrapper = new ReplaySignalEntityWrapper(new ReplaySignal());
            LookupTableElementWrapper first = wrapper.AddNewLookupTableElement();
            LookupTableElementWrapper second = wrapper.AddNewLookupTableElement();

            // Text that does not parse, letters or an empty string, is expected to throw
            // ArgumentNullException, leave the shown value empty and set the shared XYValue entry.
            Assert.Throws<ArgumentNullException>(() => first.XValue = "abc");
            Assert.Throws<ArgumentNullException>(() => second.YValue = "");
            Assert.Equal(string.Empty, first.XValue);
            Assert.Equal("Invalid value.", wrapper.ErrorList["XYValue"]);

            // Fixing the first point is not enough while the second still holds rejected text. The
            // entry clears once the second Y is a number, and the first point's never-set Y does
            // not hold it back.
            first.XValue = "1";
            Assert.Equal("Invalid value.", wrapper.ErrorList["XYValue"]);
            second.YValue = "3";
            Assert.Equal(string.Empty, wrapper.ErrorList["XYValue"]);
        }
    }
}
