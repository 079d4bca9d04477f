using System;
using System.Collections.Generic;
using Autodesk.Windows;

using ADRibbonItem = Autodesk.AutoCAD.Customization.RibbonItem;
using ADRibbonPanelSource = Autodesk.AutoCAD.Customization.RibbonPanelSource;
using MenuMacro = Autodesk.AutoCAD.Customization.MenuMacro;
using RibbonCommandButton = Autodesk.AutoCAD.Ribbon.RibbonCommandButton;

namespace Autodesk.AutoCAD.Internal.Windows
{
    /// <summary>
    /// What resolving a customization element needs: its menu group and file, and where its command
    /// macros come from (the menu group, or a given set of macros).
    /// </summary>
    internal class ResolveReferencesData
    {
        public ResolveReferencesData(string menuGroupName, string fileName, MenuGroupData menuGroupData, bool fromApi)
        {
            MenuGroupName = menuGroupName;
            FileName = fileName;
            MenuGroupData = menuGroupData;
            FromApi = fromApi;
        }

        public ResolveReferencesData(string menuGroupName, string fileName, Dictionary<string, MenuMacro> menuMacros, bool fromApi)
        {
            MenuGroupName = menuGroupName;
            FileName = fileName;
            MenuMacros = menuMacros;
            FromApi = fromApi;
        }

        public string MenuGroupName { get; private set; }

        public string FileName { get; private set; }

        public MenuGroupData MenuGroupData { get; private set; }

        public Dictionary<string, MenuMacro> MenuMacros { get; private set; }

        public bool FromApi { get; private set; }

        /// <summary>
        /// The macro with this element id: a ribbon macro of the menu group, or a given macro.
        /// </summary>
        public object GetMacro(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            if (MenuGroupData != null)
            {
                return MenuGroupData.GetMenuMacro(id);
            }
            MenuMacro macro;
            if (MenuMacros != null && MenuMacros.TryGetValue(id, out macro))
            {
                return macro;
            }
            return null;
        }
    }

    /// <summary>
    /// Turns customization elements into ribbon items: command buttons get their macro, controls
    /// come from the ribbon control resources, rows, fold panels and split buttons bring their
    /// items. Tooltips of command items are made from their macro when first needed.
    /// </summary>
    internal static class ResolveContent
    {
        internal static void ComponentManager_ToolTipOpened(object sender, EventArgs e)
        {
            SetToolTip(sender as RibbonCommandItem);
        }

        internal static void ComponentManager_ItemInitialized(object sender, RibbonItemEventArgs e)
        {
            SetToolTip(e.Item as RibbonCommandItem);
        }

        static void SetToolTip(RibbonCommandItem item)
        {
            if (item == null || item.ToolTip != null)
            {
                return;
            }
            CommandToolTipData data = ToolTipUtil.GetToolTipData(item);
            if (data != null)
            {
                item.ToolTip = ToolTipUtil.CreateToolTip(data);
            }
        }

        internal static RibbonPanelSource Resolve(ADRibbonPanelSource panelSource, ResolveReferencesData data)
        {
            RibbonPanelSource source = new RibbonPanelSource();
            source.Title = panelSource.Name;
            foreach (ADRibbonItem element in panelSource.Items)
            {
                AddResolved(source.Items, element, data);
            }
            if (panelSource.DialogBoxLauncher != null)
            {
                source.DialogLauncher = Resolve(panelSource.DialogBoxLauncher, data) as RibbonCommandItem;
            }
            return source;
        }

        /// <summary>
        /// Adds the item a customization element stands for; a row adds the items it holds.
        /// </summary>
        static void AddResolved(RibbonItemCollection items, ADRibbonItem element, ResolveReferencesData data)
        {
            Autodesk.AutoCAD.Customization.RibbonRow row = element as Autodesk.AutoCAD.Customization.RibbonRow;
            if (row != null)
            {
                foreach (ADRibbonItem child in row.Items)
                {
                    AddResolved(items, child, data);
                }
                return;
            }
            RibbonItem item = Resolve(element, data);
            if (item != null)
            {
                items.Add(item);
            }
        }

        internal static RibbonItem Resolve(ADRibbonItem element, ResolveReferencesData data)
        {
            if (element is Autodesk.AutoCAD.Customization.RibbonCommandButton)
            {
                return CreateCommandButton(((Autodesk.AutoCAD.Customization.RibbonCommandButton)element).MacroID, element, data);
            }
            if (element is Autodesk.AutoCAD.Customization.RibbonDialogBoxLauncher)
            {
                return CreateCommandButton(((Autodesk.AutoCAD.Customization.RibbonDialogBoxLauncher)element).CommandID, element, data);
            }
            if (element is Autodesk.AutoCAD.Customization.RibbonSplitButton)
            {
                RibbonSplitButton splitButton = new RibbonSplitButton();
                splitButton.Id = element.Id;
                foreach (ADRibbonItem child in ((Autodesk.AutoCAD.Customization.RibbonSplitButton)element).Items)
                {
                    AddResolved(splitButton.Items, child, data);
                }
                return splitButton;
            }
            if (element is Autodesk.AutoCAD.Customization.RibbonRowPanel || element is Autodesk.AutoCAD.Customization.RibbonFoldPanel)
            {
                RibbonRowPanel rowPanel = new RibbonRowPanel();
                rowPanel.Id = element.Id;
                IEnumerable<ADRibbonItem> children = element is Autodesk.AutoCAD.Customization.RibbonRowPanel
                    ? ((Autodesk.AutoCAD.Customization.RibbonRowPanel)element).Items
                    : ((Autodesk.AutoCAD.Customization.RibbonFoldPanel)element).Items;
                foreach (ADRibbonItem child in children)
                {
                    AddResolved(rowPanel.Items, child, data);
                }
                return rowPanel;
            }
            // Any other element is a control defined in the ribbon control resources.
            return RibbonContent.GetRibbonControl(element.Id);
        }

        static RibbonItem CreateCommandButton(string macroId, ADRibbonItem element, ResolveReferencesData data)
        {
            object macro = data.GetMacro(macroId);
            if (macro == null)
            {
                return null;
            }
            RibbonCommandButton button = new RibbonCommandButton();
            button.Id = element.Id;
            SetRibbonCommandButton(button, macro, data.MenuGroupName, data.FromApi);
            return button;
        }

        /// <summary>
        /// Gives a command button its macro: a ribbon macro of a menu group, or a customization
        /// macro. The button's UID is the menu group name, by which the ribbon finds the group's
        /// macros again.
        /// </summary>
        internal static void SetRibbonCommandButton(RibbonCommandButton button, object macro, string menuGroupName, bool fromApi)
        {
            button.UID = menuGroupName;
            RibbonMenuMacro ribbonMacro = macro as RibbonMenuMacro;
            if (ribbonMacro != null)
            {
                button.Text = ribbonMacro.Name;
                button.Macro = ribbonMacro.Macro;
                button.MenuMacroId = ribbonMacro.ElementID;
                button.Image = ribbonMacro.SmallImage;
                button.LargeImage = ribbonMacro.LargeImage;
                button.Tag = ribbonMacro;
                return;
            }
            MenuMacro menuMacro = macro as MenuMacro;
            if (menuMacro != null)
            {
                button.Text = menuMacro.Name;
                button.Macro = menuMacro.Command;
                button.MenuMacroId = menuMacro.ElementID;
                button.Tag = new RibbonMenuMacro(menuMacro);
            }
        }
    }
}
