using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Autodesk.Windows;

namespace Autodesk.AutoCAD.LivePreview
{
    /// <summary>
    /// Gives an element its preview bindings when it can; true when it handled the element.
    /// </summary>
    internal interface IPreviewContextEvaluator
    {
        bool TryHandle(FrameworkElement element);
    }

    /// <summary>
    /// An element whose markup already binds a preview target can preview.
    /// </summary>
    internal class ExistingBindingsEvaluator : IPreviewContextEvaluator
    {
        public bool TryHandle(FrameworkElement element)
        {
            if (BindingOperations.GetBindingBase(element, LivePreviewBindings.TargetProperty) == null)
            {
                return false;
            }
            LivePreviewBindings.SetIsPreviewable(element, true);
            return true;
        }
    }

    /// <summary>
    /// An element whose data context carries preview bindings takes them.
    /// </summary>
    internal class BindingsContextEvaluator : IPreviewContextEvaluator
    {
        public bool TryHandle(FrameworkElement element)
        {
            ILivePreviewBindings bindings = element.DataContext as ILivePreviewBindings;
            if (bindings == null)
            {
                return false;
            }
            LivePreviewBindings.SetBindings(element, bindings);
            return true;
        }
    }

    /// <summary>
    /// A ribbon item of type T takes the preview bindings the provider gives for it.
    /// </summary>
    internal class RibbonCommandItemEvaluator<T> : IPreviewContextEvaluator where T : RibbonItem
    {
        protected readonly IPreviewContextProvider mProvider;

        public RibbonCommandItemEvaluator(IPreviewContextProvider provider)
        {
            mProvider = provider;
        }

        public virtual bool TryHandle(FrameworkElement element)
        {
            T item = element.DataContext as T;
            if (item == null)
            {
                return false;
            }
            return Apply(element, item);
        }

        protected bool Apply(FrameworkElement element, object item)
        {
            ILivePreviewBindings bindings = mProvider.GetPreviewBindings(item);
            if (bindings == null)
            {
                return false;
            }
            LivePreviewBindings.SetBindings(element, bindings);
            return true;
        }
    }

    internal class RibbonToggleButtonEvaluator : RibbonCommandItemEvaluator<RibbonToggleButton>
    {
        public RibbonToggleButtonEvaluator(IPreviewContextProvider provider)
            : base(provider)
        {
        }
    }

    /// <summary>
    /// An entry (element of type TItem) of a ribbon list of type TList previews its own data.
    /// </summary>
    internal class RibbonListItemEvaluator<TList, TItem> : RibbonCommandItemEvaluator<TList>
        where TList : RibbonItem
        where TItem : FrameworkElement
    {
        public RibbonListItemEvaluator(IPreviewContextProvider provider)
            : base(provider)
        {
        }

        public override bool TryHandle(FrameworkElement element)
        {
            TItem entry = element as TItem;
            if (entry == null)
            {
                return false;
            }
            ItemsControl list = ItemsControl.ItemsControlFromItemContainer(entry);
            if (list == null || !(list.DataContext is TList))
            {
                return false;
            }
            return Apply(element, entry.DataContext);
        }
    }

    /// <summary>
    /// A colour entry of a ribbon colour list previews its colour.
    /// </summary>
    internal class RibbonColorItemEvaluator : RibbonListItemEvaluator<RibbonList, ListBoxItem>
    {
        public RibbonColorItemEvaluator(IPreviewContextProvider provider)
            : base(provider)
        {
        }

        public override bool TryHandle(FrameworkElement element)
        {
            if (!(element.DataContext is Autodesk.AutoCAD.Colors.Color))
            {
                return false;
            }
            return base.TryHandle(element);
        }
    }
}
