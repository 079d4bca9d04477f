/*
 * Registers attached dependency properties that carry an element's live preview state. Changes to
 * Target, Value, IsPreviewable and IsPreviewing are raised again through static events, so one
 * listener can watch every element. SetBindings binds Target, Value, Rule and PreviewDelay from an
 * ILivePreviewBindings. IsPreviewable and IsEvaluated are set directly. Value defaults to the
 * EndPreview sentinel rather than null, so a null preview value stays distinct from no preview.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Autodesk.AutoCAD.LivePreview
{
    /// <summary>
    /// The attached properties that describe the preview of an element: its target and value, its
    /// rule and delay, whether it can preview, whether it is previewing (bound to the mouse being
    /// over it) and whether it has been evaluated. The static events report their changes.
    /// </summary>
    internal static class LivePreviewBindings
    {
        /// <summary>
        /// The value meaning "no preview".
        /// </summary>
        public static readonly object EndPreview = new object();

        /// <summary>
        /// These events are static, so the class keeps a reference to each handler added here until
        /// it is removed. The sender is the element whose property changed.
        /// </summary>
        public static event DependencyPropertyChangedEventHandler IsPreviewableChanged;
        public static event DependencyPropertyChangedEventHandler IsPreviewingChanged;
        public static event DependencyPropertyChangedEventHandler TargetChanged;
        public static event DependencyPropertyChangedEventHandler ValueChanged;

        /// <summary>
        /// Defaults to DependencyProperty.UnsetValue, so GetTarget on an element with nothing set
        /// returns that marker, not null.
        /// </summary>
        public static readonly DependencyProperty TargetProperty = DependencyProperty.RegisterAttached(
            "Target", typeof(object), typeof(LivePreviewBindings), new FrameworkPropertyMetadata(DependencyProperty.UnsetValue, OnTargetChanged));

        /// <summary>
        /// Defaults to EndPreview. WPF calls OnValueChanged only when the effective value changes,
        /// so setting an equal value raises no ValueChanged.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.RegisterAttached(
            "Value", typeof(object), typeof(LivePreviewBindings), new FrameworkPropertyMetadata(EndPreview, OnValueChanged));

        /// <summary>
        /// Has no change callback, so a new rule raises no event; the rule is read when needed
        /// through GetRule.
        /// </summary>
        public static readonly DependencyProperty RuleProperty = DependencyProperty.RegisterAttached(
            "Rule", typeof(ILivePreviewRule), typeof(LivePreviewBindings), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The default is given as (short)0 because WPF rejects a default whose type differs from
        /// the registered short. That match is also what keeps the cast in GetPreviewDelay valid.
        /// </summary>
        public static readonly DependencyProperty PreviewDelayProperty = DependencyProperty.RegisterAttached(
            "PreviewDelay", typeof(short), typeof(LivePreviewBindings), new FrameworkPropertyMetadata((short)0));

        public static readonly DependencyProperty IsPreviewableProperty = DependencyProperty.RegisterAttached(
            "IsPreviewable", typeof(bool), typeof(LivePreviewBindings), new FrameworkPropertyMetadata(false, OnIsPreviewableChanged));

        public static readonly DependencyProperty IsPreviewingProperty = DependencyProperty.RegisterAttached(
            "IsPreviewing", typeof(bool), typeof(LivePreviewBindings), new FrameworkPropertyMetadata(false, OnIsPreviewingChanged));

        /// <summary>
        /// Has no change callback, so setting it raises no event.
        /// </summary>
        public static readonly DependencyProperty IsEvaluatedProperty = DependencyProperty.RegisterAttached(
            "IsEvaluated", typeof(bool), typeof(LivePreviewBindings), new FrameworkPropertyMetadata(false));

        public static object GetTarget(DependencyObject d)
        {
            return d.GetValue(TargetProperty);
        }

        public static void SetTarget(DependencyObject d, object value)
        {
            d.SetValue(TargetProperty, value);
        }

        /// <summary>
        /// Returns EndPreview when nothing is set or bound.
        /// </summary>
        public static object GetValue(DependencyObject d)
        {
            return d.GetValue(ValueProperty);
        }

        public static ILivePreviewRule GetRule(DependencyObject d)
        {
            return (ILivePreviewRule)d.GetValue(RuleProperty);
        }

        public static short GetPreviewDelay(DependencyObject d)
        {
            return (short)d.GetValue(PreviewDelayProperty);
        }

        public static void SetIsPreviewable(DependencyObject d, bool value)
        {
            d.SetValue(IsPreviewableProperty, value);
        }

        public static bool GetIsPreviewing(DependencyObject d)
        {
            return (bool)d.GetValue(IsPreviewingProperty);
        }

        public static bool IsEvaluated(DependencyObject d)
        {
            return (bool)d.GetValue(IsEvaluatedProperty);
        }

        public static void SetIsEvaluated(DependencyObject d, bool value)
        {
            d.SetValue(IsEvaluatedProperty, value);
        }

        /// <summary>
        /// Binds the element's preview properties to the given bindings; missing ones stay unset.
        /// </summary>
        internal static void SetBindings(FrameworkElement element, ILivePreviewBindings bindings)
        {
            // Each binding is applied only when present. A property the bindings leave null keeps
            // whatever binding or value it had. SetBinding replaces any earlier binding on that
            // property. A binding without its own source resolves against the element's
            // DataContext.
            if (bindings.PreviewTargetBinding != null)
            {
                BindingOperations.SetBinding(element, TargetProperty, bindings.PreviewTargetBinding);
            }
            if (bindings.PreviewValueBinding != null)
            {
                BindingOperations.SetBinding(element, ValueProperty, bindings.PreviewValueBinding);
            }
            if (bindings.PreviewRuleBinding != null)
            {
                BindingOperations.SetBinding(element, RuleProperty, bindings.PreviewRuleBinding);
            }
            if (bindings.PreviewDelayBinding != null)
            {
                BindingOperations.SetBinding(element, PreviewDelayProperty, bindings.PreviewDelayBinding);
            }
        }

        /// <summary>
        /// WPF calls this after the effective value changes, on the element's thread. The event
        /// gets the element as sender, with the old and new values in e.
        /// </summary>
        static void OnTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (TargetChanged != null)
            {
                TargetChanged(d, e);
            }
        }

        static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(d, e);
            }
        }

        static void OnIsPreviewableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (IsPreviewableChanged != null)
            {
                IsPreviewableChanged(d, e);
            }
        }

        static void OnIsPreviewingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (IsPreviewingChanged != null)
            {
                IsPreviewingChanged(d, e);
            }
        }
    }
}
