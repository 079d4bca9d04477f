using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows = System.Windows;

using Autodesk.AutoCAD.Runtime;
using Utils = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal.PreviousInput;
using Autodesk.AutoCAD.EditorInput;

using static Autodesk.AutoCAD.Internal.PreviousInput.CommandLineMonitor;
using static Autodesk.AutoCAD.MacroRecorder.CmdUtil;

using DbgUtil = Autodesk.AutoCAD.Internal.DebugUtil;

namespace Autodesk.AutoCAD.MacroRecorder
{
    // Defines a get input node
    [Serializable]
    internal class GetInputNode : CommandLineNode, IGetInputNode
    {
        #region Members
        protected bool m_paused = false;

        // Prompt string (without any accelerator key modifers, e.g. Prompt for A<tt> is A
        protected string m_prompt = "";

        // Init get flags
        protected int m_initgetFlags;

        // Response to a get query
        protected PromptStatus m_resturnStatus = PromptStatus.None;

        // Get input flags
        protected InputControlFlags m_inputControlFlags;

        // Keyword table
        protected Dictionary<String, String> m_keywords;

        // Input mode
        protected InputModes m_mode;

        protected string m_expectedCommand = ""; // the command name registered by this getinput.  If the command rejects the input, we know that this asking should be replayed.

        /// <summary>
        /// The prompt is split at the first "&lt;...&gt;" into prompt1, default and prompt2. The
        /// lookbehind stops prompt1 from ending in whitespace, so the spaces before "&lt;" are
        /// dropped. Example: "Specify radius &lt;5.0000&gt;:" gives prompt1 "Specify radius",
        /// default "5.0000" and prompt2 ":".
        /// </summary>
        private static Regex m_rgxDefaultKeyword = new Regex(@"^(?'prompt1'[^<]+)(?<!\s+)\s*<(?'default'[^>]+)>(?'prompt2'.*)", RegexOptions.Compiled);

        #endregion

        #region Ctor

        public GetInputNode()
        {
            // The command running at creation time is recorded. Until SetParentImp clears it, this
            // node only plays back while that command is current.
            m_expectedCommand = Util.CurrentCommand();
        }

        public GetInputNode(CommandLineMonitor monitor, GetInputEventArgs e) : this()
        {
            m_data = e.Value;
            m_mode = e.Mode;
            m_resturnStatus = e.ReturnStatus;

            // A range prompt accepts either a point or free text. The recorded mode is narrowed to
            // whichever of the two actually came back, so replay and editing treat the value with
            // the right type.
            if (e.Mode == InputModes.eGetPointRange ||
                e.Mode == InputModes.eGetDistRange)
            {
                // Convert an N-Key input to an M-Key input (if CurrentPointOutFlag is true)
                //
                if (e.ReturnStatus == PromptStatus.OK)
                {
                    // If current point out flag is set, we must have received a point
                    if (monitor.CurrentPointOutFlag)
                    {
                        m_mode = InputModes.eGetPoint;
                    }
                    else
                    {
                        // Otherwise we keep the returned string
                        m_mode = InputModes.eGetString;

                        // Overwrite saved value with saved return string value
                        m_data = monitor.CurrentStringOut;
                    }
                }

                // Convert PromptStatus.Error to PromptStatus.None
                //
                if (e.ReturnStatus == PromptStatus.Error)
                {
                    // Turning Error into None makes IsEnter true, so replay answers a failed range
                    // prompt with an empty Enter.
                    m_resturnStatus = PromptStatus.None;
                }
            }

            m_prompt = monitor.CurrentPrompt;

            if (m_prompt != null)
            {
                // Line breaks are removed so the default-extraction regex, which is anchored at
                // '^', sees the whole prompt as one line. This also keeps display text on a single
                // line.
                m_prompt = m_prompt.Replace("\n", "");
            }
            else
            {
                m_prompt = "";
            }

            m_initgetFlags = monitor.CurrentInitgetFlags;
            m_inputControlFlags = monitor.CurrentInputControlFlags;
            m_keywords = ParseKeywords(monitor.CurrentKeywordsIn);
        }

        // Ctor used by a !NodeVariable to a ScriptHistory step to prompt a user to set these variables
        public GetInputNode(object value, InputModes mode, PromptStatus status) : this()
        {
            m_data = value;
            m_mode = mode;
            m_resturnStatus = status;
            // A null prompt is reported as "" by Prompt. No default can be extracted from it, so
            // DefaultValue stays null.
            m_prompt = null;
            m_initgetFlags = 0;
            m_inputControlFlags = InputControlFlags.None;
            if (status == PromptStatus.Keyword)
            {
                // Keyword text is taken from the current document's monitor at creation time. This
                // only makes sense when the node is built while a prompt with keywords is active.
                m_keywords = ParseKeywords(CommandLineMonitorServices.Instance().GetCommandLineMonitor(Util.curDoc()).CurrentKeywordsIn);
            }
            else
            {
                m_keywords = null;
            }
        }

        // Serialization constructor
        protected GetInputNode(SerializationInfo info, StreamingContext context) : base(info, context) { }
        #endregion

        protected override void BagExchangeData(bool bSave)
        {
            base.BagExchangeData(bSave);
            this.BagExchangeDataHelper("m_paused", ref m_paused, bSave);
            this.BagExchangeDataHelper("m_prompt", ref m_prompt, bSave);
            this.BagExchangeDataHelper("m_initgetFlags", ref m_initgetFlags, bSave);
            this.BagExchangeDataHelper("m_resturnStatus", ref m_resturnStatus, bSave);
            this.BagExchangeDataHelper("m_keywords", ref m_keywords, bSave);
            // Enums are written as ints. On load the enum fields are read directly, which relies
            // on the helper converting the stored int back.
            this.BagExchangeDataHelper("m_expectedCommand", ref m_expectedCommand, bSave);
            if (bSave)
            {
                int inputControlFlags = (int)m_inputControlFlags;
                int mode = (int)m_mode;
                this.BagExchangeDataHelper("m_inputControlFlags", ref inputControlFlags, bSave);
                this.BagExchangeDataHelper("m_mode", ref mode, bSave);
            }
            else
            {
                this.BagExchangeDataHelper("m_inputControlFlags", ref m_inputControlFlags, bSave);
                this.BagExchangeDataHelper("m_mode", ref m_mode, bSave);
            }
        }
        /// <summary>
        /// The restriction is cleared once the node sits under a macro or pickfirst node, or under
        /// the command it was recorded for. After that, ExpectedPlaybackCommand falls back to the
        /// enclosing command's name.
        /// </summary>
        protected override void SetParentImp(INode parent)
        {
            base.SetParentImp(parent);

            // A getinput node without an expected command is replayed whenever the command that contains this getinput call is replayed
            // We remove the expected command once the command-with-getinput is replayed, so that this getinput node isn't replayed again.
            //
            if (Parent == null ||
                string.IsNullOrEmpty(m_expectedCommand))
            {
                return;
            }

            // We wait until the node is inserted inside a command node,
            INode cmdNode = Util.GetCommandNode(this);
            // Reaching here without a command node ancestor is unexpected. The restriction is then
            // left in place.
            if (!DbgUtil.Verify(cmdNode != null))
            {
                return;
            }

            // if the parent is not a macro node (which means we're inside a native command)
            if (cmdNode is IMacroNode || cmdNode is IPickfirstNode)
            {
                // then clear the restriction of expected command
                m_expectedCommand = "";
                return;
            }

            // then check whether the name of the parent command is equal to the registered expected command
            if (cmdNode is ICommandNode)
            {
                string parentCommand = (cmdNode as ICommandNode).CommandNameGlobal;
                // The name comparison ignores case.
                if (string.Compare(m_expectedCommand, parentCommand, true) == 0)
                {
                    m_expectedCommand = "";
                }
            }
        }

        /// <summary>
        /// The recorded command wins while it is still set. Otherwise the name of the command node
        /// that contains this node is used.
        /// </summary>
        protected string ExpectedPlaybackCommand
        {
            get
            {
                if (!string.IsNullOrEmpty(m_expectedCommand))
                {
                    return m_expectedCommand;
                }
                return Util.GetNodeCommandNameGlobal(this);
            }
        }

        /// <summary>
        /// Runs of spaces are collapsed so that Split never yields empty entries between words.
        /// Example: "  A   B " gives ["A","B"]. An empty or all-space input still gives one empty
        /// entry.
        /// </summary>
        private static string[] splitAtSpaces(string s)
        {
            s = s.Trim(' ');
            while (s.Contains("  "))
            {
                s = s.Replace("  ", " ");
            }
            return s.Split(' ');
        }

        /// <summary>
        /// The keyword string has two space-separated word lists joined by '_'. Words are paired by
        /// position and stored as key = word from the second list, value = word from the first
        /// list. Example: "A B_C D" gives {C:A, D:B}. With no '_', each word maps to itself. With
        /// null or empty input the result is an empty dictionary, never null.
        /// </summary>
        protected static Dictionary<string, string> ParseKeywords(string keywordstring)
        {
            Dictionary<string, string> keywords = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(keywordstring))
            {
                return keywords;
            }

            // Get perinent pair of strings
            string[] strs = keywordstring.Split('_');
            string unlocalized = strs[0];
            string localized = strs.Length > 1 ? strs[1] : strs[0];

            // Each string is a sequence of spaced seperated words representing a keyword
            // We need to split up the groupings and establish a link betweel the parallel
            // unlocalized and localized keywords
            string[] unlocalizedKeywords = splitAtSpaces(unlocalized);
            string[] localizedKeywords = splitAtSpaces(localized);

            DbgUtil.Assert(localizedKeywords.Length == unlocalizedKeywords.Length);
            // When the two lists differ in length, the extra words of the longer list are ignored.
            // A repeated key keeps the last pairing.
            int iCount = unlocalizedKeywords.Length <= localizedKeywords.Length ? unlocalizedKeywords.Length : localizedKeywords.Length;

            for (int i = 0; i < iCount; i++)
            {
                keywords[localizedKeywords[i]] = unlocalizedKeywords[i];
            }
            return keywords;
        }
        #region IAsyncNode

        protected override async Task<InvokeStatus> InvokeAsyncImp()
        {
            InvokeStatus status = CheckCanInvoke();
            if (status != InvokeStatus.OK)
                return status;
            Document doc = Util.curDoc();
            Editor e = DbgUtil.Verify(doc != null) ? doc.Editor : null;
            if (!DbgUtil.Verify(e != null))
                return InvokeStatus.Cancel;

            // Select-objects nodes use their own playback path and skip the string injection
            // below.
            var selObjs = this as SelectObjectsModeNode;
            if (selObjs != null)
            {
                var explodeParentNode = await selObjs.InvokeAsyncImp();
                return explodeParentNode;
            }

            // When the enclosing command node has input playback turned off, this answer is
            // skipped but still counts as success, so the macro continues.
            if ((Parent is ICommandNode == true) && ((Util.FindParentNode<ICommandNode>(this).PlaybackInput) == false))
            {
                return InvokeStatus.OK;
            }

            String name = Util.GetNodeCommandNameDisplay(this);
            if (this.Paused)
            {
                return await InvokeInteractiveAsync();
            }
            else // paused == false
            {
                // The non-display form is the text actually typed into the command line. Enter
                // becomes "" and Cancel becomes null.
                string input = this.GetValueAsString(false);
                status = await RunCommandInputAsync(input);

                // A rejected input is reported as a skippable error naming the command, instead of
                // ending the run silently.
                if (status == InvokeStatus.Cancel)
                {
                    string msg = LocalResources.COMMAND_FAILED + " ";
                    return base.ErrorHandler(ErrorType.Skippable,
                            (msg + name + "\n"), true, false);
                }

                return status;
            }
        }

        // Virtual method called by InvokeAsync method
        protected virtual async Task<InvokeStatus> InvokeInteractiveAsync()
        {
            Document doc = Util.curDoc();
            Editor editor = DbgUtil.Verify(doc != null) ? doc.Editor : null;
            if (!DbgUtil.Verify(editor != null))
                return InvokeStatus.Cancel;

            // Only an explicit cancel by the user stops playback. Every other prompt result
            // continues.
            PromptStatus status = await PauseForInputAsync(this);
            if (status == PromptStatus.Cancel)
                return InvokeStatus.Cancel;
            else
                return InvokeStatus.OK;
        }

        // Play back the command-line input that results from this input node
        // Virtual in case otherGetNodeClasses that need to do something businessspecific after running the command
        protected virtual async Task<InvokeStatus> RunCommandInputAsync(object input)
        {
            Document doc = Util.curDoc();
            Editor editor = DbgUtil.Verify(doc != null) ? doc.Editor : null;
            if (!DbgUtil.Verify(editor != null))
                return InvokeStatus.Cancel;

            PromptStatus status = await RunCommandAsync(input);
            // A recorded Cancel that is cancelled again on replay counts as success. Any other
            // non-OK outcome becomes Cancel.
            if (status == PromptStatus.OK || (status == PromptStatus.Cancel && this.IsCancel))
                return InvokeStatus.OK;
            else
                return InvokeStatus.Cancel;
        }

        #endregion

        /// <summary>
        /// Finds the PromptString keyword from initget that corresponds to the supplied UI keyword
        /// </summary>
        /// <param name="localKeyword">UI keyword string</param>
        /// <returns>The prompt string keyword corresponding to the supplied UI keyword</returns>
        private string GetGlobalKeyword(string localKeyword)
        {
            // No keywords means no prompt string keywords
            string globalKeyword = null;

            // Check if localKeyword is valid against the current state of the command line monitor
            if (!string.IsNullOrEmpty(localKeyword) && m_keywords != null && m_keywords.ContainsValue(localKeyword))
            {
                // Search for the prompt string version of the UI keyword.
                foreach (string key in m_keywords.Keys)
                {
                    // The comparison is case-sensitive. The first matching key in enumeration
                    // order is returned. The result is null when there are no keywords or no
                    // match.
                    if (String.Compare(m_keywords[key], localKeyword) == 0)
                    {
                        // Found the UI keyword matching the supplied keyword
                        globalKeyword = key;
                        break;
                    }
                }
            }

            return globalKeyword;
        }
        #region  IGetInputNode (and associated IPausableNode) implementation

        public virtual bool ConvertToDefaultValueNode()
        {
            // Without a "<default>" in the prompt, or when it cannot be parsed for the mode,
            // nothing changes and false is returned.
            if (DefaultValue == null)
            {
                return false;
            }
            // A string default that is a known keyword forces keyword mode, so replay sends it
            // through keyword lookup.
            if ((DefaultValue is String) && m_keywords.ContainsKey(DefaultValue.ToString()) && m_mode != InputModes.eGetKeyword)
            {
                // It's a keyword input, we convert to GetKeyword
                m_mode = InputModes.eGetKeyword;
            }
            m_data = DefaultValue;
            m_resturnStatus = PromptStatus.OK;

            NodeModifiedEventArgs e = new NodeModifiedEventArgs(this, NodeModifiedEventArgs.EventId.Modified);
            FireNodeModified(e);
            return true;
        }

        public virtual string Prompt
        {
            get
            {
                return m_prompt == null ? "" : m_prompt;
            }
            set
            {
                if (value == m_prompt)
                    return;
                m_prompt = value == null ? "" : value;
                FireNodeModified();
            }
        }

        public virtual string PromptDisplay
        {
            get
            {
                string promptNoDef;
                string def;

                // When the recorded answer was Enter and the prompt offers a parseable default,
                // the "<default>" part is hidden, because Enter already means "take the default".
                if (IsEnter && DefaultValue != null && ExtractDefault(m_prompt, out promptNoDef, out def)) //if [ENTER}, remove default
                    return promptNoDef;
                else
                    return Prompt;
            }
        }

        public virtual int InitGetFlags
        {
            get
            {
                return m_initgetFlags;
            }
            set
            {
                m_initgetFlags = value;
                FireNodeModified();
            }
        }

        public virtual PromptStatus ReturnStatus
        {
            get
            {
                return m_resturnStatus;
            }
            set
            {
                m_resturnStatus = value;
                FireNodeModified();
            }
        }
        public virtual string DefaultValueDisplay
        {
            get
            {
                if (DefaultValue == null)
                {
                    return null;
                }

                string promptNoDef;
                string def;
                // A non-null DefaultValue means extraction already succeeded once, so a failure
                // here would be unexpected.
                if (!DbgUtil.Verify(ExtractDefault(m_prompt, out promptNoDef, out def)))
                {
                    return null;
                }
                else
                {
                    return def;
                }
            }
        }
        public virtual object DefaultValue
        {
            get
            {
                string promptNoDef;
                string def;
                if (!ExtractDefault(m_prompt, out promptNoDef, out def))
                    return null;
                string defval = def;
                if (String.IsNullOrEmpty(defval))
                    return null;

                // If a user supplied default (within <>'s) matches a keyword string choose the keyword that matches the background (prompt-string) string
                if (!String.IsNullOrEmpty(GetGlobalKeyword(defval)))
                {
                    return GetGlobalKeyword(defval);
                }
                object o = defval;
                try
                {
                    if (InputMode == InputModes.eGetAngle || InputMode == InputModes.eGetOrientation || InputMode == InputModes.eGetHalfAngle)
                    {
                        // Angles and distances are parsed with the drawing's current units, so a
                        // text such as 4'-0" becomes a double.
                        o = Converter.StringToRawAngle(defval);
                    }
                    else if (InputMode == InputModes.eGetDistance || InputMode == InputModes.eGetReal || InputMode == InputModes.eGetScaleFactor)
                    {
                        o = Converter.StringToDistance(defval);
                    }

                    if (InputMode == InputModes.eGetReal || InputMode == InputModes.eGetDistance || InputMode == InputModes.eGetScaleFactor || InputMode == InputModes.eGetAngle || InputMode == InputModes.eGetOrientation || InputMode == InputModes.eGetHalfAngle || InputMode == InputModes.eGetReal)
                    {
                        o = Convert.ToDouble(o);
                    }
                    else if (InputMode == InputModes.eGetInteger)
                    {
                        o = Convert.ToInt32(o);
                    }
                    else if (InputMode == InputModes.eGetPoint || InputMode == InputModes.eGetCorner || InputMode == InputModes.eGet3dPoint || InputMode == InputModes.eGet3dDistance)
                    {
                        PointConverter3d converter = new PointConverter3d();
                        o = converter.ConvertFromString(defval);
                    }
                    else if (InputMode == InputModes.eGet2dDistance)
                    {
                        // A comma means "x,y[,z]", which must have a z of about zero. A single
                        // number means a distance along x. Example: "3,4" gives (3,4) and "5"
                        // gives (5,0).
                        if (defval.Contains(","))
                        {
                            PointConverter3d converter = new PointConverter3d();
                            Point3d p = (Point3d)converter.ConvertFromString(defval);
                            if (!Util.FuzzZero(p.Z))
                            {
                                throw new System.InvalidCastException();
                            }
                            o = new Point2d(p.X, p.Y);
                        }
                        else
                        {
                            o = new Point2d(Converter.StringToDistance(defval), 0.0);
                        }
                    }
                    else if (InputMode == InputModes.eGetColor)
                    {

                        // Text such as "1 (red)", a number followed by a parenthesised word, is
                        // reduced to the number before conversion.
                        Regex pattern = new Regex(@"^\d+\s\([A-Za-z]+\)$");
                        if (pattern.IsMatch(defval))
                        {
                            String[] strarr = splitAtSpaces(defval);
                            defval = strarr[0];
                        }
                        Autodesk.AutoCAD.Colors.ColorConverter converter = new Autodesk.AutoCAD.Colors.ColorConverter();
                        o = converter.ConvertFromString(defval);

                    }
                    else if (InputMode == InputModes.eGetString || InputMode == InputModes.eGetKeyword)
                    {
                        o = defval;
                    }
                    else // shouldn't get here
                    {
                        DbgUtil.Assert(false, "Unexpected Input Mode");
                        return null;
                    }
                }
                catch (System.Exception)
                {
                    return null;
                }
                return o;
            }
        }

        public virtual bool IsEnter
        {
            get
            {
                // Cancel takes priority. After that, a None status, or data that is an empty
                // string, means Enter.
                if (IsCancel)
                    return false;
                if (this.ReturnStatus == PromptStatus.None)
                    return true;
                string s = m_data as string;
                return (s != null && s.Length == 0);
            }
        }

        public virtual bool IsCancel
        {
            get
            {
                return (ReturnStatus == PromptStatus.Cancel);
            }
        }

        public virtual InputModes InputMode
        {
            get
            {
                return m_mode;
            }
        }

        private static string ConvertAngleToString(double value, bool bForDisplay)
        {
            // When injecting, 15 digits of precision in the current unit format are used, so
            // replay does not lose accuracy to the display rounding used otherwise.
            if (bForDisplay == false) //if we are using the value for injecting, make sure the output of convert function is consistent with execute context                                    
                // let's get the output from execute mode's command
                return Converter.RawAngleToString(value, AngularUnitFormat.Current, /*precision for injecting*/15);
            return Converter.RawAngleToString(value);
        }
        private static string ConvertDistanceToString(double value, bool bForDisplay)
        {
            if (bForDisplay == false) //if we are using the value for injecting, make sure the output of convert function is consistent with execute context                                    
                /*precision for injecting*/
                return Converter.DistanceToString(value, Autodesk.AutoCAD.Runtime.DistanceUnitFormat.Current, 15);

            return Converter.DistanceToString(value);
        }

        private static bool ExtractDefault(string prompt, out string promptNoDef, out string def)
        {
            def = "";
            promptNoDef = prompt;
            if (string.IsNullOrEmpty(prompt))
            {
                return false;
            }
            Match match = m_rgxDefaultKeyword.Match(prompt);

            //examples
            // match.Success("Enter new elevation  (4'-0<default>"
            //     -->prompt1="Enter new elevation", default="4'-0", prompt2=""


            //capture <default>-->result="Enter new elevation"
            if (!match.Success)
            {
                return false;
            }

            //found <default>
            promptNoDef = match.Result("${prompt1}${prompt2}");
            // On failure promptNoDef is the original prompt and def is "".
            def = match.Groups["default"].Value;
            return true;
        }
        public virtual string GetValueAsString(bool bForDisplay)
        {
            // Check big picture return status
            if (IsEnter)
            {
                if (bForDisplay)
                {
                    return LocalResources.GET_INPUT_KEY_ENTER;
                }
                return "";
            }

            // Cancel gives null for injection, and the caller must treat that as "no text to
            // send".
            if (IsCancel)
            {
                if (bForDisplay)
                {
                    return LocalResources.GET_INPUT_KEY_CANCEL;
                }
                return null;
            }

            // Input was keywords
            if (m_data is string)
            {
                string strVal = m_data as string;
                if (m_resturnStatus == PromptStatus.Keyword)
                {
                    // Find keyword and do string substitution
                    string keyword = "";

                    Dictionary<string, string> keywords = null;
                    if (bForDisplay)
                    {
                        keywords = m_keywords;
                    }
                    else
                    {
                        CommandLineMonitor monitor = CommandLineMonitorServices.Instance().GetCommandLineMonitor(Util.curDoc());
                        // For injection the keyword table is rebuilt from the live command line,
                        // so the text sent matches the prompt being answered now. The recorded
                        // table is used only when no monitor exists.
                        keywords = monitor == null ? m_keywords : ParseKeywords(monitor.CurrentInitgetKeywords);
                    }
                    // A value that is not in the table is returned unchanged, as typed.
                    if (keywords != null && keywords.TryGetValue(strVal, out keyword))
                    {
                        strVal = keyword;
                        if (!bForDisplay)
                        {
                            // To ouput the keywords for AutoCAD we need to strip
                            // out the invalid letters (lower case and letters after the first upper case batch)
                            // Because these characters aren't recognized by getstring from the LISP stream
                            //
                            string o = "";
                            foreach (char c in keyword)
                            {
                                // Non-letters and upper-case letters are kept. The first
                                // lower-case letter after something has been kept ends the scan.
                                // Lower-case letters before that are skipped. Example: "LType"
                                // gives "LT" and "eXit" gives "X".
                                if (!Char.IsLetter(c) || Char.IsUpper(c))
                                    o += c; // Keep
                                else if (o.Length > 0) // We found the next keyword
                                    break;
                            }
                            // If the keyword has no upper-case letters or non-letters, the full
                            // keyword is sent as it is.
                            if (!string.IsNullOrEmpty(o)) // again, never hurts to check
                                strVal = o;
                        }
                    }
                }
                // Return keyword entered
                return strVal;
                // Input was not keywords
            }

            return GetValueAsString(m_data, m_mode, bForDisplay);
        }

        // Returns the string to send the AutoCAD in order for the supplied input to be accepted for the specific input mode supplied
        protected string GetValueAsString(Object value, InputModes mode, bool bForDisplay)
        {
            // Enter and Cancel are handled by the caller, so a null value here means the stored
            // data is missing.
            if (value == null)
            {
                // ERROR
                throw new ArgumentNullException("value");
            }
            Type t = value.GetType();

            Vector3d v;

            switch (mode)
            {
                case InputModes.eGetPoint:
                case InputModes.eGetCorner:
                case InputModes.eGet3dPoint:
                case InputModes.eGet3dDistance:
                    {
                        // Make sure input value is valid
                        if (t != typeof(Point3d) && t != typeof(Vector3d))
                        {
                            // ERROR
                            throw new ArgumentException("Invalid type", "value");
                        }

                        bool relative = false;
                        // A Point3d is absolute. A Vector3d is an offset from the last point and
                        // is sent with '@'. Example: Vector3d(1,2,0) gives "@1,2", formatted in
                        // the current units.
                        if (t == typeof(Point3d))
                        {
                            v = ((Point3d)value).GetAsVector();
                        }
                        else
                        {
                            v = (Vector3d)value;
                            relative = true;
                        }
                        string xInput = ConvertDistanceToString(v.X, bForDisplay);
                        string yInput = ConvertDistanceToString(v.Y, bForDisplay);
                        string zInput = ConvertDistanceToString(v.Z, bForDisplay);

                        string rel = "";
                        if (relative)
                        {
                            rel = "@";
                        }

                        // A z of exactly zero is left out so that 2D input looks the way it is
                        // usually typed. Any other z, however small, is written.
                        if (v.Z != 0)
                        {
                            return rel + String.Format("{0},{1},{2}", xInput, yInput, zInput);
                        }
                        else
                        {
                            return rel + String.Format("{0},{1}", xInput, yInput);
                        }
                    }
                case InputModes.eGetAngle:
                case InputModes.eGetOrientation:
                case InputModes.eGetHalfAngle:
                    {
                        // Make sure input value is valid
                        if (t != typeof(double))
                        {
                            // ERROR
                            throw new ArgumentException("Invalid type", "value");
                        }
                        return ConvertAngleToString(Convert.ToDouble(value), bForDisplay);
                    }
                case InputModes.eGetDistance:
                    {
                        // Make sure input value is valid
                        if (t != typeof(double))
                        {
                            // ERROR
                            throw new ArgumentException("Invalid type", "value");
                        }
                        return ConvertDistanceToString(Convert.ToDouble(value), bForDisplay);
                    }
                case InputModes.eGetReal:
                case InputModes.eGetScaleFactor:
                    {
                        // Make sure input value is valid
                        if (t != typeof(double))
                        {
                            // ERROR
                            throw new ArgumentException("Invalid type", "value");
                        }
                        // Reals and scale factors are written with the current culture's
                        // Convert.ToString and not through unit formatting.
                        return Convert.ToString(value);
                    }
                case InputModes.eGetInteger:
                    {

                        // Make sure input value is valid
                        if (t != typeof(Int32) && t != typeof(Int64))
                        {
                            // ERROR
                            throw new ArgumentException("Invalid type", "value");
                        }

                        return Convert.ToString(value);
                    }
                case InputModes.eGet2dDistance:
                    {
                        // Make sure input value is valid
                        if (t != typeof(Point2d))
                        {
                            // ERROR
                            throw new ArgumentException("Invalid type", "value");
                        }

                        // When one component is about zero, only the other is written as a single
                        // number. Example: (3,0) gives "3". When both are non-zero, injection gets
                        // "@3,4" and display gets "3,4". When both are zero, the result is "".
                        Vector2d v2d = ((Point2d)value).GetAsVector();
                        String sX = "", sY = "";
                        bool acceptX = true, acceptY = true; // We just need one result
                        if (!Util.FuzzZero(v2d.X))
                        {
                            sX = Convert.ToString(v2d.X);
                            acceptX = false;
                        }

                        if (!Util.FuzzZero(v2d.Y))
                        {
                            sY = Convert.ToString(v2d.Y);
                            acceptY = false;
                        }

                        string  atStr = "";
                        if (!bForDisplay && !acceptX && !acceptY)
                        {
                            atStr = "@";
                        }

                        if (acceptX || acceptY)
                        {
                            return string.Format("{0}", acceptX ? sY : sX);
                        }
                        return atStr + String.Format("{0},{1}", sX, sY);

                    }
                default:
                    {
                        DbgUtil.Assert(false);
                        return value.ToString();
                    }
            }
        }


        #endregion

        #region IInvokable (IAsyncNode) implementation

        protected override bool CanInvokeImp
        {
            get
            {
                // The node can play when the base checks pass and its expected command is current.
                // As a fallback, it can play when its direct parent is a LISP command node whose
                // own command is current.
                bool isMacroOnCurrentCommandStack = Util.IsCurrentCommand(ExpectedPlaybackCommand);
                if (base.CanInvokeImp && isMacroOnCurrentCommandStack)
                {
                    return true;
                }

                LispCommandNode lcn = this.Parent as LispCommandNode;
                if (lcn == null)
                    return false;
                return Util.IsCurrentCommand(lcn.CommandNameGlobal);
            }
        }

        #endregion

        #region IModifiableNode implementation
        public virtual bool CanPause
        {
            get
            {
                return true;
            }
        }
        public virtual bool Paused
        {
            get
            {
                return m_paused;
            }
            set
            {
                if (m_paused == value)
                {
                    return;
                }

                if (value && !CanPause)
                {
                    throw new InvalidOperationException("Cannot pause");
                }

                m_paused = value;
                FireNodeModified();
            }
        }
        #endregion


        #region IHostedIndexedNode implementation
        public virtual bool IsEditable
        {
            get
            {
                return true;
            }
        }


        public virtual void SetValue(object newValue)
        {
            // The status is saved first so that a failed conversion restores it. The finally block
            // raises Modified on every path, including the early Enter and Cancel returns and
            // failures.
            PromptStatus previousStatus = this.ReturnStatus;
            try
            {
                if (newValue == null)
                {
                    // ERROR
                    throw new ArgumentNullException("newValue");
                }

                // see if the clicked enter / cancel in the editor; keyboard return will always give an enter
                // The end condition for this routine is to fire an event and if any of these three branches hit, that's
                //  sufficient to have that happen, therefore, just exit those const branches
                String s = newValue.ToString().Trim();
                // The localized Enter and Cancel labels are matched ignoring case and surrounding
                // spaces. Data is cleared so the next real value takes the first-value path below.
                if (String.Compare(s, LocalResources.GET_INPUT_KEY_ENTER, true) == 0)
                {
                    this.ReturnStatus = PromptStatus.None;
                    this.m_data = null;
                    return;
                }
                if (String.Compare(s, LocalResources.GET_INPUT_KEY_CANCEL, true) == 0)
                {
                    this.ReturnStatus = PromptStatus.Cancel;
                    this.m_data = null;
                    return;
                }

                //convert value to actually data types, whether being angual, distance or etc

                //convert relative string values (of type Point2d or Point3d) into their actual type

                //convert real distances to double

                switch (InputMode)
                {
                    case InputModes.eGetAngle://type of string=>double
                    case InputModes.eGetOrientation:// type of string=>double
                    case InputModes.eGetHalfAngle:// type of string=>double
                        // Angle and distance text is parsed with the current units before the
                        // type-specific handling, so a later branch gets a double.
                        newValue = Converter.StringToRawAngle(s);
                        break;
                    case InputModes.eGetDistance://type of string=>double
                    case InputModes.eGetReal://  type of string=>double
                    case InputModes.eGetScaleFactor:// type of string=>double
                        newValue = Converter.StringToDistance(s);
                        break;
                    default:
                        break;
                }

                // With no previous data, for example after Enter or Cancel, the value is built
                // fresh from the mode, and an Enter or Cancel status returns to OK.
                if (m_data == null)
                {
                    // This routine was called during the construction of this instance.
                    if (IsEnter || IsCancel)
                    {
                        this.ReturnStatus = PromptStatus.OK;
                    }
                    switch (InputMode)
                    {
                        case InputModes.eGetReal://double
                        case InputModes.eGetDistance://double
                        case InputModes.eGetScaleFactor://double
                        case InputModes.eGetAngle://double
                        case InputModes.eGetOrientation://double
                        case InputModes.eGetHalfAngle://double
                            {
                                newValue = Convert.ToDouble(newValue);
                                break;
                            }
                        case InputModes.eGetInteger://int
                            {
                                newValue = Convert.ToInt32(newValue);

                                break;
                            }
                        case InputModes.eGetPoint: //Point3d
                        case InputModes.eGetCorner: //Point3d
                        case InputModes.eGet3dPoint: //Point3d
                        case InputModes.eGet3dDistance: //Point3d
                            {
                                PointConverter3d converter = new PointConverter3d();
                                newValue = converter.ConvertFromString(s);
                                break;
                            }
                        case InputModes.eGet2dDistance: //Point2d
                            {

                                if (s.Contains(","))
                                {
                                    PointConverter3d converter = new PointConverter3d();
                                    Point3d p = (Point3d)converter.ConvertFromString(s);
                                    if (!Util.FuzzZero(p.Z))
                                    {
                                        throw new System.InvalidCastException();
                                    }
                                    newValue = new Point2d(p.X, p.Y);
                                }
                                else
                                {
                                    newValue = new Point2d(Converter.StringToDistance(s), 0.0);
                                }
                                break;
                            }
                        case InputModes.eGetColor: //AcCmColor
                            {
                                Autodesk.AutoCAD.Colors.ColorConverter converter = new Autodesk.AutoCAD.Colors.ColorConverter();
                                newValue = converter.ConvertFromString(s);
                                break;
                            }


                        case InputModes.eGetString: //CString
                            {
                                newValue = newValue.ToString();
                                // blackbox setvalue from Actions editor, let's assume use knows what he's doing

                                break;
                            }

                        case InputModes.eGetKeyword: //CString
                            {
                                // Keyword mode also sets the Keyword status, so GetValueAsString
                                // performs the keyword lookup.
                                ReturnStatus = PromptStatus.Keyword;
                                newValue = newValue.ToString();
                                break;
                            }


                        default:
                            {
                                newValue = newValue.ToString();
                                break;
                            }
                    }
                    this.m_data = newValue;


                }
                else if (m_data.GetType() == newValue.GetType())
                {
                    // Types match exactly, no need for extra work
                    this.m_data = newValue;
                }
                else
                {
                    // Perform non-straight-forward cached input value update
                    if (InputMode == InputModes.eGet2dDistance && m_data.GetType() == typeof(Point2d))
                    {

                        // Since a user may enter a single 2d distance value, we might need to complete
                        // a 2-value 2d point using the point we already have
                        //

                        string s3 = newValue.ToString().Trim();
                        Point2d p2d = (Point2d)m_data;
                        if (s3.Contains(","))
                        {
                            // Only accept if both prev x and y are non-zero
                            if (Util.FuzzZero(p2d.X) || Util.FuzzZero(p2d.Y))
                            {
                                // throw exception if we don't know how to interpret the inputted value
                                throw new System.InvalidCastException();
                            }
                            PointConverter3d converter = new PointConverter3d();
                            Point3d p3d = (Point3d)converter.ConvertFromString(s3);

                            if (p3d.Z != 0)
                            {
                                throw new System.InvalidCastException();
                            }
                            m_data = new Point2d(p3d.X, p3d.Y);
                        }
                        else
                        {
                            double d = Converter.StringToDistance(s3);

                            if (Util.FuzzZero(p2d.X))
                            {
                                m_data = new Point2d(p2d.X, d);
                            }
                            else if (Util.FuzzZero(p2d.Y))
                            {
                                m_data = new Point2d(d, p2d.Y);
                            }
                            else
                            {
                                // throw exception if we don't know how to interpret the inputted value
                                throw new System.InvalidCastException();
                            }
                        }

                    }
                    else
                    {
                        // For any other type change the value is converted to the stored type, and
                        // conversion errors reach the caller after the status is restored.
                        m_data = Convert.ChangeType(newValue, m_data.GetType());
                    }
                }

            }
            catch (System.Exception e)
            {
                ReturnStatus = previousStatus;
                throw e;
            }
            finally
            {
                NodeModifiedEventArgs e = new NodeModifiedEventArgs(this, NodeModifiedEventArgs.EventId.Modified);
                FireNodeModified(e);
            }

        }

        #endregion
    }
}
