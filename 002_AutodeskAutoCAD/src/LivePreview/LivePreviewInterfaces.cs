using System.Windows.Data;

namespace Autodesk.AutoCAD.LivePreview
{
    /// <summary>
    /// Decides whether a preview may run now.
    /// </summary>
    internal interface ILivePreviewRule
    {
        bool IsPreviewAble { get; }
    }

    /// <summary>
    /// A preview: the target that takes the value, the value, the rule and the delay.
    /// </summary>
    internal interface ILivePreviewAble
    {
        object PreviewTarget { get; }

        object PreviewValue { get; }

        ILivePreviewRule PreviewRule { get; }

        short PreviewDelay { get; }
    }

    /// <summary>
    /// The bindings that give an element its preview target, value, rule and delay.
    /// </summary>
    internal interface ILivePreviewBindings
    {
        BindingBase PreviewTargetBinding { get; }

        BindingBase PreviewValueBinding { get; }

        BindingBase PreviewRuleBinding { get; }

        BindingBase PreviewDelayBinding { get; }
    }

    /// <summary>
    /// Gives the preview bindings of a ribbon item, or null when it has no preview.
    /// </summary>
    internal interface IPreviewContextProvider
    {
        ILivePreviewBindings GetPreviewBindings(object item);
    }

    /// <summary>
    /// The provider of previews for ribbon items; set by the module that knows them, null until then.
    /// </summary>
    internal static class PreviewContextService
    {
        internal static IPreviewContextProvider ContextProvider { get; set; }
    }
}
