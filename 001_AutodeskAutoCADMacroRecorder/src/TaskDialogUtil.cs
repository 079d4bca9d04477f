/*
 * Shows the recorder's messages and questions in the host's task dialog and turns the button
 * pressed back into a typed answer. Every message goes through Show, which builds one dialog and
 * returns the id of the pressed button. The enum values are the button ids, so each cast of Show's
 * result depends on the ids passed in with the buttons. PlaybackError maps the user's choice to an
 * InvokeStatus for playback, and InvalidMacroName picks a message for each name status.
 */
using System;
using Autodesk.Windows;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// The recorder's messages and questions, shown in the host's task dialog.
    /// </summary>
    class TaskDialogUtil
    {
        /// <summary>
        /// Window title of every dialog.
        /// </summary>
        const string kTitle = "Macro recorder";

        /// <summary>
        /// These values are passed to TaskDialogButton as button ids and come back from Show.
        /// Changing one changes which answer the cast produces.
        /// </summary>
        public enum ChooseValue
        {
            DefaultValue = 1,
            EnterKey = 2
        }

        public enum CommandNotRecordedOnDYNMODEChoice
        {
            RecordWithDynmodeOff = 1,
            ContinueNoRecording = 2
        }

        /// <summary>
        /// Private to PlaybackError, which maps each choice to an InvokeStatus.
        /// </summary>
        enum ErrorChoice
        {
            Skip = 1,
            Interact = 2,
            Stop = 3
        }

        /// <summary>
        /// No WPF layout runs in this host, so a dialog never has to wait for one.
        /// </summary>
        public bool DuringWPFLayoutUpdating
        {
            get { return false; }
        }

        /// <summary>
        /// defaultButton is the id of the preselected button. Plain messages pass 0 and no buttons.
        /// </summary>
        static int Show(string instruction, string content, int defaultButton, params TaskDialogButton[] buttons)
        {
            TaskDialog dialog = new TaskDialog();
            dialog.WindowTitle = kTitle;
            dialog.MainInstruction = instruction;
            dialog.ContentText = content;
            dialog.Buttons.AddRange(buttons);
            dialog.DefaultButton = defaultButton;
            // Returns the pressed button's id, which the caller casts to its own enum.
            return dialog.Show();
        }

        public void Error(bool block, string message)
        {
            Show(message, null, 0);
        }

        public void FileNameAlreadyExists(bool block, string title, string name, string fullName)
        {
            // Shows the fixed already-exists message with the full path as detail.
            Show(LocalResources.NAME_ALREADY_EXIST, fullName, 0);
        }

        public void PlaybackComplete(bool block)
        {
            Show(LocalResources.PLAYBACK_COMPLETE_MSG, null, 0);
        }

        public void UserMessage(bool block, string message)
        {
            Show(message, null, 0);
        }

        /// <summary>
        /// Asks whether an input answered with Enter keeps its default value in the macro.
        /// </summary>
        public ChooseValue ValueNotRecorded(bool block, string commandName, string prompt, string defaultValue)
        {
            // Enter is the default button, so confirming the dialog by keyboard keeps Enter.
            // Pressing Value returns DefaultValue (1), and pressing Enter returns EnterKey (2).
            return (ChooseValue)Show(commandName + ": " + prompt,
                "The input was Enter. Record the default value " + defaultValue + " or Enter?",
                (int)ChooseValue.EnterKey,
                new TaskDialogButton((int)ChooseValue.DefaultValue, "Value"),
                new TaskDialogButton((int)ChooseValue.EnterKey, "Enter"));
        }

        /// <summary>
        /// Asks whether a command whose input depends on dynamic input is recorded with it off.
        /// </summary>
        public CommandNotRecordedOnDYNMODEChoice CommandNotRecordedOnDYNMODE(bool block)
        {
            // Record is preselected. Skip returns ContinueNoRecording.
            return (CommandNotRecordedOnDYNMODEChoice)Show("Dynamic input is on.",
                "This command is recorded correctly only with dynamic input off.",
                (int)CommandNotRecordedOnDYNMODEChoice.RecordWithDynmodeOff,
                new TaskDialogButton((int)CommandNotRecordedOnDYNMODEChoice.RecordWithDynmodeOff, "Record"),
                new TaskDialogButton((int)CommandNotRecordedOnDYNMODEChoice.ContinueNoRecording, "Skip"));
        }

        /// <summary>
        /// Reports a playback error: a skippable step may be skipped, a user-correctable one may
        /// also be done by hand; otherwise the macro stops.
        /// </summary>
        public InvokeStatus PlaybackError(IErrorHandler error)
        {
            // The resource string is a format that takes the macro name as its argument.
            string instruction = string.Format(LocalResources.COMMAND_PLAYBACK_ERROR, error.MacroName);
            ErrorChoice choice;
            // A user-correctable error offers Interact in place of Skip. Stop is preselected in
            // both dialogs.
            if (error.ErrorType == ErrorType.UserCorrectable)
                choice = (ErrorChoice)Show(instruction, error.Description, (int)ErrorChoice.Stop,
                    new TaskDialogButton((int)ErrorChoice.Interact, "Interact"),
                    new TaskDialogButton((int)ErrorChoice.Stop, "Stop"));
            else
                choice = (ErrorChoice)Show(instruction, error.Description, (int)ErrorChoice.Stop,
                    new TaskDialogButton((int)ErrorChoice.Skip, "Skip"),
                    new TaskDialogButton((int)ErrorChoice.Stop, "Stop"));
            // Skip gives Continue and Interact gives Interact. Stop, or any other id Show returns,
            // gives Cancel, which stops the macro.
            switch (choice)
            {
                case ErrorChoice.Skip:
                    return InvokeStatus.Continue;
                case ErrorChoice.Interact:
                    return InvokeStatus.Interact;
                default:
                    return InvokeStatus.Cancel;
            }
        }

        /// <summary>
        /// Says why a macro name cannot be used.
        /// </summary>
        public void InvalidMacroName(MacroNameStatus status, string name)
        {
            string message;
            // Picks one message per status, and the name is inserted only where the message is a
            // format string.
            switch (status)
            {
                case MacroNameStatus.NameTooLong:
                    message = LocalResources.NAME_TOO_LONG_MG;
                    break;
                case MacroNameStatus.ProtectedCommandName:
                    message = LocalResources.NAME_CONFLICT_COMMAND_MSG;
                    break;
                // A name in use by a macro, or by one being recorded or played, gets the same
                // already-exists message.
                case MacroNameStatus.MacroNameInUse:
                case MacroNameStatus.InRecording:
                case MacroNameStatus.InPlayback:
                    message = LocalResources.NAME_ALREADY_EXIST;
                    break;
                // These two messages take the name as their format argument.
                case MacroNameStatus.OSReserved:
                    message = string.Format(LocalResources.ERROR_FILE_OSRESERVED, name);
                    break;
                case MacroNameStatus.OSFileNotAccessible:
                    message = string.Format(LocalResources.ERROR_FOLDER_ACCESS_DENIED, name);
                    break;
                // Any other status falls back to the invalid-character message.
                default:
                    message = LocalResources.INVALID_CHAR_MSG;
                    break;
            }
            Show(message, null, 0);
        }
    }
}
