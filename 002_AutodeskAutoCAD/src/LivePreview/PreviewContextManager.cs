/*
 * Drives live property previews from mouse hovering over WPF elements in palettes and the ribbon.
 * Once previews are enabled, class handlers on every UIElement feed two timers. The mouse-enter
 * timer evaluates an element once, trying a chain of evaluators, and the preview timer calls
 * UpdatePreview after the mouse rests. UpdatePreview then either queues a command or queues a
 * change of the element's Target to the hovered value. The fields mPreviewBackup and mLastValue
 * hold the original target and the last applied value for the running preview. They are reset to
 * the EndPreview sentinel when the preview ends.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;

using Autodesk.Windows;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.Data;
using Autodesk.AutoCAD.Ribbon;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using RibbonCommandButton = Autodesk.AutoCAD.Ribbon.RibbonCommandButton;

namespace Autodesk.AutoCAD.LivePreview
{
    internal class PreviewContextManager
    {
        /// <summary>
        /// Both timers use this same wait. Any mouse move restarts the preview wait, so a preview
        /// only runs after the pointer has stayed still this long.
        /// </summary>
        const Int64 MouseHoverTime = 200000; //20 ms

        /// <summary>
        /// Both timers are created lazily by the MouseEnterMeasuring and PreviewMeasuring
        /// properties. Code should go through those properties, because only the getters create the
        /// timer and attach its OnTime handler.
        /// </summary>
        PreviewMeasuringTimer<FrameworkElement> mMouseEnterMeasuring;
        PreviewMeasuringTimer<FrameworkElement> mPreviewMeasuring;

        /// <summary>
        /// Backing field of ActivePreviewUI; only this one element has its IsVisibleChanged handler
        /// attached at any time.
        /// </summary>
        private UIElement mLastPreviewElement;

        /// <summary>
        /// The static reference keeps the single manager alive, because the manager is otherwise
        /// reachable only through the event handlers it subscribes.
        /// </summary>
        private static PreviewContextManager TheManager
        {
            get;
            set;
        }
        public static void Initialize()
        {
            TheManager = new PreviewContextManager();
        }

        /// <summary>
        /// Holds the target that was current when a preview started, or the EndPreview sentinel
        /// while no preview runs. UpdatePreview compares hovered values against it by reference to
        /// detect a return to the original.
        /// </summary>
        object mPreviewBackup = LivePreviewBindings.EndPreview;
        /// <summary>
        /// Holds the value last written to a Target by OnSetTarget. A hovered value equal to it,
        /// compared by reference, aborts instead of being queued again.
        /// </summary>
        object mLastValue = LivePreviewBindings.EndPreview;

        /// <summary>
        /// Tried in list order by TrySetBindings, and the first evaluator that handles an element
        /// stops the search. The order of the Add calls in OnIdleInitialize therefore decides which
        /// evaluator wins.
        /// </summary>
        List<IPreviewContextEvaluator> mEvaluators = new List<IPreviewContextEvaluator>();
        
        /// <summary>
        /// Setup is deferred to idle time so the evaluators and mouse handlers are registered only
        /// once previews are actually possible.
        /// </summary>
        private PreviewContextManager()
        {
            Application.Idle += OnIdleInitialize;
        }

        /// <summary>
        /// Returns false when there is no active document. It also returns false when the editor is
        /// busy, unless a text editor is active. Otherwise the result follows the PROPERTYPREVIEW
        /// system variable, which must equal 1.
        /// </summary>
        internal static bool IsPreviewEnable
        {
            get
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null || (!doc.Editor.IsQuiescent && !Utils.IsTextEditorActive()))
                {
                    return false;
                }

                return ((short)Application.GetSystemVariable("PROPERTYPREVIEW") == 1);
            }
        }
        /// <summary>
        /// Runs on every idle until previews are enabled, then unsubscribes so the evaluators and
        /// handlers are registered exactly once.
        /// </summary>
        void OnIdleInitialize(object sender, EventArgs e)
        {
            if(IsPreviewEnable)
            {
                Application.Idle -= OnIdleInitialize;

                mEvaluators.Add(new ExistingBindingsEvaluator());
                mEvaluators.Add(new BindingsContextEvaluator());
                // Ribbon evaluators are added only if a context provider exists at this moment.
                // Without one, only the two binding-based evaluators are used.
                if (PreviewContextService.ContextProvider != null)
                {
                    mEvaluators.Add(new RibbonCommandItemEvaluator<RibbonMenuItem>(PreviewContextService.ContextProvider));
                    mEvaluators.Add(new RibbonCommandItemEvaluator<RibbonCommandButton>(PreviewContextService.ContextProvider));
                    mEvaluators.Add(new RibbonToggleButtonEvaluator(PreviewContextService.ContextProvider));
                    mEvaluators.Add(new RibbonListItemEvaluator<RibbonSplitButton,System.Windows.Controls.ListBoxItem>(PreviewContextService.ContextProvider));
                    mEvaluators.Add(new RibbonListItemEvaluator<RibbonList, System.Windows.Controls.ListBoxItem>(PreviewContextService.ContextProvider));
                    mEvaluators.Add(new RibbonColorItemEvaluator(PreviewContextService.ContextProvider));
                    mEvaluators.Add(new RibbonListItemEvaluator<RibbonListButton,System.Windows.Controls.MenuItem>(PreviewContextService.ContextProvider));
                }

                //At this point all palettes and their contents will be initialized:
                EventManager.RegisterClassHandler(typeof(UIElement), Mouse.MouseEnterEvent, new MouseEventHandler(OnMouseEnter));
                // Class handlers fire for every UIElement in the process, so each handler first
                // checks IsPreviewEnable.
                EventManager.RegisterClassHandler(typeof(UIElement), Mouse.MouseMoveEvent, new MouseEventHandler(OnMouseMove));
                EventManager.RegisterClassHandler(typeof(UIElement), Mouse.PreviewMouseUpEvent, new MouseButtonEventHandler(OnPreviewMouseUp));

                // These attached-property notifications form a chain. A Target or Value change
                // recomputes IsPreviewable, IsPreviewable true binds IsPreviewing to IsMouseOver,
                // and an IsPreviewing change restarts the preview timer.
                LivePreviewBindings.IsPreviewableChanged += OnIsPreviewableChanged;
                LivePreviewBindings.IsPreviewingChanged += OnIsPreviewingChanged;
                LivePreviewBindings.TargetChanged += OnPreviewContextChanged;
                LivePreviewBindings.ValueChanged += OnPreviewContextChanged;
            }
        }

        void QuadatorLivePreview_PreviewEnded(object sender, LivePreviewEventArgs e)
        {
            ActivePreviewUI = null;
        }

        /// <summary>
        /// Each element is evaluated once: it is marked evaluated even when no evaluator handled
        /// it, so the chain is not retried on later hovers of the same element.
        /// </summary>
        void TrySetBindings(FrameworkElement element)
        {
            if (element != null && !LivePreviewBindings.IsEvaluated(element) && IsPreviewEnable)
            {
                foreach (IPreviewContextEvaluator evaluator in mEvaluators)
                {
                    if (evaluator.TryHandle(element))
                    {
                        break;
                    }
                }
                LivePreviewBindings.SetIsEvaluated(element, true);
            }
        }
        /// <summary>
        /// The PreviewMeasuring getter runs before its argument is read, so the timer exists when
        /// its Measurable is read. The countdown then restarts for the same element.
        /// </summary>
        void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (IsPreviewEnable)
            {
                PreviewMeasuring.ResetTimer(mPreviewMeasuring.Measurable, MouseHoverTime);
            }
        }
        /// <summary>
        /// Elements not yet evaluated start the setup countdown. Already-evaluated elements, or
        /// sources that are not FrameworkElements, clear it, so a pending setup for a previously
        /// entered element is dropped.
        /// </summary>
        void OnMouseEnter(object sender, MouseEventArgs e)
        {
            if(!IsPreviewEnable)
            {
                return;
            }

            FrameworkElement element = e.Source as FrameworkElement;
            if (element != null && !LivePreviewBindings.IsEvaluated(element))
            {
                MouseEnterMeasuring.ResetTimer(element, MouseHoverTime);
            }
            else
            {
                MouseEnterMeasuring.ClearTimer();
            }
        }
        /// <summary>
        /// A left click ends a running preview only when it lands on the active preview element or
        /// inside it. Both timers are cleared on every left click so no setup or preview fires
        /// right after it.
        /// </summary>
        void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left || !IsPreviewEnable)
            {
                return;
            }
            //End the preview on any mouse click on an ui element with preview:
            UIElement element = e.Source as UIElement;
            if (element == null)
            {
                return;
            }
            if (ActivePreviewUI != null && (element == ActivePreviewUI || element.IsDescendantOf(ActivePreviewUI)))
            {
                EndPreviewWithoutRegen();
            }

            MouseEnterMeasuring.ClearTimer();
            PreviewMeasuring.ClearTimer();
        }
        /// <summary>
        /// The setter moves the IsVisibleChanged subscription from the old element to the new one.
        /// Assigning null just detaches the old handler.
        /// </summary>
        UIElement ActivePreviewUI
        {
            get
            {
                return mLastPreviewElement;
            }
            set
            {
                if (mLastPreviewElement != null)
                {
                    mLastPreviewElement.IsVisibleChanged -= PreviewElement_IsVisibleChanged;
                }
                mLastPreviewElement = value;
                if (mLastPreviewElement != null)
                {
                    mLastPreviewElement.IsVisibleChanged += PreviewElement_IsVisibleChanged;
                }
            }
        }
        /// <summary>
        /// While a preview is started, a visibility change of the active element reruns
        /// UpdatePreview for it, so the preview is recomputed or aborted for the new state.
        /// </summary>
        void PreviewElement_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (global::Autodesk.AutoCAD.EditorInput.LivePreview.IsPreviewStarted())
            {
                FrameworkElement element = sender as FrameworkElement;
                if (element == null)
                {
                    return;
                }
                //Recall preview computation:
                UpdatePreview(sender, new PreviewMeasuringEventArgs<FrameworkElement>(element));
            }
        }

        /// <summary>
        /// Acts only if a preview is started on the active document, ending it through a temporary
        /// LivePreview context that is disposed right away.
        /// </summary>
        void EndPreviewWithoutRegen()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (global::Autodesk.AutoCAD.EditorInput.LivePreview.IsPreviewStarted(doc))
            {
                using (global::Autodesk.AutoCAD.EditorInput.LivePreview prevCtxt = new global::Autodesk.AutoCAD.EditorInput.LivePreview(doc, true))
                {
                    prevCtxt.EndPreview(0, false);
                }
            }
        }
        /// <summary>
        /// A Target or Value change updates IsPreviewable, which in turn adds or removes the
        /// IsPreviewing binding in OnIsPreviewableChanged.
        /// </summary>
        void OnPreviewContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DependencyObject depObj = sender as DependencyObject;
            if (depObj != null)
            {
                LivePreviewBindings.SetIsPreviewable(depObj, HasPreviewTarget(depObj));
            }
        }

        /// <summary>
        /// IsPreviewing follows IsMouseOver, so entering or leaving an element restarts the preview
        /// timer for it. Leaving leads UpdatePreview to abort with end.
        /// </summary>
        void OnIsPreviewingChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            PreviewMeasuring.ResetTimer(sender as FrameworkElement, MouseHoverTime);
        }
        /// <summary>
        /// Runs when the preview timer fires. Previewing requires the mouse to be over the element
        /// and a real value that is not the original target. For example, with a Target of Red,
        /// hovering Blue sets mPreviewBackup to Red and queues Target=Blue. Hovering Red afterwards
        /// matches mPreviewBackup, so bDoPreview is false and the preview is aborted and ended.
        /// </summary>
        void UpdatePreview(object sender, PreviewMeasuringEventArgs<FrameworkElement> e)
        {
            //Run the preview if possible,
            //so that user has a little time between mouse enter and the preview application:
            FrameworkElement element = e.Measurable;
            if (element != null && IsPreviewableObject(element))
            {
                object value = GetPreviewValue(element);
                object target = LivePreviewBindings.GetTarget(element);
                // All three comparisons use != on object, which compares references, so equal
                // values held in distinct boxed objects count as different.
                bool bDoPreview = LivePreviewBindings.GetIsPreviewing(element) &&
                                     (value != LivePreviewBindings.EndPreview) &&
                                     (value != mPreviewBackup);
                if (bDoPreview)
                {
                    //In cases of the ribbons controls the 
                    //delay is specified directly with the binding,
                    //choose delay value:
                    short delay = LivePreviewBindings.GetPreviewDelay(element);

                    // A non-null command takes precedence over setting the Target directly.
                    ICommand execCmd = GetPreviewCommand(target);
                    //For RibbonListItem the delay is set to -1,
                    //in order to start previewing the whole list instead 
                    //each list item separately. The preview of the whole list
                    //happens the first time a child item is previewed:

                    if (execCmd != null)
                    {
                        DoCommandPreview(execCmd, value, delay);
                        ActivePreviewUI = element;
                    }
                    else if (value != mLastValue)
                    {
                        // Only the first applied value of a preview records the original target
                        // and hooks PreviewEnded; later values within the same preview keep that
                        // backup.
                        if (mPreviewBackup == LivePreviewBindings.EndPreview)
                        {
                            OnPreviewStarted(target);
                        }
                        DoSetTargetPreview(element, value, delay);
                        ActivePreviewUI = element;
                    }
                    else
                    {
                        // Re-hovering the value already applied aborts pending actions but leaves
                        // the preview running.
                        AbortPreview(false);
                    }
                }
                else
                {
                    AbortPreview(true);
                }
            }
        }

        /// <summary>
        /// A RibbonCommandButton with a system-variable value is excluded even though the target
        /// may be an ICommand. Its preview then goes through the Target-setting path.
        /// </summary>
        ICommand GetPreviewCommand(object target)
        {
            RibbonCommandButton ribCmdButton = target as RibbonCommandButton;
            if (ribCmdButton != null && ribCmdButton.SystemVariableValue != null)
            {
                return null;
            }

            return target as ICommand;
        }
        /// <summary>
        /// An element with no rule counts as previewable, so only an attached rule can veto it.
        /// </summary>
        bool IsPreviewableObject(DependencyObject d)
        {
            if (d == null || !IsPreviewEnable)
            {
                return false;
            }

            ILivePreviewRule rule = LivePreviewBindings.GetRule(d);
            return (rule == null || rule.IsPreviewAble);
        }

        //PreviewType of the FrameworkElement changes.
        void OnIsPreviewableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only true and false are acted on; any other new value leaves the IsPreviewing
            // binding as it is.
            if (object.Equals(e.NewValue, false))
            {
                BindingOperations.ClearBinding(sender as DependencyObject, LivePreviewBindings.IsPreviewingProperty);
            }
            else if (object.Equals(e.NewValue, true))
            {
                SetIsPreviewingBinding(sender as FrameworkElement);
            }
        }
        /// <summary>
        /// An existing IsPreviewing binding is kept. Repeated true transitions therefore do not
        /// replace it, and a one-way binding to the element's own IsMouseOver makes IsPreviewing
        /// track hovering.
        /// </summary>
        void SetIsPreviewingBinding(FrameworkElement element)
        {
            if (element == null)
            {
                return;
            }

            Binding isMouseOverBinding = BindingOperations.GetBinding(element, LivePreviewBindings.IsPreviewingProperty);
            if (isMouseOverBinding == null)
            {
                isMouseOverBinding = new Binding("IsMouseOver");
                isMouseOverBinding.Source = element;
                isMouseOverBinding.Mode = BindingMode.OneWay;
                element.SetBinding(LivePreviewBindings.IsPreviewingProperty, isMouseOverBinding);
            }
        }
        /// <summary>
        /// Pending preview actions are always aborted. With bCancle true the preview is also ended,
        /// which raises the path that resets mPreviewBackup and mLastValue in OnPreviewEnded.
        /// </summary>
        void AbortPreview(bool bCancle)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (global::Autodesk.AutoCAD.EditorInput.LivePreview prevCtx = new global::Autodesk.AutoCAD.EditorInput.LivePreview(doc, true))
            {
                prevCtx.AbortAll();
                if(bCancle)
                {
                    prevCtx.EndPreview();
                }
            }
        }
        /// <summary>
        /// The queued action calls OnSetTarget later, so mLastValue changes only when the action
        /// actually runs, not when it is queued.
        /// </summary>
        void DoSetTargetPreview(DependencyObject d, object newVal, short delayTime)
        {
            using (global::Autodesk.AutoCAD.EditorInput.LivePreview prevCtt = new global::Autodesk.AutoCAD.EditorInput.LivePreview())
            {
                //We need to cancel previewing stuff like erasing of other entities.
                prevCtt.AbortAll();
                LivePreviewAction action = new LivePreviewAction(new Action<DependencyObject, object>(OnSetTarget), d, newVal);
                // A negative delay queues without a delay argument. For example, -1 calls
                // QueueAction(action), while 300 calls QueueAction(action, 300).
                if (delayTime < 0)
                {
                    prevCtt.QueueAction(action);
                }
                else
                {
                    prevCtt.QueueAction(action, delayTime);
                }
            }
        }

        /// <summary>
        /// Same queuing rule as DoSetTargetPreview. Here the queued action runs the command against
        /// the active document captured now, passing the hovered value as argument.
        /// </summary>
        void DoCommandPreview(ICommand cmd, object args, short delayTime)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            //Postpone to the next cycle:
            using (global::Autodesk.AutoCAD.EditorInput.LivePreview prevCtxt = new global::Autodesk.AutoCAD.EditorInput.LivePreview(doc))
            {
                //We need to cancel previewing stuff like erasing of other entities.
                prevCtxt.AbortAll();
                LivePreviewAction action = new LivePreviewAction(new Action<ICommand, Document, object>(OnCommand), cmd, doc, args);
                if (delayTime < 0)
                {
                    prevCtxt.QueueAction(action);
                }
                else
                {
                    prevCtxt.QueueAction(action, delayTime);
                }
            }
        }

        /// <summary>
        /// The command receives a LivePreviewEventArgs carrying the document and value, both for
        /// CanExecute and for Execute.
        /// </summary>
        void OnCommand(ICommand cmd, Document doc, object value)
        {
            //We are in preview mode when excecuting a command that may manipulate the active document database.
            //A LivePreviewEventArgs object is created to indicate the mode:
            LivePreviewEventArgs e = new LivePreviewEventArgs(doc, value);
            if (cmd != null && cmd.CanExecute(e))
            {
                Autodesk.AutoCAD.Windows.Data.Command quadatorCmd;
                quadatorCmd = cmd as Autodesk.AutoCAD.Windows.Data.Command;
                if (quadatorCmd != null)
                {
                    //This block disable the command property "FocusAble" during a preview:
                    //"FocusAble" was set to true when Quadator Commands are created during initialization
                    //of the workspace in quadator's ribbon files.
                    //By default "FocusAble" should be set to false for commands that are expected to be used
                    //in previews. With "FocusAble" set to true a command will change the focus which would cause
                    //the current preview ui to loose focus. -> ending OR canceling the preview.
                    quadatorCmd = quadatorCmd.Clone() as Autodesk.AutoCAD.Windows.Data.Command;
                    quadatorCmd.IsFocusAble = false;
                    quadatorCmd.Synchronous = true;
                    // The clone with the changed flags is executed in place of the command passed
                    // in.
                    cmd = quadatorCmd;
                }
                cmd.Execute(e);
            }
            else
            {
                //Make sure we do not have pending markups lying around..:
                using (global::Autodesk.AutoCAD.EditorInput.LivePreview pc = new global::Autodesk.AutoCAD.EditorInput.LivePreview(doc, true))
                {
                    pc.EndPreview();
                }
            }
        }
        /// <summary>
        /// Records the applied value so UpdatePreview can recognise a repeat hover of the same
        /// value.
        /// </summary>
        void OnSetTarget(DependencyObject d, object newVal)
        {
            LivePreviewBindings.SetTarget(d, newVal);
            mLastValue = newVal;
        }

        /// <summary>
        /// Subscribed once per preview and removed again in OnPreviewEnded, so the handler runs
        /// once for each started preview.
        /// </summary>
        void OnPreviewStarted(object backupTarget)
        {
            mPreviewBackup = backupTarget;
            global::Autodesk.AutoCAD.EditorInput.LivePreview.PreviewEnded += new EventHandler<global::Autodesk.AutoCAD.EditorInput.LivePreviewEventArgs>(OnPreviewEnded);
        }
        /// <summary>
        /// Resets both state fields to the sentinel, so the next applied value starts a new preview
        /// and records a fresh backup.
        /// </summary>
        void OnPreviewEnded(object sender, global::Autodesk.AutoCAD.EditorInput.LivePreviewEventArgs e)
        {
            ActivePreviewUI = null;
            mLastValue = mPreviewBackup = LivePreviewBindings.EndPreview;
            global::Autodesk.AutoCAD.EditorInput.LivePreview.PreviewEnded -= new EventHandler<global::Autodesk.AutoCAD.EditorInput.LivePreviewEventArgs>(OnPreviewEnded);
        }

        /// <summary>
        /// A bound Target is considered empty when it yields the EndPreview sentinel, while an
        /// unbound Target is considered empty when it is unset.
        /// </summary>
        bool HasPreviewTarget(DependencyObject d)
        {
            BindingBase bind = BindingOperations.GetBindingBase(d, LivePreviewBindings.TargetProperty);
            if (bind != null)
            {
                return (LivePreviewBindings.GetTarget(d) != LivePreviewBindings.EndPreview);
            }
            else
            {
                return (LivePreviewBindings.GetTarget(d) != DependencyProperty.UnsetValue);
            }
        }

        /// <summary>
        /// A bound Value property wins; otherwise the element's DataContext is the value. Anything
        /// else yields EndPreview, which makes UpdatePreview abort with end.
        /// </summary>
        private object GetPreviewValue(DependencyObject d)
        {
            BindingBase bind = BindingOperations.GetBindingBase(d, LivePreviewBindings.ValueProperty);
            if (bind != null)
            {
                return LivePreviewBindings.GetValue(d);
            }
            else if (d is FrameworkElement)
            {
                FrameworkElement elem = d as FrameworkElement;
                if (elem != null)
                {
                    return elem.DataContext;
                }
            }

            return LivePreviewBindings.EndPreview;
        }
        /// <summary>
        /// Runs when the setup timer fires. Mouse.DirectlyOver may not be a FrameworkElement, in
        /// which case null is passed and TrySetBindings does nothing.
        /// </summary>
        void SetupPreview(object sender, PreviewMeasuringEventArgs<FrameworkElement> e)
        {
            FrameworkElement element = e.Measurable;
            if (element != null)
            {
                //In cases of a tooltip the tooltip itself could get the MouseEnter event:
                if (!element.IsMouseDirectlyOver)
                {
                    //We can nevertheless deduce the desired new element
                    //from the Mouse class:
                    element = Mouse.DirectlyOver as FrameworkElement;
                }

                TrySetBindings(element);
            }
        }
        /// <summary>
        /// Created on first use with SetupPreview attached, so every setup countdown ends in one
        /// binding evaluation of the measured element.
        /// </summary>
        PreviewMeasuringTimer<FrameworkElement> MouseEnterMeasuring
        {
            get
            {
                if (mMouseEnterMeasuring == null)
                {
                    mMouseEnterMeasuring = new PreviewMeasuringTimer<FrameworkElement>();
                    mMouseEnterMeasuring.OnTime += SetupPreview;
                }
                return mMouseEnterMeasuring;
            }
        } 
        /// <summary>
        /// Created on first use with UpdatePreview attached, so every completed preview countdown
        /// re-evaluates the measured element's preview.
        /// </summary>
        PreviewMeasuringTimer<FrameworkElement> PreviewMeasuring
        {
            get
            {
                if (mPreviewMeasuring == null)
                {
                    mPreviewMeasuring = new PreviewMeasuringTimer<FrameworkElement>();
                    mPreviewMeasuring.OnTime += UpdatePreview;
                }
                return mPreviewMeasuring;
            }
        }
    }
}
