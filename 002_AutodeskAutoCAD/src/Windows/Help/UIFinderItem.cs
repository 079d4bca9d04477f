using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using Autodesk.AutoCAD.Windows;
using Autodesk.Windows;

namespace Autodesk.AutoCAD.Windows.Help
{
    /// <summary>
    /// Something the UI finder found. Showing it draws a rectangle, with a label, over its element
    /// until it is hidden again.
    /// </summary>
    internal abstract class UIFinderItem
    {
        /// <summary>
        /// OK is CanShow: the element can be highlighted.
        /// </summary>
        internal enum DisplayStatus
        {
            CanShow,
            Obscured,
            Invisible,
            OK = CanShow
        }

        private HighlightAdorner m_highlight;

        internal virtual bool IsMe(string sTopic, bool bTopic)
        {
            return false;
        }

        internal abstract DisplayStatus ShowMe();

        internal virtual void HideMe()
        {
            if (m_highlight != null)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(m_highlight.AdornedElement);
                if (layer != null)
                {
                    layer.Remove(m_highlight);
                }
                m_highlight = null;
            }
        }

        protected void ShowMeWith(FrameworkElement element, string label)
        {
            HideMe();
            if (element == null)
            {
                return;
            }
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(element);
            if (layer == null)
            {
                return;
            }
            m_highlight = new HighlightAdorner(element, label);
            layer.Add(m_highlight);
        }

        protected static FrameworkElement FindDataContext<T>(DependencyObject root, Func<T, bool> predicate) where T : class
        {
            return UIFinderSource.FindDataContext<T>(root, predicate);
        }

        private class HighlightAdorner : Adorner
        {
            private readonly string m_label;

            internal HighlightAdorner(UIElement element, string label)
                : base(element)
            {
                m_label = label;
                IsHitTestVisible = false;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                Rect rect = new Rect(AdornedElement.RenderSize);
                drawingContext.DrawRectangle(null, new Pen(Brushes.Red, 2), rect);
                if (!string.IsNullOrEmpty(m_label))
                {
                    FormattedText text = new FormattedText(m_label, System.Globalization.CultureInfo.CurrentUICulture,
                        FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12, Brushes.Red, 1.0);
                    drawingContext.DrawText(text, new Point(rect.Left, rect.Bottom + 2));
                }
            }
        }
    }

    /// <summary>
    /// A message instead of an item: why the topic cannot be shown.
    /// </summary>
    internal class UIFinderErrorItem : UIFinderItem
    {
        internal UIFinderErrorItem(string error)
        {
            Error = error;
        }

        internal string Error { get; private set; }

        internal override DisplayStatus ShowMe()
        {
            return DisplayStatus.Invisible;
        }
    }

    /// <summary>
    /// A ribbon item and the element that shows it.
    /// </summary>
    internal class UIFinderRibbonItem : UIFinderItem
    {
        internal enum RibbonItemLocation
        {
            Panel,
            Floating,
            Pinned_flyout,
            Panel_flyout_nonpin,
            Pin_flyout
        }

        internal UIFinderRibbonItem(FrameworkElement uiItem)
        {
            UIItem = uiItem;
            Item = uiItem == null ? null : uiItem.DataContext as RibbonItem;
            Location = RibbonItemLocation.Panel;
        }

        internal FrameworkElement UIItem { get; private set; }

        internal RibbonItem Item { get; private set; }

        internal RibbonItemLocation Location { get; set; }

        internal override bool IsMe(string sTopic, bool bTopic)
        {
            return Item != null && GetIdOrHelpTopic(Item, bTopic) == sTopic;
        }

        internal virtual bool IsMe(RibbonItem findItem)
        {
            return Item != null && Item == findItem;
        }

        /// <summary>
        /// The element can be highlighted when it is shown and has a size.
        /// </summary>
        internal DisplayStatus CanShow()
        {
            if (UIItem == null || !UIItem.IsVisible)
            {
                return DisplayStatus.Invisible;
            }
            if (UIItem.ActualWidth < 1 || UIItem.ActualHeight < 1)
            {
                return DisplayStatus.Invisible;
            }
            return DisplayStatus.CanShow;
        }

        internal override DisplayStatus ShowMe()
        {
            DisplayStatus status = CanShow();
            if (status == DisplayStatus.OK)
            {
                ShowMeWith(UIItem, null);
            }
            return status;
        }

        /// <summary>
        /// The item's id, or with bTopic its help topic (from its tooltip or the command it runs),
        /// upper case for comparing with the searched topic; null when it has none.
        /// </summary>
        internal static string GetIdOrHelpTopic(RibbonItem item, bool bTopic)
        {
            if (item == null)
            {
                return null;
            }
            string value;
            if (!bTopic)
            {
                value = item.Id;
            }
            else
            {
                RibbonToolTip toolTip = item.ToolTip as RibbonToolTip;
                value = toolTip != null && !string.IsNullOrEmpty(toolTip.HelpTopic) ? toolTip.HelpTopic : item.HelpTopic;
                if (string.IsNullOrEmpty(value))
                {
                    Autodesk.AutoCAD.Ribbon.RibbonCommandButton button = item as Autodesk.AutoCAD.Ribbon.RibbonCommandButton;
                    RibbonCommandItem commandItem = item as RibbonCommandItem;
                    string macro = button != null ? button.Macro : commandItem != null ? commandItem.CommandParameter as string : null;
                    value = HelpInformation.GetTopicFromMacro(macro);
                }
            }
            return string.IsNullOrEmpty(value) ? null : value.ToUpperInvariant();
        }

        static IList<RibbonItem> GetChildren(RibbonItem item)
        {
            if (item is RibbonListButton)
            {
                return ((RibbonListButton)item).Items;
            }
            if (item is RibbonRowPanel)
            {
                return ((RibbonRowPanel)item).Items;
            }
            return null;
        }

        /// <summary>
        /// The first item, among these and the items they hold, with this id or topic.
        /// </summary>
        internal static RibbonItem FindItem(IList<RibbonItem> items, string sTopic, bool bTopic)
        {
            foreach (RibbonItem item in items)
            {
                if (GetIdOrHelpTopic(item, bTopic) == sTopic)
                {
                    return item;
                }
                IList<RibbonItem> children = GetChildren(item);
                if (children != null)
                {
                    RibbonItem found = FindItem(children, sTopic, bTopic);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        internal static bool FindItem(IList<RibbonItem> items, RibbonItem findItem)
        {
            foreach (RibbonItem item in items)
            {
                if (item == findItem)
                {
                    return true;
                }
                IList<RibbonItem> children = GetChildren(item);
                if (children != null && FindItem(children, findItem))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Items shown on a panel itself; separators and the panel break are not.
        /// </summary>
        internal static bool IsNonFlyoutItem(RibbonItem item)
        {
            return !(item is RibbonSeparator) && !(item is RibbonPanelBreak);
        }

        /// <summary>
        /// Collects the elements under root that show a ribbon item.
        /// </summary>
        internal static void LoadRibbonItem(FrameworkElement root, List<UIFinderRibbonItem> items)
        {
            for (int i = 0, count = VisualTreeHelper.GetChildrenCount(root); i < count; i++)
            {
                FrameworkElement child = VisualTreeHelper.GetChild(root, i) as FrameworkElement;
                if (child == null)
                {
                    continue;
                }
                if (child.DataContext is RibbonItem && child.DataContext != root.DataContext)
                {
                    items.Add(new UIFinderRibbonItem(child));
                }
                else
                {
                    LoadRibbonItem(child, items);
                }
            }
        }
    }

    /// <summary>
    /// A list button: its own element stands for the items of its list.
    /// </summary>
    internal class UIFinderPopupItem : UIFinderRibbonItem
    {
        internal UIFinderPopupItem(FrameworkElement uiItem)
            : base(uiItem)
        {
        }

        internal override bool IsMe(string sTopic, bool bTopic)
        {
            RibbonListButton button = Item as RibbonListButton;
            return base.IsMe(sTopic, bTopic) || (button != null && FindItem(button.Items, sTopic, bTopic) != null);
        }

        internal override bool IsMe(RibbonItem findItem)
        {
            RibbonListButton button = Item as RibbonListButton;
            return base.IsMe(findItem) || (button != null && FindItem(button.Items, findItem));
        }
    }

    /// <summary>
    /// A button whose popup (flyout) holds the found item; showing it opens the popup.
    /// </summary>
    internal abstract class UIFinderFlyoutItem : UIFinderRibbonItem
    {
        protected RibbonItem m_CurrentSubItem;
        private UIFinderRibbonItem m_subItem;

        internal UIFinderFlyoutItem(FrameworkElement button)
            : base(button)
        {
        }

        protected abstract Popup Flyout { get; }

        /// <summary>
        /// Opens the flyout and returns the element in it that shows the current sub-item.
        /// </summary>
        protected UIFinderRibbonItem FindSubItem()
        {
            Flyout.IsOpen = true;
            FrameworkElement child = Flyout.Child as FrameworkElement;
            if (child != null)
            {
                child.UpdateLayout();
            }
            FrameworkElement element = FindDataContext<RibbonItem>(Flyout.Child, item => item == m_CurrentSubItem);
            return element != null && element.DataContext is RibbonListButton ? new UIFinderPopupItem(element) : new UIFinderRibbonItem(element);
        }

        internal override DisplayStatus ShowMe()
        {
            DisplayStatus status = CanShow();
            if (status != DisplayStatus.OK)
            {
                return status;
            }
            m_subItem = FindSubItem();
            return m_subItem.ShowMe();
        }

        internal override void HideMe()
        {
            if (m_subItem != null)
            {
                m_subItem.HideMe();
                m_subItem = null;
            }
            Flyout.IsOpen = false;
        }
    }

    /// <summary>
    /// A place the UI finder looks in.
    /// </summary>
    internal abstract class UIFinderSource
    {
        internal abstract UIFinderItem FindMe(string sTopic, bool bTopic);

        /// <summary>
        /// The first element under root, root included, whose data context is a T that passes the
        /// predicate (any T when the predicate is null).
        /// </summary>
        internal static FrameworkElement FindDataContext<T>(DependencyObject root, Func<T, bool> predicate) where T : class
        {
            List<FrameworkElement> found = new List<FrameworkElement>();
            FindDataContext<T>(root, found, predicate, true);
            return found.Count > 0 ? found[0] : null;
        }

        /// <summary>
        /// Adds every element under root whose data context is a T that passes the predicate; the
        /// elements under a found one are not searched.
        /// </summary>
        internal static void FindDataContext<T>(DependencyObject root, List<FrameworkElement> found, Func<T, bool> predicate) where T : class
        {
            FindDataContext<T>(root, found, predicate, false);
        }

        private static bool FindDataContext<T>(DependencyObject root, List<FrameworkElement> found, Func<T, bool> predicate, bool firstOnly) where T : class
        {
            if (root == null)
            {
                return false;
            }
            FrameworkElement element = root as FrameworkElement;
            T context = element == null ? null : element.DataContext as T;
            FrameworkElement parent = element == null ? null : VisualTreeHelper.GetParent(element) as FrameworkElement;
            if (context != null && (parent == null || parent.DataContext != element.DataContext) && (predicate == null || predicate(context)))
            {
                found.Add(element);
                return firstOnly;
            }
            for (int i = 0, count = VisualTreeHelper.GetChildrenCount(root); i < count; i++)
            {
                if (FindDataContext<T>(VisualTreeHelper.GetChild(root, i), found, predicate, firstOnly))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
