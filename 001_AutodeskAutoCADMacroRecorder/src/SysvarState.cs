/*
 * Keeps a system variable as node state. SysvarState reads and writes the named variable through
 * the host application, and the base class holds the values saved at each time.
 * SysvarStateDisabler carries only a name and does nothing on GetAt or SetAs. Node state matches
 * both kinds of item to a variable by that name.
 */
using System;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace Autodesk.AutoCAD.MacroRecorder
{
    /// <summary>
    /// A system variable kept as node state.
    /// </summary>
    [Serializable]
    public class SysvarState : BaseStateItem<object>
    {
        string m_name;

        public SysvarState(string name, object overrideValue, bool bForceDefault)
            : base(overrideValue, bForceDefault)
        {
            m_name = name;
        }

        protected SysvarState(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Read under the same key that GetObjectData writes. Renaming one key without the
            // other breaks loading of saved macros.
            m_name = info.GetString("m_name");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("m_name", m_name);
        }

        public string Name
        {
            get { return m_name; }
        }

        public override object Get()
        {
            // Reads the live value on each call.
            return Application.GetSystemVariable(m_name);
        }

        protected override void Set(object value)
        {
            // A null value is skipped, so a time with nothing saved leaves the variable as it is.
            if (value != null)
                Application.SetSystemVariable(m_name, value);
        }
    }

    /// <summary>
    /// Names a system variable that a node sets on purpose, so that no enclosing node's state
    /// sets it back.
    /// </summary>
    public class SysvarStateDisabler : IStateItem
    {
        readonly string m_name;

        public SysvarStateDisabler(string name)
        {
            m_name = name;
        }

        public string Name
        {
            get { return m_name; }
        }

        public bool HasChanged(StateFlag s1, StateFlag s2)
        {
            // It reports no change and keeps no values, so it never causes a restore of its own.
            return false;
        }

        public void GetAt(StateFlag flag)
        {
        }

        public object Get()
        {
            return Application.GetSystemVariable(m_name);
        }

        public void SetAs(StateFlag flag)
        {
        }
    }
}
