/*
 * Records and replays a command defined as a LISP "C:" function, with the LISP name held in
 * m_data. On invoke, a unique global command name is registered to run "C:" plus that name. The
 * base invocation then runs it, and the registration is removed in finally. Any exception along
 * that path is turned into a skippable missing-LISP error. StartCommandAsync turns CMDECHO from 1
 * to 0 when no paused child exists, prints the command name itself instead, and restores the saved
 * value afterwards.
 */
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;

using Autodesk.AutoCAD.Runtime;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.EditorInput; //for PromptStatus enum


namespace Autodesk.AutoCAD.MacroRecorder
{
    [Serializable]
    class LispCommandNode : CommandNode, ISessionNode
    {
        //////////////////////////////////////////////////////////////////////////
        // Member variable(s)
        //////////////////////////////////////////////////////////////////////////
        //

        //////////////////////////////////////////////////////////////////////////
        // Constructor(s)
        //////////////////////////////////////////////////////////////////////////
        //
        public LispCommandNode(string lispCmd, int version, CommandFlags flags)
            : base(lispCmd, version, flags)
        {
            // The node is marked transparent when another command is already active at
            // construction time.
            m_isTransparent = !string.IsNullOrEmpty(Util.CurrentCommand());
        }
        protected LispCommandNode(SerializationInfo info, StreamingContext context) //Deserialization Ctor
            : base(info, context)
        { }

        //////////////////////////////////////////////////////////////////////////
        // Methods
        //////////////////////////////////////////////////////////////////////////
        //
        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);
        }

        async protected override Task<InvokeStatus> InvokeAsyncImp()
        {
            InvokeStatus status = CheckCanInvoke();
            if (status != InvokeStatus.OK)
                return status;

            var strLisp = CommandNameDisplay;   //gets m_data
            // CommandNameDisplay turns a null m_data into "", so a missing name is caught here
            // before anything is registered.
            if (string.IsNullOrEmpty(strLisp))
                throw new ArgumentOutOfRangeException("lispName", "Empty lisp name");

            bool unregisterCmd = false;

            try
            {
                Utils.RegisterLispCommand(CommandNameGlobal, "C:" + strLisp);
                // The flag is set only after registration returns, so a failed registration is
                // never unregistered in finally.
                unregisterCmd = true;

                status = await base.InvokeAsyncImp();
                return status;
            }
            catch
            {
				// The bare catch turns every failure, whether during registration or inside the
				// base invocation, into the same missing-LISP message.
				string strError = LocalResources.MISSING_LISP + " " + strLisp + "\n";
				
                return ErrorHandler(ErrorType.Skippable, strError, false, false);
            }
            finally
            {
                // Passing null clears the temporary registration under the same unique global
                // name.
                if (unregisterCmd)
                    Utils.RegisterLispCommand(CommandNameGlobal, null);
            }
        }

        async public override Task<PromptStatus> StartCommandAsync(string cmd)
        {
            int cmdEcho = Convert.ToInt32(AcAp.Application.GetSystemVariable("CMDECHO"));

            //Save resources, as encapsulated (non-transparent) calls succeed/fail silently
            //NOTE: Disabling (setting to 0) CMDECHO disables LISP warnings - URP-1792: not an issue for recording macros
            //  unless we start using the results of our macros (as in success/failure) in which case we'll want to
            //  introduce a means to dissable these warnings (perhaps subclass GetStringNode as LispGetStringNode).
            bool reEnableCmdEcho = false;
            // Echo is suppressed only when CMDECHO is exactly 1 and no child node is paused; any
            // other value is left untouched.
            if (cmdEcho == 1 && Util.FindPausedChild(this) == null)
            {
                AcAp.Application.SetSystemVariable("CMDECHO", 0);
                reEnableCmdEcho = true;
            }
            try
            {
                var retVal = await base.StartCommandAsync(cmd);

                //Not Clean: Reports back '>Expression ignored' if CMDECHO != 1
                if (reEnableCmdEcho)
                    Util.print("\n" + CommandNameDisplay + "\n");


                return retVal;
            }
            finally
            {
                // The finally block restores the saved CMDECHO value even when the base start
                // throws.
                if (reEnableCmdEcho)
                    AcAp.Application.SetSystemVariable("CMDECHO", cmdEcho);
            }
        }

        public override string CommandNameDisplay
        {
            get
            {
                // A non-string m_data also yields null here, because of the as cast.
                return (m_data == null) ? "" : m_data as string;
            }
        }

        public override string CommandNameGlobal
        {
            get
            {
                var lispName = base.CommandNameGlobal;
                // The base global name is passed through GetUniqueLispCommandName, and the result
                // is the name used for registration and unregistration.
                return Util.GetUniqueLispCommandName(lispName);
            }
        }

        public override string CommandNameLocal
        {
            get
            {
                // The local name equals the unique global name.
                return CommandNameGlobal;
            }
        }
    }
}
