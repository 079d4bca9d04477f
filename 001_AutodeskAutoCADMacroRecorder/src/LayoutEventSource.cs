/*
 * Turns layout changes in the drawing into LayoutEventNode entries while a macro is recorded.
 * EnableLowLevelMonitor stores the current LayoutManager in lm and subscribes every handler.
 * DisableLowLevelMonitor unsubscribes them from that same stored instance, so it needs Enable to
 * have run first. Only the created, switched, copied, removed and renamed handlers produce nodes.
 * Each of these checks IsDesirableEvent, skips the change while LAYOUT or -LAYOUT is the command
 * in progress, then passes the node on through FireRecordItem in a RecordEventArgs.
 */
using System;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using AutoCAD;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.MacroRecorder
{
	class LayoutEventSource : EventSource
	{
		/// <summary>
		/// Set by EnableLowLevelMonitor and read by DisableLowLevelMonitor, so both work on one
		/// manager instance; it stays null until Enable runs.
		/// </summary>
		private Autodesk.AutoCAD.DatabaseServices.LayoutManager lm;
		public LayoutEventSource() : base()
		{
			lm = null;
		}

		void lm_LayoutCopied(object sender, Autodesk.AutoCAD.DatabaseServices.LayoutCopiedEventArgs e)
		{
			if (IsDesirableEvent() == false)
				return;

			// A change made while the LAYOUT or -LAYOUT command is in progress produces no layout
			// node, so such a change is not also recorded here.
			if (Util.curDoc().CommandInProgress == "LAYOUT" || Util.curDoc().CommandInProgress == "-LAYOUT")
				return;

			RecordEventArgs args = new RecordEventArgs();
			// The copy keeps both the source name and the new name, because LayoutEventNode
			// playback enters name and then newName for the Copied and Renamed types.
			LayoutEventNode node = new LayoutEventNode(e.Name, e.NewName, LayoutEventType.Copied);
			args.Node = node;
			FireRecordItem(args);
		}

		void lm_LayoutCreated(object sender, Autodesk.AutoCAD.DatabaseServices.LayoutEventArgs e)
		{
			if (IsDesirableEvent() == false)
				return;
			if (Util.curDoc().CommandInProgress == "LAYOUT" || Util.curDoc().CommandInProgress == "-LAYOUT")
				return;
			RecordEventArgs args = new RecordEventArgs();
			// Created, Removed and Switched pass null as the new name; playback enters newName
			// only for Copied and Renamed, so the null is never sent as input.
			LayoutEventNode node = new LayoutEventNode(e.Name, null, LayoutEventType.Created);
			args.Node = node;
			FireRecordItem(args);
		}

		void lm_LayoutRemoved(object sender, Autodesk.AutoCAD.DatabaseServices.LayoutEventArgs e)
		{
			if (IsDesirableEvent() == false)
				return; 
			if (Util.curDoc().CommandInProgress == "LAYOUT" || Util.curDoc().CommandInProgress == "-LAYOUT")
				return;

			RecordEventArgs args = new RecordEventArgs();
			LayoutEventNode node = new LayoutEventNode(e.Name, null, LayoutEventType.Removed);
			args.Node = node;
			FireRecordItem(args);
		}

		void lm_LayoutRenamed(object sender, Autodesk.AutoCAD.DatabaseServices.LayoutRenamedEventArgs e)
		{
			if (IsDesirableEvent() == false)
				return;
			if (Util.curDoc().CommandInProgress == "LAYOUT" || Util.curDoc().CommandInProgress == "-LAYOUT")
				return;
			RecordEventArgs args = new RecordEventArgs();
			// For example, renaming layout "A" to "B" records Name "A" and NewName "B", and
			// playback then enters "_LAYOUT", "_Rename", "A", "B".
			LayoutEventNode node = new LayoutEventNode(e.Name, e.NewName, LayoutEventType.Renamed);
			args.Node = node;
			FireRecordItem(args);
		}

		void lm_LayoutSwitched(object sender, Autodesk.AutoCAD.DatabaseServices.LayoutEventArgs e)
		{
			if (IsDesirableEvent() == false)
				return;
			if (Util.curDoc().CommandInProgress == "LAYOUT" || Util.curDoc().CommandInProgress == "-LAYOUT")
				return;
			RecordEventArgs args = new RecordEventArgs();
			LayoutEventNode node = new LayoutEventNode(e.Name, null, LayoutEventType.Switched);
			args.Node = node;
			FireRecordItem(args);
		}

		/// <summary>
		/// This handler and the ones below are empty. They are still attached and detached along
		/// with the recording handlers, so code added to them runs without any change to the
		/// monitor methods.
		/// </summary>
		void lm_AbortLayoutCopied(object sender, Autodesk.AutoCAD.DatabaseServices.LayoutEventArgs e)
		{
		}

		void lm_AbortLayoutRemoved(object sender, Autodesk.AutoCAD.DatabaseServices.LayoutEventArgs e)
		{
		}

		void lm_AbortLayoutRename(object sender, Autodesk.AutoCAD.DatabaseServices.LayoutRenamedEventArgs e)
		{
		}

		void lm_LayoutToBeCopied(object sender, Autodesk.AutoCAD.DatabaseServices.LayoutEventArgs e)
		{
		}

		void lm_LayoutToBeRemoved(object sender, Autodesk.AutoCAD.DatabaseServices.LayoutEventArgs e)
		{
		}

		void lm_LayoutToBeRenamed(object sender, Autodesk.AutoCAD.DatabaseServices.LayoutRenamedEventArgs e)
		{
		}

		void lm_PlotStyleTableChanged(object sender, Autodesk.AutoCAD.DatabaseServices.PlotStyleTableChangedEventArgs e)
		{
		}

		void lm_LayoutsReordered(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Handle low level event
		/// turn on low level event listening
		/// </summary>
		public override void EnableLowLevelMonitor()
		{
			// LayoutManager.Current is read once here, so the manager that is current when
			// monitoring starts is the one watched until Disable.
			lm = Autodesk.AutoCAD.DatabaseServices.LayoutManager.Current;
			lm.LayoutCreated += new LayoutEventHandler(lm_LayoutCreated);
			lm.LayoutSwitched += new LayoutEventHandler(lm_LayoutSwitched);
			lm.LayoutCopied += new LayoutCopiedEventHandler(lm_LayoutCopied);
			lm.LayoutRemoved += new LayoutEventHandler(lm_LayoutRemoved);
			lm.LayoutRenamed += new LayoutRenamedEventHandler(lm_LayoutRenamed);
			lm.LayoutsReordered += new EventHandler(lm_LayoutsReordered);
			lm.AbortLayoutCopied += new LayoutEventHandler(lm_AbortLayoutCopied);
			lm.AbortLayoutRemoved += new LayoutEventHandler(lm_AbortLayoutRemoved);
			lm.AbortLayoutRename += new LayoutRenamedEventHandler(lm_AbortLayoutRename);
			lm.LayoutToBeCopied += new LayoutEventHandler(lm_LayoutToBeCopied);
			lm.LayoutToBeRemoved += new LayoutEventHandler(lm_LayoutToBeRemoved);
			lm.LayoutToBeRenamed += new LayoutRenamedEventHandler(lm_LayoutToBeRenamed);
			lm.PlotStyleTableChanged += new PlotStyleTableChangedEventHandler(lm_PlotStyleTableChanged);
		}

		/// <summary>
		/// Handle low level event
		/// turn off low level event listening
		/// </summary>
		public override void DisableLowLevelMonitor()
		{
			// Removing a newly built delegate detaches the one added in Enable, because delegates
			// compare equal by target and method. This uses the stored lm, which is null if Enable
			// never ran.
			lm.LayoutCreated -= new LayoutEventHandler(lm_LayoutCreated);
			lm.LayoutSwitched -= new LayoutEventHandler(lm_LayoutSwitched);
			lm.LayoutCopied -= new LayoutCopiedEventHandler(lm_LayoutCopied);
			lm.LayoutRemoved -= new LayoutEventHandler(lm_LayoutRemoved);
			lm.LayoutRenamed -= new LayoutRenamedEventHandler(lm_LayoutRenamed);
			lm.LayoutsReordered -= new EventHandler(lm_LayoutsReordered);
			lm.AbortLayoutCopied -= new LayoutEventHandler(lm_AbortLayoutCopied);
			lm.AbortLayoutRemoved -= new LayoutEventHandler(lm_AbortLayoutRemoved);
			lm.AbortLayoutRename -= new LayoutRenamedEventHandler(lm_AbortLayoutRename);
			lm.LayoutToBeCopied -= new LayoutEventHandler(lm_LayoutToBeCopied);
			lm.LayoutToBeRemoved -= new LayoutEventHandler(lm_LayoutToBeRemoved);
			lm.LayoutToBeRenamed -= new LayoutRenamedEventHandler(lm_LayoutToBeRenamed);
			lm.PlotStyleTableChanged -= new PlotStyleTableChangedEventHandler(lm_PlotStyleTableChanged);			
		}
	}
}
