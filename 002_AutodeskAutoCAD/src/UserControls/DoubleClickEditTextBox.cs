/*
 * The IsEditing property drives the whole cycle. Its change callback unlocks the box, saves the
 * current text and selects it. EndEdit is reached from Enter, Escape, focus loss or ExitEditMode;
 * it either writes the Text binding's source or reloads from it, then sets IsEditing back to
 * false. Validate sits between them: it turns down a name equal to the saved text before asking
 * the character rule and then the ValidateNewName delegate. Because IsEditing binds two-way by
 * default, a bound view model can start edits and also sees when they end.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Autodesk.AutoCAD.UserControls
{
    /// <summary>
    /// A tab title that a double click (or IsEditing) turns into an edit box. Enter or leaving
    /// the box ends the edit: a name that fails ValidCharactersRule raises ValidationHasError, a
    /// name the ValidateNewName delegate refuses is dropped, a good one is written to the bound
    /// Text source; Escape drops the edit. EditEnded follows in every case.
    /// </summary>
    public class DoubleClickEditTextBox : TextBox
    {
        /// <summary>
        /// Two-way by default, so the false that EndEdit writes reaches a bound source without the
        /// binding having to ask for it.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty = DependencyProperty.Register(
            "IsEditing", typeof(bool), typeof(DoubleClickEditTextBox),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsEditingChanged));

        /// <summary>
        /// The callback runs only when the value changes, so a source that leaves this true must
        /// set it back to false before it can end a later edit.
        /// </summary>
        public static readonly DependencyProperty ExitEditModeProperty = DependencyProperty.Register(
            "ExitEditMode", typeof(bool), typeof(DoubleClickEditTextBox), new PropertyMetadata(false, OnExitEditModeChanged));

        /// <summary>
        /// Called through DynamicInvoke with the trimmed text, so the delegate must take one string
        /// and return bool, or the call or the cast in Validate throws.
        /// </summary>
        public static readonly DependencyProperty ValidateNewNameProperty = DependencyProperty.Register(
            "ValidateNewName", typeof(Delegate), typeof(DoubleClickEditTextBox), new PropertyMetadata(null));

        /// <summary>
        /// The text at the moment editing began; Validate treats a trimmed result equal to it as no
        /// change.
        /// </summary>
        string mTextBeforeEdit;

        public event RoutedEventHandler MouseSingleClicked;
        public event EventHandler EditEnded;
        public event EventHandler<ValidationErrorEventArgs> ValidationHasError;

        /// <summary>
        /// Starts in display state to match the false default of IsEditing, whose callback does not
        /// run for a default value.
        /// </summary>
        public DoubleClickEditTextBox()
        {
            IsReadOnly = true;
            Cursor = Cursors.Arrow;
        }

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        public bool ExitEditMode
        {
            get { return (bool)GetValue(ExitEditModeProperty); }
            set { SetValue(ExitEditModeProperty, value); }
        }

        public Delegate ValidateNewName
        {
            get { return (Delegate)GetValue(ValidateNewNameProperty); }
            set { SetValue(ValidateNewNameProperty, value); }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Single clicks are passed on only outside editing, so clicks that place the caret
            // inside the edit box do not raise MouseSingleClicked.
            if (!IsEditing && e.ClickCount == 1 && MouseSingleClicked != null)
            {
                MouseSingleClicked(this, e);
            }
            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (!IsEditing)
            {
                IsEditing = true;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Marking Enter and Escape handled stops them from routing further up to the
            // containers of the tab.
            if (IsEditing && e.Key == Key.Enter)
            {
                EndEdit(true);
                e.Handled = true;
            }
            else if (IsEditing && e.Key == Key.Escape)
            {
                EndEdit(false);
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            // After Enter or Escape, IsEditing is already false, so a focus loss that follows does
            // not end the edit a second time.
            if (IsEditing)
            {
                EndEdit(true);
            }
        }

        void EndEdit(bool commit)
        {
            BindingExpression binding = GetBindingExpression(TextProperty);
            // Validation runs on the trimmed text. If editing started at "Layout1", typing "
            // Layout1 " trims to the same name, counts as no change and goes to the reload branch.
            if (commit && Validate(Text.Trim()))
            {
                Text = Text.Trim();
                if (binding != null)
                {
                    binding.UpdateSource();
                }
            }
            else if (binding != null)
            {
                // Reloading from the source puts back the name from before the edit, whether it
                // was cancelled or refused.
                binding.UpdateTarget();
            }
            // Cleared before EditEnded, so its handlers already see the box out of edit mode.
            IsEditing = false;
            if (EditEnded != null)
            {
                EditEnded(this, EventArgs.Empty);
            }
        }

        bool Validate(string text)
        {
            // An unchanged name returns false, so EndEdit reloads instead of writing the source,
            // and neither the rule nor the delegate is asked.
            if (text == mTextBeforeEdit)
            {
                return false;
            }
            ValidationResult result = new ValidCharactersRule().Validate(text, CultureInfo.CurrentCulture);
            if (!result.IsValid)
            {
                // The event is raised only when the rule's error content is a
                // ValidationErrorEventArgs; NewValue passes the refused text to handlers.
                ValidationErrorEventArgs error = result.ErrorContent as ValidationErrorEventArgs;
                if (error != null && ValidationHasError != null)
                {
                    error.NewValue = text;
                    ValidationHasError(this, error);
                }
                return false;
            }
            // With no delegate set, any name that passes the rule is accepted.
            return ValidateNewName == null || (bool)ValidateNewName.DynamicInvoke(text);
        }

        static void OnIsEditingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DoubleClickEditTextBox box = (DoubleClickEditTextBox)d;
            bool editing = (bool)e.NewValue;
            box.IsReadOnly = !editing;
            box.Cursor = editing ? Cursors.IBeam : Cursors.Arrow;
            if (editing)
            {
                // Saved here, before any typing, so Validate compares against the name as it was
                // when editing began.
                box.mTextBeforeEdit = box.Text;
                box.Focus();
                // Selecting everything lets the first keystroke replace the whole name.
                box.SelectAll();
            }
        }

        static void OnExitEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DoubleClickEditTextBox box = (DoubleClickEditTextBox)d;
            // Only a change to true during an edit commits it; a change to false does nothing.
            if ((bool)e.NewValue && box.IsEditing)
            {
                box.EndEdit(true);
            }
        }
    }
}
