/*
 * Each test types a script on the host's command line through Run, records commands between
 * ACMRRECORD and ACMRSTOP, names the macro, and later types that name to play it back. Every test
 * shares one drawing, so results are compared by handle: LastHandle is read before playback and
 * DrawnAfter lists only newer entities. Each test draws in its own coordinate range so the tests
 * do not pick each other's entities. NewSession makes playback read the macro from its saved file
 * instead of from memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.MacroRecorder;
using Autodesk.AutoCAD.Runtime;
using CadHost;
using Xunit;
using static MacroRecorder.Tests.RecorderHost;

namespace MacroRecorder.Tests
{
    /// <summary>A plug-in command that fails while Fail is set.</summary>
    public class FailingCommand
    {
        /// <summary>
        /// Static, so it is shared by every test; the theory sets it only around playback and
        /// clears it again before asserting, so the recording itself succeeds.
        /// </summary>
        public static bool Fail;

        [CommandMethod("SOMETIMESFAILS")]
        public static void Run()
        {
            if (Fail)
                throw new InvalidOperationException("broken");
        }
    }

    /// <summary>A macro step whose playback fails with a host error.</summary>
    [Serializable]
    public class FailingNode : CommonNode
    {
        public FailingNode() { }

        protected FailingNode(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override Task<InvokeStatus> InvokeAsyncImp()
        {
            // Throws a host exception instead of returning a status, so playback has to handle an
            // error raised from inside a step.
            throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.NotApplicable, "broken");
        }
    }

    /// <summary>Macros recorded on the host's command line, saved, read back from their files and played.</summary>
    [Collection("host")]
    public class PlaybackTests
    {
        static long LastHandle
        {
            // Highest handle in the active drawing, or 0 in an empty one through DefaultIfEmpty;
            // entities created later have larger handles.
            get { return Host.AllEntities(Application.DocumentManager.MdiActiveDocument.Database).Select(e => e.Handle.Value).DefaultIfEmpty(0).Max(); }
        }

        /// <summary>The entities drawn after the handle, as listed but without their handles.</summary>
        static List<string> DrawnAfter(long handle)
        {
            // The pattern keeps the first word and drops the space and word after it, the handle,
            // so drawings made in different runs compare as equal.
            return Host.AllEntities(Application.DocumentManager.MdiActiveDocument.Database).Where(e => e.Handle.Value > handle)
                .Select(e => Regex.Replace(Host.Describe(e), @"^(\S+) \S+", "$1")).ToList();
        }

        /// <summary>As in a new session: the macros in memory are dropped and read again from the macro folder.</summary>
        static void NewSession()
        {
            // Rereads the folder set as ACTRECPATH, which RecorderHost points at Folder.
            Macros.HarvestMacros(MacroManager.MacroSearchFlag.eFromSearchPaths);
        }

        [Fact]
        public void RecordedCommandsPlayBackFromTheMacroFileAndDrawTheSameEntities()
        {
            long start = LastHandle;
            // LINE draws two segments; ERASE at 1010,2.5 removes the vertical one, so only the
            // first segment and the circle remain. OSMODE 3 is recorded as a step, and the macro
            // is saved as DRAWN.
            Run("ACMRRECORD\nLINE\n1000,0\n1010,0\n1010,5\n\nCIRCLE\n1005,5\n2\nERASE\n1010,2.5\n\nOSMODE\n3\nACMRSTOP\nDRAWN\n");
            List<string> recorded = DrawnAfter(start);
            // Cleared before playback, so the final assertion can only pass if the macro set
            // OSMODE again.
            Application.SetSystemVariable("OSMODE", 0);
            NewSession();
            long played = LastHandle;

            Run("DRAWN\n");

            Assert.Equal(new[] { "LINE layer=0 (1000,0,0) (1010,0,0)", "CIRCLE layer=0 (1005,5,0) r=2" }, recorded);
            Assert.Equal(recorded, DrawnAfter(played));
            Assert.Equal((short)3, Application.GetSystemVariable("OSMODE"));
        }

        [Fact]
        public void PausedBasePointIsAskedAtPlaybackAndLaterPointsFollowIt()
        {
            Run("ACMRRECORD\nACMRBASEPOINT\n0,0\nLINE\n0,0\n10,0\n\nACMRSTOP\nPAUSED\n");
            long played = LastHandle;

            // 2000,50 answers the base point asked for during playback; the recorded points move
            // with it, so 0,0 and 10,0 land at 2000,50 and 2010,50.
            Run("PAUSED\n2000,50\n");

            Assert.Equal(new[] { "LINE layer=0 (2000,50,0) (2010,50,0)" }, DrawnAfter(played));
        }

        [Theory]
        [InlineData("", 0)]
        [InlineData("Skip", 1)]
        public void FailingCommandReportsTheErrorAndStopsUnlessSkipped(string answer, int linesDrawn)
        {
            // Both cases save into the same folder, so each one uses its own macro name.
            string name = "HALTS" + linesDrawn;
            Run("ACMRRECORD\nSOMETIMESFAILS\nLINE\n3000,0\n3001,0\n\nACMRSTOP\n" + name + "\n");
            long played = LastHandle;
            FailingCommand.Fail = true;

            // After the failure, an empty answer ends playback and no line is drawn; "Skip" goes
            // on to the LINE step.
            Run(name + "\n" + answer + "\n");

            FailingCommand.Fail = false;
            Assert.Equal(linesDrawn, DrawnAfter(played).Count);
            // Only a macro that played to its end joins the recently-used list.
            Assert.Equal(linesDrawn == 1, Macros.MRUList.Contains(name));
        }

        [Fact]
        public void MacroWhoseStepFailsWithAHostErrorLeavesPlayback()
        {
            IMacroNode macro = Macros.CreateNewMacro();
            macro.Children.Add(new FailingNode());
            Macros.GetProxy(macro).Name = "THROWS";
            Macros.SaveMacro(macro, SaveMacroFlag.Create);

            Run("THROWS\n");

            // A status back at eLoaded shows that playback ended after the exception.
            Assert.Equal(MacroProxy.StatusFlag.eLoaded, Macros.GetProxy("THROWS").Status);
        }

        [Fact]
        public void PointPickedAtAPausedPromptInAUcsIsTheBaseOfTheLaterPoints()
        {
            Autodesk.AutoCAD.EditorInput.Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // Row-major translation matrix: the UCS origin sits at world x = 100.
            ed.CurrentUserCoordinateSystem = new Matrix3d(new double[] { 1, 0, 0, 100, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });
            Run("ACMRRECORD\nLINE\n0,0\n10,0\n\nACMRSTOP\nPAUSEDUCS\n");
            IMacroNode macro = Macros.GetMacro("PAUSEDUCS", true);
            ((GetPointNode)macro.Children.Single().Children[0]).Paused = true;
            Macros.SaveMacro(macro, SaveMacroFlag.Edit);
            long played = LastHandle;

            Run("PAUSEDUCS\n2000,50\n");

            // Restored before asserting, so later tests run in world coordinates.
            ed.CurrentUserCoordinateSystem = Matrix3d.Identity;
            Assert.Equal(new[] { "LINE layer=0 (2000,50,0) (2010,50,0)" }, DrawnAfter(played));
        }

        [Fact]
        public void ReselectReplacesTheRecordedSelectionInTheSavedMacro()
        {
            Run("LINE\n4000,0\n4010,0\n\nLINE\n4000,5\n4010,5\n\nACMRRECORD\nERASE\n4005,0\n\nACMRSTOP\nRESELECTED\n"
                + "ACMRCHANGESELECTION\nRESELECTED\n1\n4005,5\n\n");
            long redrawn = LastHandle;
            // Redraws the lower line that the recording erased; playback must now erase only the
            // upper one.
            Run("LINE\n4000,0\n4010,0\n\n");
            NewSession();

            Run("RESELECTED\n");

            Assert.Equal(new[] { "LINE layer=0 (4000,0,0) (4010,0,0)" }, DrawnAfter(redrawn));
            Assert.DoesNotContain(Host.AllEntities(Application.DocumentManager.MdiActiveDocument.Database), e => Host.Describe(e).EndsWith("(4000,5,0) (4010,5,0)"));
        }

        [Fact]
        public void PickFirstSetThatEraseTakesPlaysBackAndCanBeReselected()
        {
            const string lines = "LINE\n6000,0\n6010,0\n\nLINE\n6000,5\n6010,5\n\n";
            long start = LastHandle;
            // The two lines picked with ACMRSELECT become the pick-first set that ERASE takes.
            // Playback erases the redrawn pair, so only the y = 9 line remains after start.
            Run(lines + "LINE\n6000,9\n6010,9\n\nACMRRECORD\nACMRSELECT\n6005,0\n6005,5\n\nERASE\nACMRSTOP\nPICKFIRST\n" + lines + "PICKFIRST\n");
            List<string> played = DrawnAfter(start);

            // The selection is changed to the y = 9 line, so playback erases it and leaves the
            // redrawn pair.
            Run(lines + "ACMRCHANGESELECTION\nPICKFIRST\n2\n6005,9\n\nPICKFIRST\n");

            Assert.Equal(new[] { "LINE layer=0 (6000,9,0) (6010,9,0)" }, played);
            Assert.Equal(new[] { "LINE layer=0 (6000,0,0) (6010,0,0)", "LINE layer=0 (6000,5,0) (6010,5,0)" }, DrawnAfter(start));
        }

        [Fact]
        public void RenamedCopiedAndDeletedMacrosKeepTheirFilesAndCommandsInStep()
        {
            Run("ACMRRECORD\nLINE\n5000,0\n5001,0\n\nACMRSTOP\nORIGINAL\nACMRRENAME\nORIGINAL\nRENAMED\nACMRCLONE\nRENAMED\nCOPIED\nACMRDELETE\nRENAMED\n");
            long played = LastHandle;

            Run("COPIED\n");

            // After the rename, clone and delete, only the clone's file is left in the folder.
            Assert.Equal(new[] { "COPIED.actm" }, new[] { "ORIGINAL", "RENAMED", "COPIED" }.Select(n => n + ".actm").Where(f => File.Exists(Path.Combine(Folder, f))));
            Assert.Equal(CommandTypeFlags.None, Utils.IsCommandNameInUse("ORIGINAL"));
            Assert.Equal(CommandTypeFlags.None, Utils.IsCommandNameInUse("RENAMED"));
            Assert.Equal(new[] { "LINE layer=0 (5000,0,0) (5001,0,0)" }, DrawnAfter(played));
        }
    }
}
