using System;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Markup;

using Autodesk.Windows;

namespace Autodesk.AutoCAD.Internal.Windows
{
    /// <summary>
    /// Specifies the loader for content to be displayed in a ToolTip.
    /// </summary>
    public class ToolTipContentSource
    {
        private System.Uri mUriSource;
        private Collection<System.Uri> mAdditionalUriSources;
        private string mSourceKey;

        private static Dictionary<Uri, ResourceDictionary> mUriToResourceDictionaryMap;

        /// <summary>
        /// Gets or sets the URI location of the XAML file to extract content from.
        /// </summary>
        public Uri UriSource
        {
            get { return mUriSource; }
            set { mUriSource = value; }
        }

        /// <summary>
        /// Gets or sets URIs of additional XAML files to search for resources.
        /// </summary>
        public Collection<Uri> AdditionalUriSources
        {
            get { return mAdditionalUriSources; }
            set { mAdditionalUriSources = value; }
        }

        /// <summary>
        /// Gets or sets the key of the resource in the XAML file to create a ToolTip from.
        /// </summary>
        public string SourceKey
        {
            get { return mSourceKey; }
            set { mSourceKey = value; }
        }

        /// <summary>
        /// Returns the content to be displayed in a ToolTip.
        /// </summary>
        /// <returns></returns>
        public object LoadContent()
        {
            // Search order is UriSource first, then each additional source in collection order;
            // the first dictionary holding SourceKey wins.
            object toolTip = null;

            toolTip = LoadContent(UriSource);
            if (toolTip != null)
                return toolTip;

            Collection<Uri> sources = AdditionalUriSources;

            if (sources != null)
            {
                foreach (Uri uri in sources)
                {
                    toolTip = LoadContent(uri);

                    if (toolTip != null)
                        return toolTip;
                }
            }

            return null;
        }

        private object LoadContent(System.Uri source)
        {
            if (source == null)
                return null;

            //this key is guaranteed to be in the dictionary only
            //once, the below code will ensure this.

            ResourceDictionary resourceDictionary = null;

            // Dictionaries are cached per Uri across all instances, so each XAML file is parsed
            // once per process and only successful loads are stored.
            if (mUriToResourceDictionaryMap != null)
                mUriToResourceDictionaryMap.TryGetValue(source, out resourceDictionary);

            if (resourceDictionary == null)
            {
                try
                {
                    object o = null;

                    // Absolute file paths are parsed loosely with XamlReader, with DTD processing
                    // prohibited; pack or relative URIs go through the WPF component loader
                    // instead.
                    if (source.IsAbsoluteUri && source.IsFile)
                    {
                        XmlTextReader xmlReader = new XmlTextReader(source.AbsoluteUri);
                        xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                        o = XamlReader.Load(xmlReader);
                    }
                    else
                    {
                        o = Application.LoadComponent(source);
                    }

                    resourceDictionary = o as ResourceDictionary;

                    // A file whose root is not a ResourceDictionary is not cached, so it is parsed
                    // again on every request.
                    if (resourceDictionary == null)
                        return null;

                    if (mUriToResourceDictionaryMap == null)
                        mUriToResourceDictionaryMap = new Dictionary<Uri, ResourceDictionary>();

                    // Add would throw on a duplicate key; reaching here requires a cache miss, and
                    // any exception falls into the empty catch, so a failure just yields null.
                    mUriToResourceDictionaryMap.Add(source, resourceDictionary);
                }
                catch //Something happened while loading XAML... (Missing file, parsing error...)
                {
                }
            }

            if (resourceDictionary == null)
                return null;

            // A null or empty SourceKey, or a key absent from this dictionary, returns null, which
            // lets the caller try the next source.
            if (!String.IsNullOrEmpty(SourceKey) && resourceDictionary.Contains(SourceKey))
            {
                return resourceDictionary[SourceKey];
            }

            return null;
        }
    }

    /// <summary>
    /// Utility class for managing the creation of ToolTips that are
    /// to be displayed in the Ribbon.
    /// </summary>
    public class ToolTipUtil
    {
        /// <summary>
        /// Loads the tooltip content identified by uriKey.
        /// </summary>
        /// <param name="uriSource">The UriSource.</param>
        /// <param name="uriKey">The UriKey.</param>
        /// <returns>The loaded content, or null.</returns>
        public static object LoadToolTipFromUriKey(string uriSource, string uriKey)
        {
            if (String.IsNullOrEmpty(uriKey))
                return null;

            ToolTipContentSource ttcp = new ToolTipContentSource();

            // Default sources are always searched after the explicit uriSource, so a key can be
            // found there even when uriSource is empty.
            ttcp.AdditionalUriSources = RibbonData.GetDefaultToolTipContentSources();
            if (!String.IsNullOrEmpty(uriSource))
                ttcp.UriSource = new System.Uri(uriSource, UriKind.RelativeOrAbsolute);

            ttcp.SourceKey = uriKey;

            return ttcp.LoadContent();
        }

        /// <summary>
        /// Create a new Autodesk.Windows.RibbonToolTip
        /// </summary>
        /// <param name="toolTipData">The ToolTipData used by RibbonItem.ToolTip.</param>
        /// <returns></returns>
        public static RibbonToolTip CreateToolTip(CommandToolTipData toolTipData)
        {
            if (toolTipData == null)
                return null;

            object customContent = null;

            // Load failures are swallowed so a bad extended-content reference still produces a
            // basic tooltip.
            try
            {
                customContent = LoadToolTipFromUriKey(toolTipData.ExtendedContentSource, toolTipData.ExtendedContentKey);
            }
            catch { }

            // When the resource is already a RibbonToolTip it is used as the tooltip itself; any
            // other object, or null, becomes the expanded content of a new one.
            RibbonToolTip retVal = customContent as RibbonToolTip;

            if (retVal == null)
            {
                retVal = new RibbonToolTip();
                retVal.ExpandedContent = customContent;
            }

            // Basic fields are applied even to a tooltip loaded from XAML, overwriting any title
            // or content it declared.
            SetToolTipData(retVal, toolTipData);

            return retVal;
        }

        /// <summary>
        /// Set the custom RibbonToolTip properties based on a ToolTipData object.
        /// </summary>
        /// <param name="tooltip">The RibbonToolTip instance to modify.</param>
        /// <param name="toolTipData">The CommandToolTipData instance to extract the properties from.</param>       
        public static void SetToolTipData(RibbonToolTip tooltip, CommandToolTipData toolTipData)
        {
            if (tooltip == null || toolTipData == null)
                return;

            tooltip.Title = toolTipData.Title;
            // Empty strings become null so the ribbon tooltip omits that section rather than
            // showing an empty line.
            tooltip.Command = (String.IsNullOrEmpty(toolTipData.CLICommand)) ? null : toolTipData.CLICommand;
            tooltip.Content = (String.IsNullOrEmpty(toolTipData.BasicContent)) ? null : toolTipData.BasicContent;
            tooltip.Shortcut = (String.IsNullOrEmpty(toolTipData.Shortcut)) ? null : toolTipData.Shortcut;
            tooltip.CustomContent = (String.IsNullOrEmpty(toolTipData.UserTag)) ? null : toolTipData.UserTag;
            tooltip.IsHelpEnabled = toolTipData.EnableHelp;

            if (!String.IsNullOrEmpty(toolTipData.HelpSource))
                tooltip.HelpSource = new System.Uri(toolTipData.HelpSource, UriKind.RelativeOrAbsolute);
            tooltip.HelpTopic = toolTipData.HelpTopic;

            // When no topic is given, the topic is derived from the command macro.
            if (String.IsNullOrEmpty(tooltip.HelpTopic))
            {
                tooltip.HelpTopic = Autodesk.AutoCAD.Windows.HelpInformation.GetTopicFromMacro(toolTipData.Macro);
            }
        }

        /// <summary>
        /// Returns the CommandToolTipData from a RibbonCommandItem.
        /// </summary>
        /// <param name="cmdItem">Object to retrieve tooltip data from.</param>
        /// <returns></returns>
        public static CommandToolTipData GetToolTipData(RibbonCommandItem cmdItem)
        {
            if (cmdItem == null)
                return null;

            // The Tag holds either a RibbonMenuMacro that wraps the data or the CommandToolTipData
            // itself; any other tag gives null.
            if (cmdItem.Tag is RibbonMenuMacro)
                return ((RibbonMenuMacro)(cmdItem.Tag)).ToolTipData;

            return (cmdItem.Tag as CommandToolTipData);
        }

        /// <summary>
        /// Construct the UriKey object, or return null, if we do not have enough data, to construct this object.
        /// </summary>
        /// <param name="tooltipData">The ToolTip data to extract the UriKey properties from.</param>
        /// <returns>The Uri key.</returns>
        public static UriKey CreateUriKey(CommandToolTipData tooltipData)
        {
            if (tooltipData == null)
                return null;

            // Without a content key there is nothing to look up, so null signals no extended
            // content; a missing source alone still yields a key with a null Uri.
            if (string.IsNullOrEmpty(tooltipData.ExtendedContentKey))
                return null;

            Uri sourceUri = null;

            if (!string.IsNullOrEmpty(tooltipData.ExtendedContentSource))
                sourceUri = new System.Uri(tooltipData.ExtendedContentSource, UriKind.RelativeOrAbsolute);

            return new UriKey(sourceUri, tooltipData.ExtendedContentKey);
        }        
    }
}
