/*
 * Replays and edits a recorded color prompt, where m_data holds either a Color or text. Enter,
 * Cancel, text and paused nodes are left to GetInputNode. Any other Color is typed back in one of
 * three forms: a color book entry through the "_CO" option, a true color as an RGB list through
 * "_T", or a bare ACI index. GetValueAsString renders the same three forms. SetValue stores a
 * value of the same type as-is, or parses text with ColorConverter, and raises a modified event
 * even when it throws.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

using AcAp = Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// Deserialization goes through the protected constructor below, which only forwards to the
    /// base.
    /// </summary>
    [Serializable]
    class GetColorNode : GetInputNode
    {
        //////////////////////////////////////////////////////////////////////////
        // Member variable(s)
        //////////////////////////////////////////////////////////////////////////
        //

        //////////////////////////////////////////////////////////////////////////
        // Constructor(s)
        //////////////////////////////////////////////////////////////////////////
        //
        public GetColorNode(Internal.PreviousInput.CommandLineMonitor monitor, Autodesk.AutoCAD.Internal.PreviousInput.GetInputEventArgs ea)
            :base(monitor, ea)
        {
        }
        protected GetColorNode(SerializationInfo info, StreamingContext context) //Deserialization Ctor
            : base(info, context)
        { }

        //////////////////////////////////////////////////////////////////////////
        // Methods
        //////////////////////////////////////////////////////////////////////////
        //
        protected override void BagExchangeData(bool bSave)
        {
            // This node adds no fields of its own, so the property bag exchange is left entirely
            // to the base.
            base.BagExchangeData(bSave);
        }

        async protected override Task<InvokeStatus> InvokeAsyncImp()
        {
            // Any status other than OK from CheckCanInvoke stops playback before anything is sent
            // to the command line.
            InvokeStatus status = CheckCanInvoke();
            if (status != InvokeStatus.OK)
                return status;

            status = InvokeStatus.OK;

            // A string in m_data is text typed at the prompt, so the base replays it verbatim
            // rather than treating it as a Color.
            if (IsEnter || IsCancel || m_data is string || Paused)
            {
                //Expected: Enter, Escape, text input and paused nodes are handled by the base implementation.
                return await base.InvokeAsyncImp();
            }

            //Get the color
            Color color = m_data as Color;

            // Book colors send the "_CO" option followed by the book name and then the color name,
            // as three separate inputs.
            if (color.HasColorName)
            {
                //Color by name
                await CmdUtil.RunCommandAsync("_CO", color.BookName, color.ColorName);
            }
            else if (color.ColorMethod == ColorMethod.ByColor)
            {
                //True color, enter as an RGB list
                string strRGB =
                    color.Red.ToString() + "," +
                    color.Green.ToString() + "," +
                    color.Blue.ToString();
                // For example, red 255, green 128, blue 0 is sent as "_T" followed by "255,128,0".
                await CmdUtil.RunCommandAsync("_T", strRGB);
            }
            else
            {
                //ACI
                DebugUtil.Assert(color.ColorMethod == ColorMethod.ByAci);

                // An ACI color is answered with its index alone, for example "1".
                await CmdUtil.RunCommandAsync(color.ColorIndex.ToString());
            }

            // The result of the awaited command is not inspected, so this path reports OK once the
            // input has been sent.
            return status;
        }

        /// <summary>
        /// For a book color this returns only the color name, without the book name that
        /// InvokeAsyncImp sends.
        /// </summary>
        public override string GetValueAsString(bool bForDisplay)
        {
            //Work around Paused characteristic where we must not playback child nodes (as we've already done the work).
            bool bWontPlaybackChildren = Paused && !bForDisplay;

            // Paused nodes take the base text only for playback; for display they fall through and
            // show the color itself.
            if (IsEnter || IsCancel          //Return normal subclass enum description
                || m_data is string || bWontPlaybackChildren)
            {
                return base.GetValueAsString(bForDisplay);
            }
            // This also catches a null m_data, since the string check above fails for null.
            if (m_data as Color == null)
                throw new ArgumentNullException("color");

            Color color = m_data as Color;

            //Return color in the most short-reading format
            if (color.HasColorName)
                return color.ColorName;
            else if (color.ColorMethod == ColorMethod.ByColor)
                return color.Red.ToString() + "," + color.Green.ToString() + "," + color.Blue.ToString();
            else if (color.ColorMethod == ColorMethod.ByAci)
                return color.ColorIndex.ToString();
            else
                return color.ToString();
        }

        /// <summary>
        /// The finally block fires Modified even when an exception escapes, so listeners are
        /// notified of failed edits too.
        /// </summary>
        public override void SetValue(object newValue)
        {
            try
            {
                if (newValue == null)
                    throw new ArgumentNullException("newValue");

                // Same-typed values replace m_data directly (Color for Color, string for string);
                // a null m_data accepts any first value.
                if (m_data == null || m_data.GetType() == newValue.GetType())
                {
                    m_data = newValue;  //Handles enum
                }
                else
                {
                    //string, Rebuild from string
                    string strColor = newValue.ToString().Trim();
                    // A value of another type is parsed through its trimmed ToString text; if the
                    // converter gives no Color, InvalidCastException is raised and m_data is left
                    // unchanged.
                    ColorConverter converter = new ColorConverter();
                    Color color = converter.ConvertFromString(strColor) as Color;
                    if (color == null)
                        throw new InvalidCastException();

                    m_data = color;
                }
            }
            finally
            {
                NodeModifiedEventArgs ea = new NodeModifiedEventArgs(this, NodeModifiedEventArgs.EventId.Modified);
                FireNodeModified(ea);
            }
        }
    }
}
