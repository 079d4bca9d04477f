/*
 * Declares the shared enumerations and delegate signatures for the macro recorder: recording and
 * playback states, save modes, recorded-event kinds, recorder flags, peek results, and handlers
 * for record events and state changes.
 */
namespace Autodesk.AutoCAD.MacroRecorder {
using System;

	public 
	enum StateFlag {
		Recording = 1,
		Playback = 2,
		Current = 3
	}

	public 
	enum SaveMacroFlag {
		Create = 0,
		Overwrite = 1,
		Edit = 2
	}

	[Flags]
	public 
	enum RecordEventType {
		EventStart = 0,
		EventEnd = 1,
		EventItem = 2
	}


	[Flags]
	public 
	enum RecorderFlags {
		/// <summary>
		/// Zero sets no bit, so test for EnableAll with equality, not a bitwise AND.
		/// </summary>
		EnableAll = 0,
		DisableRecording = 1
	}

	[Flags]
	public 
	enum PeekEventStatus {
		/// <summary>
		/// Continue is zero; the other values are separate bits that may combine, e.g.
		/// EventModified|EventAdded = 3.
		/// </summary>
		Continue = 0,
		EventModified = 1,
		EventAdded = 2,
		EventRemoved = 4
	}

	public
	delegate void RecordEventHandler(Object sender, RecordEventArgs ea);


	public 
	delegate void RecorderFlagsChangedEventHandler(Object services, EventArgs ea);
	public 
	delegate void RecorderStateChangedEventHandler(Object senderRecorder, EventArgs ea);
}
