/*
 * Bundles the four parts of one live preview, namely target, value, rule and delay.
 * LivePreviewableSet holds them as plain values and LivePreviewBindingSet holds WPF bindings that
 * supply them. Both set every property once in a constructor and expose only private setters, so a
 * set cannot be changed after it is built.
 */
using System.Windows;
using System.Windows.Data;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal;

namespace Autodesk.AutoCAD.LivePreview
{
    /// <summary>
    /// Values are stored exactly as given with no checks, so target, value and rule may be null and
    /// the delay may be negative.
    /// </summary>
    internal class LivePreviewableSet : ILivePreviewAble
    {
        public LivePreviewableSet(object target, object value, ILivePreviewRule rule, short delayTime)
        {
            PreviewTarget = target;
            PreviewValue = value;
            PreviewRule = rule;
            PreviewDelay = delayTime;
        }

        public object PreviewTarget
        {
            get;
            private set;
        }
        public object PreviewValue
        {
            get;
            private set;
        }
        public ILivePreviewRule PreviewRule
        {
            get;
            private set;
        }
        public short PreviewDelay
        {
            get;
            private set;
        }
    }
    /// <summary>
    /// Each property holds a binding rather than a value, so the actual target, value, rule and
    /// delay are resolved later by WPF on whatever element the bindings are applied to.
    /// </summary>
    internal class LivePreviewBindingSet : ILivePreviewBindings
    {
        /// <summary>
        /// A set built from two bindings has no rule or delay binding, and one built from three has
        /// no delay binding; those properties stay null.
        /// </summary>
        public LivePreviewBindingSet(BindingBase targetBinding, BindingBase valueBinding)
        {
            PreviewTargetBinding = targetBinding;
            PreviewValueBinding = valueBinding;
            PreviewRuleBinding = null;
            PreviewDelayBinding = null;
        }
        public LivePreviewBindingSet(BindingBase targetBinding, BindingBase valueBinding, BindingBase ruleBinding)
        {
            PreviewTargetBinding = targetBinding;
            PreviewValueBinding = valueBinding;
            PreviewRuleBinding = ruleBinding;
            PreviewDelayBinding = null;
        }
        public LivePreviewBindingSet(BindingBase targetBinding, BindingBase valueBinding, BindingBase ruleBinding, BindingBase delayBinding)
        {
            PreviewTargetBinding = targetBinding;
            PreviewValueBinding = valueBinding;
            PreviewRuleBinding = ruleBinding;
            PreviewDelayBinding = delayBinding;
        }

        public BindingBase PreviewTargetBinding
        {
            get;
            private set;
        }
        public BindingBase PreviewValueBinding
        {
            get;
            private set;
        }
        public BindingBase PreviewRuleBinding
        {
            get;
            private set;
        }
        public BindingBase PreviewDelayBinding
        {
            get;
            private set;
        }
    }
}
