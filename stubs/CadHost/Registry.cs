// Stand-in for the CAD host: its registry access (the user's and the machine's keys, as the
// runtime's own registry gives them) and where its product keys are.
using System;
using System.Linq;
using Microsoft.Win32;

namespace Autodesk.AutoCAD.Runtime
{
    public static partial class Registry
    {
        public static RegistryKey CurrentUser { get { return new RegistryKey(Microsoft.Win32.Registry.CurrentUser); } }
        public static RegistryKey LocalMachine { get { return new RegistryKey(Microsoft.Win32.Registry.LocalMachine); } }
    }

    public sealed partial class RegistryKey : IDisposable
    {
        readonly Microsoft.Win32.RegistryKey key;

        /// <summary>
        /// The host gives value names in the order they were written; the runtime's registry does
        /// not keep it, so each key keeps that order in this value of its own.
        /// </summary>
        const string WrittenOrder = "(CadHost written order)";

        internal RegistryKey(Microsoft.Win32.RegistryKey key)
        {
            this.key = key;
        }

        static RegistryKey Wrap(Microsoft.Win32.RegistryKey key)
        {
            return key == null ? null : new RegistryKey(key);
        }

        public RegistryKey OpenSubKey(string name)
        {
            return Wrap(key.OpenSubKey(name));
        }

        public RegistryKey OpenSubKey(string name, bool writable)
        {
            return Wrap(key.OpenSubKey(name, writable));
        }

        public RegistryKey CreateSubKey(string name)
        {
            return Wrap(key.CreateSubKey(name));
        }

        public void DeleteSubKeyTree(string name)
        {
            key.DeleteSubKeyTree(name);
        }

        public object GetValue(string name)
        {
            return key.GetValue(name);
        }

        public void SetValue(string name, object value)
        {
            key.SetValue(name, value);
            if (!Written().Contains(name))
                key.SetValue(WrittenOrder, Written().Concat(new[] { name }).ToArray());
        }

        public void DeleteValue(string name)
        {
            key.DeleteValue(name);
            key.SetValue(WrittenOrder, Written().Where(n => n != name).ToArray());
        }

        string[] Written()
        {
            return key.GetValue(WrittenOrder) as string[] ?? new string[0];
        }

        /// <summary>In the order they were written; names written otherwise come last.</summary>
        public string[] GetValueNames()
        {
            string[] written = Written();
            return key.GetValueNames().Where(n => n != WrittenOrder).OrderBy(n => Array.IndexOf(written, n) < 0 ? int.MaxValue : Array.IndexOf(written, n)).ToArray();
        }

        public RegistryValueKind GetValueKind(string name)
        {
            return key.GetValueKind(name);
        }

        public void Close()
        {
            key.Close();
        }

        public void Dispose()
        {
            key.Close();
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class HostApplicationServices
    {
        static readonly HostApplicationServices current = new HostApplicationServices();

        public static HostApplicationServices Current { get { return current; } }

        public static Database WorkingDatabase
        {
            get
            {
                var doc = ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                return doc == null ? null : doc.Database;
            }
        }

        public string UserRegistryProductRootKey { get { return @"Software\CadHost\R1"; } }
        public string MachineRegistryProductRootKey { get { return @"Software\CadHost\R1:409"; } }
    }
}
