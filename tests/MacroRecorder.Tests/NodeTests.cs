/*
 * Checks the macro tree and node state rules on their own: a node keeps one parent and cannot take
 * its own parent as a child, a point is relative to the point before only when no UCS node lies
 * between, sysvar states take and set back OSMODE unless suspended, and names are checked on the
 * proxy. Harvesting with a separate manager, a disabled recorder, Save As, and playback of edited
 * text and object filter nodes are covered too. Tests share the Macros manager and host state, so
 * they remove what they create and restore the recorder flags.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal.Reactors;
using Autodesk.AutoCAD.MacroRecorder;
using Autodesk.AutoCAD.Runtime;
using Xunit;
using static MacroRecorder.Tests.RecorderHost;

namespace MacroRecorder.Tests
{
    /// <summary>The rules of the macro tree and the node state, and the slips mended in the part.</summary>
    [Collection("host")]
    public class NodeTests
    {
        [Fact]
        public void NodeWithAParentCannotBeAddedElsewhere()
        {
            UserMessageNode parent = new UserMessageNode();
            UserMessageNode child = new UserMessageNode();
            parent.Children.Add(child);

            // A node that already has a parent throws when added to another; removing it from the
            // first clears its Parent.
            Assert.Throws<System.Exception>(() => new UserMessageNode().Children.Add(child));
            parent.Children.Remove(child);
            Assert.Null(child.Parent);
        }

        [Fact]
        public void NodeCannotBecomeTheChildOfItsOwnChild()
        {
            UserMessageNode parent = new UserMessageNode();
            UserMessageNode child = new UserMessageNode();
            parent.Children.Add(child);

            // Making the parent a child of its own child throws, and the message must mention the
            // parent of this node.
            System.Exception e = Assert.Throws<System.Exception>(() => child.Children.Add(parent));
            Assert.Contains("parent of this node", e.Message);
        }

        [Fact]
        public void PointAfterAUcsChangeIsNotRelativeToThePointBefore()
        {
            IMacroNode macro = Macros.CreateNewMacro();
            GetPointNode first = new GetPointNode(new Point3d(1, 1, 0), false);
            GetPointNode second = new GetPointNode(new Point3d(4, 5, 0), false);
            macro.Children.Add(first);
            // Even an identity UCS node between the two points keeps the second one absolute.
            macro.Children.Add(new UcsNode(Matrix3d.Identity, false));
            macro.Children.Add(second);

            Assert.False(second.Relative);
            // With the UCS node at index 1 removed, the second point follows the first directly:
            // (4,5) minus (1,1) gives @3,4.
            macro.Children.RemoveAt(1);
            Assert.True(second.Relative);
            Assert.Equal("@3,4", second.GetValueAsString(true));
            Macros.RemoveMacro(macro.Name, false);
        }

        [Fact]
        public void SysvarStateSetsBackTheRecordedValue()
        {
            // GetAt(Recording) takes the current OSMODE of 1; after it is set to 5, Current and
            // Recording differ, and SetAs(Recording) writes 1 back, read as a short.
            SysvarState state = new SysvarState("OSMODE", null, false);
            Application.SetSystemVariable("OSMODE", 1);
            state.GetAt(StateFlag.Recording);
            Application.SetSystemVariable("OSMODE", 5);

            Assert.True(state.HasChanged(StateFlag.Current, StateFlag.Recording));
            state.SetAs(StateFlag.Recording);
            Assert.Equal((short)1, Application.GetSystemVariable("OSMODE"));
        }

        [Fact]
        public void SuspendedSysvarIsNotSetBackUntilTheNodePlaysAgain()
        {
            State state = new State();
            state.Add(new SysvarState("OSMODE", null, false));
            Application.SetSystemVariable("OSMODE", 2);
            state.GetAt(StateFlag.Playback);
            Application.SetSystemVariable("OSMODE", 7);
            StateStack stack = new StateStack();
            stack.Push(state);

            // The disabler names the sysvar in lower case and still suspends OSMODE: SetAs leaves
            // 7 instead of writing back the 2 taken at playback.
            stack.SuspendState(new SysvarStateDisabler("osmode"), true);
            state.SetAs(StateFlag.Playback);
            Assert.Equal((short)7, Application.GetSystemVariable("OSMODE"));

            // A new GetAt takes 7 as the playback value, so SetAs now writes 7 back over 9.
            state.GetAt(StateFlag.Playback);
            Application.SetSystemVariable("OSMODE", 9);
            state.SetAs(StateFlag.Playback);
            Assert.Equal((short)7, Application.GetSystemVariable("OSMODE"));
        }

        [Fact]
        public void HarvestGoesOnPastAMacroThatIsRecording()
        {
            // A manager of its own, so the harvest below does not replace the proxies of the
            // shared Macros.
            MacroManager manager = new MacroManager(RecorderServices.Instance());
            IMacroNode recording = manager.CreateNewMacro();
            // The clone is saved to a file while the new macro it came from stays unsaved.
            IMacroNode saved = manager.CloneMacro(recording);
            MacroProxy before = manager.GetProxy(saved);
            Assert.True(manager.SaveMacro(saved, SaveMacroFlag.Create));

            manager.HarvestMacros(MacroManager.MacroSearchFlag.eFromSearchPaths);

            Assert.True(manager.HasMacro(recording.Name));
            // After the harvest the clone's name resolves to a new proxy read from file, and the
            // unsaved macro is still known.
            Assert.NotSame(before, manager.GetProxy(before.Name));
            Assert.Equal(MacroProxy.SourceFlag.kFromFile, manager.GetProxy(before.Name).Source);
            Macros.RemoveMacro(before.Name, true);
        }

        [Fact]
        public void InvalidNameNamesTheParameter()
        {
            MacroProxy proxy = Macros.GetProxy(Macros.CreateNewMacro());

            // A name with a space throws ArgumentException whose ParamName is "Name".
            ArgumentException e = Assert.Throws<ArgumentException>(() => proxy.Name = "bad name");
            Assert.Equal("Name", e.ParamName);
            Macros.RemoveMacro(proxy.Name, false);
        }

        [Fact]
        public void DisabledRecorderDoesNotStart()
        {
            // The flags live on the shared services instance, so the finally must put EnableAll
            // back or later tests could not record.
            RecorderServices.Instance().RecorderFlags = RecorderFlags.DisableRecording;
            try
            {
                Assert.Throws<InvalidOperationException>(() => DocRecorder.StartRecording(new UserMessageNode()));
                Assert.False(DocRecorder.IsRecording);
            }
            finally
            {
                RecorderServices.Instance().RecorderFlags = RecorderFlags.EnableAll;
            }
        }

        [Fact]
        public void SaveMacroAsWritesTheFileUnderTheNewName()
        {
            IMacroNode macro = Macros.CreateNewMacro();

            // The file name of the path, SAVEDAS, becomes the macro's name, and the manager then
            // returns the same node under it.
            Macros.SaveMacroAs(System.IO.Path.Combine(Folder, "SAVEDAS.actm"), macro);

            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Folder, "SAVEDAS.actm")));
            Assert.Same(macro, Macros.GetMacro("SAVEDAS", false));
        }

        /// <summary>
        /// The edit event is built by hand: Entity and ExitStatus are set through reflection, with
        /// ExtraTextCreated as the exit status, and the node is made from the event.
        /// </summary>
        static InPlaceEditTextNode EditedText(string style)
        {
            DBText text = new DBText { TextString = "NOTE", Position = new Point3d(2, 3, 0), Height = 2.5, TextStyleName = style };
            IPEEventArgs e = new IPEEventArgs();
            typeof(IPEEventArgs).GetProperty("Entity").SetValue(e, text);
            typeof(IPEEventArgs).GetProperty("ExitStatus").SetValue(e, IPEEventArgs.IPEExitStatus.ExtraTextCreated);
            return new InPlaceEditTextNode(e);
        }

        [Fact]
        public void TextStyleOfAnEditedTextIsSaved()
        {
            // The clone must keep the style name and the string of the edited text.
            InPlaceEditTextNode copy = (InPlaceEditTextNode)EditedText("Notes").Clone();

            Assert.Equal("Notes", copy.StyleName);
            Assert.Equal("NOTE", copy.InPlaceEditString);
        }

        [Fact]
        public void CreatedTextPlaysBackAsANewText()
        {
            IMacroNode macro = Macros.CreateNewMacro();
            macro.Children.Add(EditedText("Standard"));
            Database db = Application.DocumentManager.MdiActiveDocument.Database;

            // Invoking the node alone, outside any macro playback, must return OK and add a DBText
            // with the recorded string and position.
            Assert.Equal(InvokeStatus.OK, ((IInvokable)macro.Children[0]).InvokeAsync().Result);

            DBText played = CadHost.Host.AllEntities(db).OfType<DBText>().Last();
            Assert.Equal("NOTE", played.TextString);
            Assert.Equal(new Point3d(2, 3, 0), played.Position);
            Macros.RemoveMacro(macro.Name, false);
        }

        [Fact]
        public void ObjectFilterWithoutPickFirstCancels()
        {
            IMacroNode macro = Macros.CreateNewMacro();
            OPMObjectFilterNode filter = new OPMObjectFilterNode(Guid.NewGuid(), "Line");
            macro.Children.Add(filter);

            // With nothing selected beforehand, the filter node's invoke returns Cancel.
            Assert.Equal(InvokeStatus.Cancel, filter.InvokeAsync().Result);
            Macros.RemoveMacro(macro.Name, false);
        }
    }
}
