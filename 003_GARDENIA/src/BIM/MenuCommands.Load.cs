/*
 * Finds and starts an external cut/fill program whose path is recorded in a text file under the
 * common application data folder. It also keeps CUTFILL running against the active drawing through
 * AutoCAD document events. The CUTFILL command removes and then re-adds its activated and
 * destroyed handlers before calling CUTFILL once itself. The handlers call CUTFILL again when
 * another document becomes active, or when a document closes and others remain. The _BIM handlers
 * follow the same pattern but call GARDENIA_BIM.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        #region Load
        /// <summary>
        /// Returns the first non-empty line of the first InstalledPath.txt found under
        /// ProgramData\CS. It returns an empty string when that file, a usable line or the file it
        /// names is missing. ReadLine returns null at the end of the file, which ends the loop, so
        /// a file of only blank lines gives an empty result.
        /// </summary>
        public string AECCUTFILL()
        {
            string installedPath = "";
            System.IO.DirectoryInfo programDataDir = new System.IO.DirectoryInfo(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\CS");

            if (GetFilePath(programDataDir) != "")
            {
                installedPath = GetFilePath(programDataDir);

                using (System.IO.StreamReader sr = new System.IO.StreamReader(installedPath))
                {
                    installedPath = "";
                    do
                    {
                        installedPath = sr.ReadLine();
                    } while (installedPath == "");
                }

                if (installedPath == null || !new System.IO.FileInfo(installedPath).Exists)
                    installedPath = "";
            }

            return installedPath;
        }

        /// <summary>
        /// Searches depth first: the file in di itself wins over any subfolder, and subfolders are
        /// searched in GetDirectories order, returning the first hit. A missing folder or no match
        /// gives an empty string.
        /// </summary>
        private static string GetFilePath(System.IO.DirectoryInfo di)
        {
            string filePath = "";

            if (di.Exists)
            {
                foreach (System.IO.FileInfo fi in di.GetFiles("InstalledPath.txt"))
                {
                    if (fi.Name == "InstalledPath.txt")
                    {
                        filePath = fi.FullName;
                        return filePath;
                    }
                }

                foreach (System.IO.DirectoryInfo subDir in di.GetDirectories())
                {
                    filePath = GetFilePath(subDir);
                    if (filePath.Length > 0)
                        return filePath;
                }
            }

            return filePath;
        }

        [CommandMethod("GARDENIACutFillAPP")]
        public void GARDENIACutFillAPP()
        {
            string AECCUTFILLAPP = AECCUTFILL();
            // Nothing is started when AECCUTFILL returns an empty string.
            if (AECCUTFILLAPP.Length > 0)
                System.Diagnostics.Process.Start(AECCUTFILLAPP);
        }
        [CommandMethod("CUTFILL")]
        public void Load()
        {
            DocumentCollection acDocMgr =
                                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager;

            // The handlers of an earlier run are removed first, so each event calls CUTFILL once.
            acDocMgr.DocumentActivated -= acDocMgr_DocumentActivated;
            acDocMgr.DocumentDestroyed -= acDocMgr_DocumentDestroyed;
            acDocMgr.DocumentActivated +=
                new DocumentCollectionEventHandler(acDocMgr_DocumentActivated);

            acDocMgr.DocumentDestroyed +=
                new DocumentDestroyedEventHandler(acDocMgr_DocumentDestroyed);

            CUTFILL();
        }

        /// <summary>
        /// Every exception is swallowed, so a failure in CUTFILL never reaches AutoCAD's event
        /// dispatch. The Count check keeps CUTFILL from running after the last document closes.
        /// </summary>
        private void acDocMgr_DocumentDestroyed(object sender,
                                            DocumentDestroyedEventArgs e)
        {
            try
            {
                DocumentCollection acDocMgr =
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager;

                {
                    if (acDocMgr.Count > 0)
                        CUTFILL();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same as acDocMgr_DocumentDestroyed, calling GARDENIA_BIM when documents remain.
        /// </summary>
        private void acDocMgr_DocumentDestroyed_BIM(object sender,
                                            DocumentDestroyedEventArgs e)
        {
            try
            {
                DocumentCollection acDocMgr =
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager;

                {
                    if (acDocMgr.Count > 0)
                        GARDENIA_BIM();
                }
            }
            catch
            {
            }
        }

        private void acDocMgr_DocumentActivated(object sender,
                                        DocumentCollectionEventArgs e)
        {
            try
            {
                // With no drawing bound yet, CUTFILL runs at once. Otherwise it runs only when the
                // newly active document's name differs from ThisDrawing's full name, so
                // reactivating the same drawing does nothing.
                if (ThisDrawing == null)
                {
                    CUTFILL();
                    return;
                }

                if (ThisDrawing.FullName !=
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name)
                    CUTFILL();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same checks as acDocMgr_DocumentActivated, calling GARDENIA_BIM instead.
        /// </summary>
        private void acDocMgr_DocumentActivated_BIM(object sender,
                                        DocumentCollectionEventArgs e)
        {
            try
            {
                if (ThisDrawing == null)
                {
                    GARDENIA_BIM();
                    return;
                }

                if (ThisDrawing.FullName !=
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name)
                    GARDENIA_BIM();
            }
            catch
            {
            }
        }
        private void trustedLocations()
        {
        }
        #endregion
    }
}
