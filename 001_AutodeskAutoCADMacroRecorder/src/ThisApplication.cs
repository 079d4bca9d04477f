/*
 * Ties the recorder to AutoCAD's extension load and unload: loading creates the recorder services,
 * and unloading saves the macro list to the registry.
 */
#region namespaces

using System.Linq.Expressions;
using System.Runtime.Serialization.Formatters.Binary;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal;
using AutoCAD;
using Autodesk.AutoCAD.EditorInput;
using AutoCAD;

using Autodesk.AutoCAD.Geometry;
using GlobalDocumentObject = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using SM = Autodesk.AutoCAD.ApplicationServices.Core.SystemObjects;
#endregion

namespace Autodesk.AutoCAD.MacroRecorder
{
    public class ThisApplication : IExtensionApplication
    {
        void IExtensionApplication.Initialize()
        {
            // The instance is fetched so that the services exist as soon as the extension loads.
            RecorderServices recSvr = RecorderServices.Instance();
        }

        void IExtensionApplication.Terminate()
        {
            MacroManager mac = (MacroManager)RecorderServices.Instance().Macros;
            mac.UpdateRegistry();
        }
    }
}
