using System;
using System.Windows.Media;
using System.Collections.Generic;
using Autodesk.Windows;
using Autodesk.AutoCAD.Runtime;
using System.Xml;
using System.Windows.Markup;
using x = Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCAD.Internal.Windows
{
    #region - AppMenu Utilities -
    /// <summary>
    /// AppMenu utilities class.
    /// </summary>
    internal static class AppMenuUtilities
    {
        #region - Recent document helpers -

        /// <summary>
        /// Finds the recent document by the full file path.
        /// </summary>
        /// <param name="strFullDocName">The file path of the document to find in the Application recent document list.</param>
        /// <returns></returns>
        public static RecentDocument FindRecentDocument(string strFullDocName)
        {
            // Compares paths with exact, case-sensitive string equality, so a path differing only
            // in case or separators is not matched.
            foreach (RecentDocument doc in Application.RecentDocuments)
            {
                if (doc.Path == strFullDocName)
                    return doc;
            }

            // Null means the path is not in the recent list; callers must check for it.
            return null;
        }

        #endregion

        #region - File icon helpers -

        /// <summary>
        /// Cache keyed by extension plus "_small" or "_large", e.g. ".dwg_small"; entries are never
        /// removed and a miss is not cached, so a failed lookup retries the registry each time.
        /// </summary>
        private static Dictionary<string, ImageSource> mFileImages = new Dictionary<string, ImageSource>();

        /// <summary>
        /// Retrieves the file icon from registry for a specified file extension and the icon size.
        /// </summary>
        /// <param name="strExt">The file extension.</param>
        /// <param name="bSmallIcon">if set to <c>true</c> retrieves a small icon.</param>
        /// <returns></returns>
        public static ImageSource GetFileImage(string strExt, bool bSmallIcon)
        {
            string strSmallKey = strExt + "_small";
            string strLargeKey = strExt + "_large";
            string strKey = bSmallIcon ? strSmallKey : strLargeKey;

            ImageSource img = null;
            if (mFileImages.TryGetValue(strKey, out img))
                return img;

            // Look up file icon from registry
            string strIconPath = null;

            // The extension key's default value names a file type, whose DefaultIcon default value
            // gives "file,index" or a bare file path.
            RegistryKey rk = Autodesk.AutoCAD.Runtime.Registry.ClassesRoot.OpenSubKey(strExt);
            if (rk != null && rk.GetValue(string.Empty) != null)
            {
                string strType = rk.GetValue(string.Empty).ToString();
                if (strType != string.Empty)
                {
                    rk = Autodesk.AutoCAD.Runtime.Registry.ClassesRoot.OpenSubKey(strType);

                    if (rk != null)
                    {
                        rk = rk.OpenSubKey(@"DefaultIcon");

                        if (rk != null && rk.GetValue(string.Empty) != null)
                            strIconPath = rk.GetValue(string.Empty).ToString();
                    }
                }
            }

            // No icon found just use shell file icon by default
            if (string.IsNullOrEmpty(strIconPath))
            {
                // Fallback icon spec in the same "file,index" form, so the parsing below handles
                // it too.
                strIconPath = Environment.SystemDirectory + @"\shell32.dll,0";
            }

            // Splits at the last comma, so a path that itself holds a comma still parses, e.g.
            // "C:\a,b\x.dll,3" gives file "C:\a,b\x.dll" and index 3.
            int nIndex = strIconPath.LastIndexOf(',');
            int nIconResource = 0;
            string strIconFile = null;
            bool bHasIconResource = false;
            if (nIndex != -1)
            {
                string strIndex = strIconPath.Substring(nIndex + 1);
                // A non-numeric tail leaves bHasIconResource false and the whole string is handed
                // to ExtractIcon as a file path.
                if (Int32.TryParse(strIndex, out nIconResource))
                {
                    bHasIconResource = true;
                    strIconFile = strIconPath.Substring(0, nIndex);
                }
            }

            string shellIconFile = Environment.SystemDirectory + @"\shell32.dll";
            int shellIconResource = 0;

            // If we don't have an icon resource in the format of iconfile,resource
            // then we try to get the icons from ExtractIcon.
            if (!bHasIconResource)
            {
                try
                {
                    // NOTE: This function gets only the first icon in a file
                    //       If the file has multiple icons in it to change
                    //       them we need to call ExtractIconEx
                    IntPtr hIcon = NativeMethods.ExtractIcon(IntPtr.Zero, strIconPath, 0);

                    // ExtractIcon yields one size only, so the same image is stored under both
                    // keys without overwriting an existing entry.
                    img = ConvertIconToImageSource(hIcon);
                    if (img != null)
                    {
                        // Since we didn't parse out a resource and we only
                        // have 1 icon then just set the small and large icon to the same.
                        if (!mFileImages.ContainsKey(strSmallKey))
                            mFileImages[strSmallKey] = img;

                        if (!mFileImages.ContainsKey(strLargeKey))
                            mFileImages[strLargeKey] = img;

                        return img;
                    }
                }
                catch{}

                // If we didn't get an icon or an exception was thrown
                // then we'll try extracting the icon using ExtractIconEx
                // in case more than 1 icon is in the resource.
                strIconFile = shellIconFile;
                // Even after ExtractIcon fails, falls back to the shell icon rather than the
                // registry file, so a bare path without an index never gets its own icon through
                // ExtractIconEx.
                nIconResource = shellIconResource;
            }

            try
            {
                IntPtr[] arIconsSmall = new IntPtr[1];
                IntPtr[] arIconsLarge = new IntPtr[1];
                // Asks for one icon at the given index, filling one large and one small handle; a
                // result of zero or less means nothing was extracted.
                int nIconsExtracted = NativeMethods.ExtractIconEx(strIconFile, nIconResource, arIconsLarge, arIconsSmall, 1);
                if (nIconsExtracted <= 0)
                {
                    // Retries with the shell icon when the registry file or index yields no icon.
                    nIconsExtracted = NativeMethods.ExtractIconEx(Environment.SystemDirectory + @"\shell32.dll", shellIconResource, arIconsLarge, arIconsSmall, 1);
                }
                if (nIconsExtracted > 0)
                {
                    ImageSource sSmall = ConvertIconToImageSource(arIconsSmall[0]);
                    ImageSource sLarge = ConvertIconToImageSource(arIconsLarge[0]);

                    if (sSmall != null)
                        mFileImages[strSmallKey] = sSmall;

                    if (sLarge != null)
                        mFileImages[strLargeKey] = sLarge;

                    // return the requested icon size
                    if (mFileImages.TryGetValue(strKey, out img))
                        return img;
                }
            }
            catch {}

            // Null on total failure; callers must cope with having no image.
            return null;
        }

        /// <summary>
        /// Converts the icon handle to image source.
        /// </summary>
        /// <param name="hIcon">The icon handle.</param>
        /// <returns></returns>
        private static ImageSource ConvertIconToImageSource(IntPtr hIcon)
        {
            if (hIcon == IntPtr.Zero)
                return null;

            ImageSource sResultImage = null;

            try
            {
                // The handle is destroyed only after a successful conversion; if conversion
                // throws, the handle is not released.
                sResultImage = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(hIcon, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                NativeMethods.DestroyIcon(hIcon);
            }
            catch {}

            return sResultImage;
        }

        #endregion

        #region - Resource string helpers -

        /// <summary>
        /// Parses a resource identifier string and returns the corresponding resource string value or converts to object from xaml.
        /// </summary>
        /// <param name="sText">The resource text.</param>
        /// <returns></returns>
        public static object ParseResourceString(string sText)
        {
            // Only the empty string returns null here; a null argument would throw at Contains
            // further down.
            if (sText == string.Empty)
                return null;

            object sResult = null;
            Uri uriResult;

            // Check for an app resource string
            if (Uri.TryCreate(sText, UriKind.RelativeOrAbsolute, out uriResult))
            {
                try
                {
                    sResult = null;

                    if (uriResult.IsAbsoluteUri && uriResult.IsFile)
                    {
                        XmlTextReader rdr = new XmlTextReader(uriResult.AbsoluteUri);
                        // No resolver, so the XAML file cannot pull in external entities or DTDs.
                        rdr.XmlResolver = null;
                        sResult = XamlReader.Load(rdr);
                    }
                    else
                    {
                        sResult = System.Windows.Application.LoadComponent(uriResult);
                    }

                    if (sResult != null)
                        return sResult;
                }
                catch (System.Exception)
                {
                    return null;
                }
            }
            
            // Check for a resource string in format: path,resouceId
            // Example: c:\autocad\acad.exe,160
            if (sText.Contains(","))
            {
                int nIndex = sText.LastIndexOf(',');

                // Nothing after comma return input string
                if (nIndex >= (sText.Length - 1))
                    return sText;

                string strFilePath = sText.Substring(0, nIndex);
                string strResIndex = sText.Substring(nIndex + 1);

                // Index not valid return input string
                int nIndexRes;
                if (!Int32.TryParse(strResIndex, out nIndexRes))
                    return sText;

                IntPtr hLib = IntPtr.Zero;
                bool bResStringLoaded = false;
                string sResourceString = string.Empty;
                try
                {
                    // The module is loaded only to read its string table and is always freed in
                    // finally, even after LoadString throws.
                    hLib = NativeMethods.LoadLibrary(strFilePath);
                    if (hLib != IntPtr.Zero)
                    {
                        // Strings longer than 2047 characters are truncated by LoadString.
                        int nBufferSize = 2048;
                        var lpBuffer = new System.Text.StringBuilder(nBufferSize);
                        int nRetCode = NativeMethods.LoadString(hLib, nIndexRes, lpBuffer, nBufferSize);
                        // A return of zero means no string with that id, so the original text is
                        // returned instead.
                        if (nRetCode > 0)
                        {
                            bResStringLoaded = true;
                            sResourceString = lpBuffer.ToString();
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    if(hLib != IntPtr.Zero)
                        NativeMethods.FreeLibrary(hLib);
                }

                if (bResStringLoaded)
                    return sResourceString;
            }

            return sText;
        }

        #endregion

        #region - Application menu customization loading -

        /// <summary>
        /// Gets the application menu reg key for the current profile
        /// </summary>
        /// <param name="writable">True if the key needs to be writable</param>
        /// <returns>The appmenu registry key</returns>
        public static RegistryKey GetAppMenuKey(bool writable)
        {
            // The key is per-user and per current profile, e.g.
            // "<root>\Profiles\<CPROFILE>\Application Menu".
            string strRootKey = HostApplicationServices.Current.UserRegistryProductRootKey;
            string strProfileName = Convert.ToString(Application.GetSystemVariable("CPROFILE"));
            strRootKey += @"\Profiles\" + strProfileName + @"\Application Menu";

            RegistryKey appMenuKey = null;
            // Writable access creates the key if absent; read-only access returns null when the
            // key does not exist.
            if (writable)
                appMenuKey = Autodesk.AutoCAD.Runtime.Registry.CurrentUser.CreateSubKey(strRootKey);
            else
                appMenuKey = Autodesk.AutoCAD.Runtime.Registry.CurrentUser.OpenSubKey(strRootKey);

            return appMenuKey;
        }

        private static ApplicationMenuItem FindMenuItem(RibbonItemCollection menuItems, string Id)
        {
            int findItemIndex = FindMenuItemIndex(menuItems, Id);
            if (findItemIndex != -1)
                return menuItems[findItemIndex] as ApplicationMenuItem;

            return null;
        }

        /// <summary>
        /// Linear search by Id; the first match wins when Ids repeat.
        /// </summary>
        private static int FindMenuItemIndex(RibbonItemCollection menuItems, string Id)
        {
            for (int i = 0; i < menuItems.Count; i++)
            {
                if (menuItems[i].Id == Id)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Loads the registered third party application menu extensions
        /// </summary>
        /// <param name="currentItems">Current array of ribbon items</param>
        /// <param name="keyParent">The reg key parent to start at</param>
        public static void LoadThirdPartyMenuItems(RibbonItemCollection currentItems, RegistryKey keyParent)
        {
            if (currentItems == null)
                return;

            if (keyParent == null)
                return;

            // Each subkey name becomes a menu item Id; an item with that Id already present is
            // reused, so loading twice adds no duplicates, and its own subkeys are merged into it
            // recursively.
            string[] subKeys = keyParent.GetSubKeyNames();
            foreach (string subKey in subKeys)
            {
                ApplicationMenuItem menuItem = FindMenuItem(currentItems, subKey);
                if (menuItem == null)
                    menuItem = CreateThirdPartyMenuItem(currentItems, keyParent, subKey);

                // If the menu item was created then
                // look for subitems
                if (menuItem != null)
                    LoadThirdPartyMenuItems(menuItem.Items, keyParent.OpenSubKey(subKey));
            }
        }

        /// <summary>
        /// Creates a menu item for third party applications from the input registry data
        /// </summary>
        /// <param name="currentItems">Items collection for the parent of the item being created</param>
        /// <param name="keyParent">The parent registry key for the item</param>
        /// <param name="sKeyName">Name of the registry key containing the registry data for the item</param>
        /// <returns></returns>
        private static ApplicationMenuItem CreateThirdPartyMenuItem(RibbonItemCollection currentItems, RegistryKey keyParent, string sKeyName)
        {
            if (currentItems == null)
                return null;

            if (keyParent == null)
                return null;

            ApplicationMenuItem amit;
            string insertBefore = string.Empty;
            string insertAfter = string.Empty;
            string imagePath = string.Empty;
            string separator = string.Empty;
            string displayText = string.Empty;
            string commandMacro = string.Empty;
            string keyTip = string.Empty;
            string tooltip = string.Empty;
            string description = string.Empty;
            string helpSource = string.Empty;
            string helpTopic = string.Empty;

            // Assumes the subkey still exists; a key deleted between enumeration and this call
            // makes menuItemKey null and throws below.
            RegistryKey menuItemKey = keyParent.OpenSubKey(sKeyName);
            object value = menuItemKey.GetValue("InsertBefore");
            // Values of a non-string registry type become null through "as string", not the empty
            // default.
            if (value != null)
                insertBefore = value as string;

            value = menuItemKey.GetValue("InsertAfter");
            if (value != null)
                insertAfter = value as string;

            value = menuItemKey.GetValue("Image");
            if (value != null)
                imagePath = value as string;

            value = menuItemKey.GetValue("Separator");
            if (value != null)
                separator = value as string;

            value = menuItemKey.GetValue("Text");
            if (value != null)
                displayText = value as string;

            value = menuItemKey.GetValue("Command");
            if (value != null)
                commandMacro = value as string;

            value = menuItemKey.GetValue("KeyTip");
            if (value != null)
                keyTip = value as string;

            value = menuItemKey.GetValue("Tooltip");
            if (value != null)
                tooltip = value as string;

            value = menuItemKey.GetValue("Description");
            if (value != null)
                description = value as string;

            value = menuItemKey.GetValue("HelpSource");
            if (value != null)
                helpSource = value as string;

            value = menuItemKey.GetValue("HelpTopic");
            if (value != null)
                helpTopic = value as string;

            // Don't add the item if it has no command AND no subitems
            if (menuItemKey.GetSubKeyNames().Length == 0 && commandMacro == string.Empty)
                return null;

            amit = new ApplicationMenuItem();

            amit.Id = sKeyName;

            if (imagePath != string.Empty)
            {
                try
                {
                    // The image path must be an absolute URI; a bad path or load failure leaves
                    // the item without an image.
                    amit.LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(imagePath));
                }
                catch (System.Exception)
                { 
                }
            }

            value = ParseResourceString(displayText);
            // ParseResourceString may return a XAML object; the item's Text always falls back to
            // the raw registry text when the result is not a string.
            amit.Text = value as string;
            if (amit.Text == null)
                amit.Text = displayText;

            amit.CommandParameter = commandMacro;

            if (!string.IsNullOrEmpty(tooltip))
                amit.ToolTip = ParseResourceString(tooltip);

            // Tooltip is enabled only when a non-empty tooltip value resolved to something
            // non-null.
            amit.IsToolTipEnabled = (amit.ToolTip != null);

            value = ParseResourceString(description);
            amit.Description = value as string;
            if (amit.Description == null)
                amit.Description = description;

            if (!string.IsNullOrEmpty(helpSource))
                amit.HelpSource = new Uri(helpSource, UriKind.RelativeOrAbsolute);

            amit.HelpTopic = helpTopic;

            amit.KeyTip = keyTip;

            // An item with both its own command and children is shown as a split item.
            if (commandMacro != string.Empty && menuItemKey.GetSubKeyNames().Length > 0)
                amit.IsSplit = true;

            // InsertBefore takes precedence over InsertAfter; an unknown anchor Id appends the
            // item at the end.
            if (insertBefore != string.Empty)
            {
                int index = FindMenuItemIndex(currentItems, insertBefore);
                if (index == -1)
                    currentItems.Add(amit);
                else
                    currentItems.Insert(index, amit);
            }
            else if (insertAfter != string.Empty)
            {
                int index = FindMenuItemIndex(currentItems, insertAfter);
                if (index == -1)
                    currentItems.Add(amit);
                else
                    currentItems.Insert(index + 1, amit);
            }
            else
            {
                currentItems.Add(amit);
            }

            if (separator != string.Empty)
            {
                // Looks the item up again because the insert position varies; the separator goes
                // right after or right before it, and any other value adds none.
                int insertLocation = FindMenuItemIndex(currentItems, amit.Id);
                if (insertLocation >= 0)
                {
                    if (separator == "After")
                        currentItems.Insert(insertLocation + 1, new RibbonSeparator());
                    else if (separator == "Before")
                        currentItems.Insert(insertLocation, new RibbonSeparator());
                }
            }

            return amit;
        }

        #endregion
    }
    #endregion
}
