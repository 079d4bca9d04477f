/*
 * Exercises the macro manager and the recorder through the host: macros are built from command,
 * point and sysvar nodes, saved to .actm files in Folder, loaded back, validated, harvested into
 * user commands and played by typing their names. The recorder's own commands ACMRRECORD,
 * ACMRSTOP, ACMRBASEPOINT and ACMRSELECT are driven by typed lines, one answer per newline. Run,
 * Macros, DocRecorder, Folder, Named and Picked come from RecorderHost and are shared by every
 * test, so tests clear Named or Picked before playing and several remove the macros they make.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Internal.Reactors;
using Autodesk.AutoCAD.MacroRecorder;
using Autodesk.AutoCAD.Runtime;
using CadHost;
using Xunit;
using static MacroRecorder.Tests.RecorderHost;

namespace MacroRecorder.Tests
{
    /// <summary>Macros as the part keeps them: recorded, saved, loaded, named, listed and played.</summary>
    [Collection("host")]
    public class MacroTests
    {
        /// <summary>
        /// Children are added in the order given; the name set through the proxy is the command the
        /// macro is later played as, and the save must succeed.
        /// </summary>
        static IMacroNode SavedMacro(string name, params INode[] children)
        {
            IMacroNode macro = Macros.CreateNewMacro();
            foreach (INode child in children)
                macro.Children.Add(child);
            // The saved file takes this name, as TREE.actm in the load test shows.
            Macros.GetProxy(macro).Name = name;
            Assert.True(Macros.SaveMacro(macro, SaveMacroFlag.Create));
            return macro;
        }

        [Fact]
        public void MacroFolderIsHarvestedAtInitialize()
        {
            // The test does nothing first, so HARVESTED must come from the macro folder read at
            // initialize, registered as a user command.
            Assert.True(Macros.HasMacro("HARVESTED"));
            Assert.Equal(CommandTypeFlags.User, Utils.IsCommandNameInUse("HARVESTED"));
        }

        [Fact]
        public void RecordedPointsAreKeptAsTheTextPlaybackTypes()
        {
            IMacroNode macro = Macros.CreateNewMacro();
            DocRecorder.StartRecording(macro);
            // PT gets two points and then an empty line; the empty line is recorded too, as the
            // third point node with the value "".
            Run("PT\n1,2\n3.5,4\n\n");
            DocRecorder.StopRecording();

            CommandNode command = (CommandNode)macro.Children.Single();
            Assert.Equal("PT", command.CommandNameGlobal);
            Assert.Equal(new[] { "1,2", "3.5,4", "" }, command.Children.OfType<GetPointNode>().Select(p => p.GetValueAsString(false)));
            // Removed so this unnamed macro does not stay in the shared manager for later tests.
            Macros.RemoveMacro(macro.Name, false);
        }

        [Fact]
        public void AnswerToAHostPromptIsRecordedAndPlayedAsTyped()
        {
            IMacroNode macro = Macros.CreateNewMacro();
            DocRecorder.StartRecording(macro);
            Run("NAME\nabc\n");
            DocRecorder.StopRecording();
            Macros.GetProxy(macro).Name = "TYPED";
            Macros.SaveMacro(macro, SaveMacroFlag.Create);
            // Named collects the answers given at the NAME prompt; clearing it leaves only what
            // playback gives.
            Named.Clear();

            // Typing the macro's name plays it: abc must reach the prompt without being typed
            // again.
            Run("TYPED\n");

            Assert.Equal("abc", ((GetInputNode)macro.Children.Single().Children.Single()).GetValueAsString(false));
            Assert.Equal(new[] { "abc" }, Named);
        }

        [Fact]
        public void SavedMacroPlaysBackAsItsCommandAndJoinsTheRecentlyUsedList()
        {
            // The node is saved first with no children, then given points and saved again with
            // Edit, so playback uses the edited tree.
            CommandNode command = new CommandNode("PT", 0, CommandFlags.Modal);
            SavedMacro("PLAYPT", command);
            command.Children.Add(new GetPointNode(new Point3d(5, 6, 0), false));
            command.Children.Add(new GetPointNode(new Point3d(7, 8, 0), false));
            // A point node with status None stands for the Enter that ends PT, so playback gives
            // two points and stops.
            command.Children.Add(new GetPointNode { ReturnStatus = Autodesk.AutoCAD.EditorInput.PromptStatus.None });
            // command.Parent is the macro that SavedMacro added the node to.
            Macros.SaveMacro((IMacroNode)command.Parent, SaveMacroFlag.Edit);
            Picked.Clear();

            Run("PLAYPT\n");

            Assert.Equal(new[] { new Point3d(5, 6, 0), new Point3d(7, 8, 0) }, Picked);
            // Playing a macro puts its name at the head of the recently used list.
            Assert.Equal("PLAYPT", Macros.MRUList[0]);
        }

        [Fact]
        public void SavedMacroTreeLoadsBackFromItsFile()
        {
            CommandNode command = new CommandNode("LINE", 0, CommandFlags.Modal);
            command.Children.Add(new GetPointNode(new Point3d(1, 2, 3), false));
            SavedMacro("TREE", command, new SysvarNode("OSMODE", (short)3));

            // A new proxy built on the file alone reads the tree from disk, not from the macro
            // still in memory.
            MacroProxy file = new MacroProxy(new FileInfo(Path.Combine(Folder, "TREE.actm")));
            Assert.True(file.Load());

            IMacroNode loaded = file.Macro;
            Assert.Equal(2, loaded.Children.Count);
            CommandNode line = (CommandNode)loaded.Children[0];
            Assert.Equal("LINE", line.CommandNameGlobal);
            Assert.Equal(new Point3d(1, 2, 3), ((GetPointNode)line.Children.Single()).Data);
            // Loading sets each child's Parent to the node that holds it.
            Assert.Same(line, line.Children[0].Parent);
            SysvarNode sysvar = (SysvarNode)loaded.Children[1];
            Assert.Equal("OSMODE", sysvar.Name);
            Assert.Equal((short)3, sysvar.Value);
        }

        /// <summary>
        /// The long name has 32 characters; a leading dash or a space is invalid, while an
        /// underscore and an inner dash pass; ACMRSELECT is one of the recorder's commands and
        /// HARVESTED is taken by the folder's macro.
        /// </summary>
        [Theory]
        [InlineData("", MacroNameStatus.Empty)]
        [InlineData("ABCDEFGHIJKLMNOPQRSTUVWXYZ012345", MacroNameStatus.NameTooLong)]
        [InlineData("-DASH", MacroNameStatus.InvalidCharacters)]
        [InlineData("TWO WORDS", MacroNameStatus.InvalidCharacters)]
        [InlineData("ACMRSELECT", MacroNameStatus.ProtectedCommandName)]
        [InlineData("HARVESTED", MacroNameStatus.MacroNameInUse)]
        [InlineData("New_Macro-2", MacroNameStatus.OK)]
        public void MacroNamesAreValidated(string name, MacroNameStatus expected)
        {
            Assert.Equal(expected, Macros.ValidateMacroName(name));
        }

        [Fact]
        public void RecentlyUsedListKeepsTheNewestFirstAndDropsTheOldest()
        {
            // Trace: M1 to M5 leave M5, M4, M3, M2 with M1 dropped, since four names fit; adding
            // M3 again moves it to the front, giving M3, M5, M4, M2 with no duplicate.
            foreach (string name in new[] { "M1", "M2", "M3", "M4", "M5", "M3" })
                Macros.AddToMRUList(name);

            Assert.Equal(new[] { "M3", "M5", "M4", "M2" }, Macros.MRUList);
        }

        [Fact]
        public void RecentlyUsedOrderIsReadBackInANewSession()
        {
            foreach (string name in new[] { "R1", "R2", "R3", "R4", "R5" })
            {
                SavedMacro(name);
                Macros.AddToMRUList(name);
            }
            // The list is written out so that harvesting reads it back as a new session would.
            Macros.UpdateRegistry();

            Macros.HarvestMacros(MacroManager.MacroSearchFlag.eFromSearchPaths);

            // R1 is missing because only four names fit.
            Assert.Equal(new[] { "R5", "R4", "R3", "R2" }, Macros.MRUList);
        }

        [Fact]
        public void RemovedMacroLeavesItsFileCommandAndRecentlyUsedEntry()
        {
            SavedMacro("GONE");
            Macros.AddToMRUList("GONE");

            // With true the file goes as well as the command and the recently used entry.
            Macros.RemoveMacro("GONE", true);

            Assert.False(File.Exists(Path.Combine(Folder, "GONE.actm")));
            Assert.Equal(CommandTypeFlags.None, Utils.IsCommandNameInUse("GONE"));
            Assert.DoesNotContain("GONE", Macros.MRUList);
        }

        [Fact]
        public void StopCommandAsksForTheNameAndSavesTheMacro()
        {
            // "bad name" has a space, so it is refused and the prompt asks again; STOPPED is then
            // taken, and the macro holds the one PT.
            Run("ACMRRECORD\nPT\n0,0\n\nACMRSTOP\nbad name\nSTOPPED\n");

            Assert.True(File.Exists(Path.Combine(Folder, "STOPPED.actm")));
            Assert.Equal(CommandTypeFlags.User, Utils.IsCommandNameInUse("STOPPED"));
            Assert.Equal("PT", ((CommandNode)Macros.GetMacro("STOPPED", true).Children.Single()).CommandNameGlobal);
        }

        [Fact]
        public void StopCommandTakesTheOfferedNameOnEnter()
        {
            Run("ACMRRECORD\n");
            // The root's name right after recording starts is the one offered at ACMRSTOP, which
            // the empty line accepts.
            string offered = ((IMacroNode)DocRecorder.RootNode).Name;

            Run("PT\n0,0\n\nACMRSTOP\n\n");

            Assert.True(File.Exists(Path.Combine(Folder, offered + ".actm")));
        }

        [Fact]
        public void RecordCommandWhileRecordingGoesOnWithTheSameRecording()
        {
            // The second ACMRRECORD goes on with the same macro, so both PT commands end up as its
            // two children.
            Run("ACMRRECORD\nPT\n0,0\n\nACMRRECORD\nPT\n1,1\n\nACMRSTOP\nRECORDEDONCE\n");

            Assert.Equal(2, Macros.GetMacro("RECORDEDONCE", true).Children.Count);
        }

        [Fact]
        public void BasePointCommandAsksAgainUntilAPointAndSetsLastPoint()
        {
            // "not-a-point" is refused and asked again; 4,5 is taken with Z 0 and becomes
            // LASTPOINT.
            Run("ACMRBASEPOINT\nnot-a-point\n4,5\n");

            Assert.Equal(new Point3d(4, 5, 0), Application.GetSystemVariable("LASTPOINT"));
        }

        [Fact]
        public void SelectCommandMakesThePicksUntilEnterPickFirst()
        {
            BlockTableRecord space = Application.DocumentManager.MdiActiveDocument.Database.ModelSpaceRecord;
            // Two lines are added to model space so that their handles can be typed as picks.
            ObjectId[] ids = { space.AppendEntity(new Line(new Point3d(0, 0, 0), new Point3d(1, 1, 0))), space.AppendEntity(new Line(new Point3d(0, 1, 0), new Point3d(1, 2, 0))) };

            // One pick a line, as playback gives them.
            Run("ACMRSELECT\n" + ids[0].Handle + "\n" + ids[1].Handle + "\n\n");

            // The picks, in order, become the pick-first selection, which is then cleared so later
            // tests start with none.
            Assert.Equal(ids, Application.DocumentManager.MdiActiveDocument.Editor.SelectImplied().Value.GetObjectIds());
            Application.DocumentManager.MdiActiveDocument.Editor.SetImpliedSelection((Autodesk.AutoCAD.EditorInput.SelectionSet)null);
        }
    }
}
