/*
 * Holds quick access toolbars keyed by string; MergeAndOverwrite copies another dictionary in,
 * replacing matching keys, and CleanUp removes entries with null values.
 */
using Autodesk.AutoCAD.Customization;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Autodesk.AutoCAD.Internal.Windows
{
	internal class WorkspaceQuickAccessToolbarDictionary : Dictionary<string, WorkspaceQuickAccessToolbar>
	{
        public void MergeAndOverwrite(WorkspaceQuickAccessToolbarDictionary dict)
        {
            foreach (KeyValuePair<string, WorkspaceQuickAccessToolbar> pair in dict)
            {
                // The indexer adds missing keys and overwrites existing ones, so the incoming
                // value wins on duplicates.
                this[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Remove the empty value from the dictionary
        /// </summary>
        public void CleanUp()
        {
            // Keys are collected first because removing entries while enumerating a Dictionary
            // throws.
            StringCollection removeList = new StringCollection();

            foreach (KeyValuePair<string, WorkspaceQuickAccessToolbar> pair in this)
            {
                if (null == pair.Value)
                {
                    removeList.Add(pair.Key);
                }
            }

            foreach (string k in removeList)
            {
                this.Remove(k);
            }
        }
    }
}
