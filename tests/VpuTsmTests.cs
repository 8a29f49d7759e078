/*
 * Tests with xUnit how the VPU wrapper turns board and compiler choices into a Tsm string of the
 * form Board\name_version, and reads it back, against the static module list of
 * TsmInformationHelper. The constructor swaps that list for two known modules, and Dispose
 * restores the saved ones; xUnit calls both around each test. The assembly setting that runs tests
 * one after another keeps other tests from seeing the swapped list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.SystemDesk.Entities.Simulations;
using torneTec.SystemDesk.Entities.Simulations.EntityWrapper.Utilities;
using torneTec.SystemDesk.Entities.Simulations.EntityWrappers;
using Xunit;

namespace EntityWrappers.Tests
{
    /// <summary>A VPU's board and compiler, and the Tsm string that follows them.</summary>
    public class VpuTsmTests : IDisposable
    {
        /// <summary>
        /// Copy of the static module list, taken before it is replaced so Dispose can put back the
        /// same entries in order.
        /// </summary>
        private readonly List<TsmInformation> savedModules;

        public VpuTsmTests()
        {
            savedModules = TsmInformationHelper.TargetModulesAvailable.ToList();
            TsmInformationHelper.TargetModulesAvailable.Clear();
            // Two modules: gcc 4.8 on BoardA and tasking 6.2 on BoardB. The third argument is the
            // version and the fourth the board, as the Tsm strings below show.
            TsmInformationHelper.TargetModulesAvailable.Add(new TsmInformation("gcc", "gcc", "4.8", "BoardA"));
            TsmInformationHelper.TargetModulesAvailable.Add(new TsmInformation("tasking", "tasking", "6.2", "BoardB"));
        }

        public void Dispose()
        {
            TsmInformationHelper.TargetModulesAvailable.Clear();
            foreach (TsmInformation module in savedModules)
            {
                TsmInformationHelper.TargetModulesAvailable.Add(module);
            }
        }

        [Fact]
        public void ChoosingBoardAndCompilerWritesTheTsm()
        {
            Vpu vpu = new Vpu { Name = "Vpu1" };
            VpuEntityWrapper wrapper = new VpuEntityWrapper(vpu);
            int boardChanges = 0;
            wrapper.BoardChanged += () => boardChanges++;

            // The board list is the module boards plus HostPC. Choosing a board raises
            // BoardChanged once and narrows the compilers to that board, shown as name (version).
            Assert.Equal(new[] { "BoardA", "BoardB", "HostPC" }, wrapper.BoardList);
            wrapper.Board = "BoardB";
            Assert.Equal(1, boardChanges);
            Assert.Equal(new[] { "tasking (6.2)" }, wrapper.CompilerList);

            wrapper.Compiler = "tasking (6.2)";
            Assert.Equal(@"BoardB\tasking_6.2", vpu.Tsm);
            Assert.Equal(@"BoardB\tasking_6.2", wrapper.Tsm);

            // A null board widens the compiler list to every module and clears the Tsm.
            wrapper.Board = null;
            Assert.Equal(new[] { "gcc (4.8)", "tasking (6.2)" }, wrapper.CompilerList);
            Assert.Null(vpu.Tsm);
        }

        [Fact]
        public void AnUnknownTsmIsKeptAndShownAsUnsupported()
        {
            // A Tsm matching no module is kept. Its compiler part is shown with an unsupported
            // suffix next to the board's real compilers, so it can be chosen again.
            Vpu vpu = new Vpu { Name = "Vpu1", Tsm = @"BoardA\oldcc_1.0" };
            VpuEntityWrapper wrapper = new VpuEntityWrapper(vpu);

            Assert.Equal("BoardA", wrapper.Board);
            Assert.Equal("oldcc_1.0 (unsupported compiler)", wrapper.Compiler);
            Assert.Equal(new[] { "gcc (4.8)", "oldcc_1.0 (unsupported compiler)" }, wrapper.CompilerList);

            wrapper.Compiler = "gcc (4.8)";
            Assert.Equal(@"BoardA\gcc_4.8", vpu.Tsm);
            wrapper.Compiler = "oldcc_1.0 (unsupported compiler)";
            Assert.Equal(@"BoardA\oldcc_1.0", vpu.Tsm);
        }

        [Fact]
        public void ChangingToHostPcOffersOnlyNoCompilerAndClearsTheTsm()
        {
            Vpu vpu = new Vpu { Name = "Vpu1", Tsm = @"BoardA\gcc_4.8" };
            VpuEntityWrapper wrapper = new VpuEntityWrapper(vpu);

            // HostPC offers only the no-compiler entry and clears the Tsm.
            wrapper.Board = "HostPC";
            Assert.Equal(new[] { "(no compiler specified)" }, wrapper.CompilerList);
            Assert.Equal("(no compiler specified)", wrapper.Compiler);
            Assert.Null(vpu.Tsm);
        }

        [Fact]
        public void TsmStringsRoundTripAndAVersionlessStringTakesTheHighestVersion()
        {
            TsmInformation newer = new TsmInformation("gcc", "gcc", "10.1", "BoardA");
            TsmInformationHelper.TargetModulesAvailable.Add(newer);

            Assert.Equal(@"BoardA\gcc_10.1", TsmInformationHelper.CreateTsmString(newer));
            Assert.Same(newer, TsmInformationHelper.GetTsmForTsmString(@"BoardA\gcc_10.1"));
            // A versionless string, matched without regard to case, is expected to pick 10.1 over
            // 4.8, an order plain text comparison would reverse. An unknown or non-numeric version
            // matches nothing, and a null module gives an empty string.
            Assert.Same(newer, TsmInformationHelper.GetTsmForTsmString(@"boarda\GCC"));
            Assert.Same(TsmInformationHelper.TargetModulesAvailable[0], TsmInformationHelper.GetTsmForTsmString(@"BoardA\gcc_4.8"));
            Assert.Null(TsmInformationHelper.GetTsmForTsmString(@"BoardA\gcc_9.0"));
            Assert.Null(TsmInformationHelper.GetTsmForTsmString(@"BoardA\gcc_x"));
            Assert.Equal(string.Empty, TsmInformationHelper.CreateTsmString(null));
        }
    }
}
