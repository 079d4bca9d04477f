/*
 * Mirrors two string dependency properties so a change to either one is copied into the other.
 * This lets a one-way textbox text and a find string stay in step through one object. Both start
 * as empty strings, and each change callback writes the opposite property only when the two
 * differ.
 */
using System;
using System.Windows;

namespace Autodesk.AutoCAD.Ribbon
{
    /// <summary>
    /// FindText UI doesn't support two way bindings on textbox.
    /// This class forms a bridge between find string textbox's text and find string.
    /// </summary>
    class FindTextBridge : DependencyObject
    {
        /// <summary>
        /// Registered as attached properties, but the callbacks act only when the owner is a
        /// FindTextBridge; set on any other object, they just store the value.
        /// </summary>
        public static readonly DependencyProperty SourceStringProperty =
            DependencyProperty.RegisterAttached("SourceString", typeof(string), typeof(FindTextBridge),
                new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.None, OnSourceStringChanged));

        public static readonly DependencyProperty TargetStringProperty =
            DependencyProperty.RegisterAttached("TargetString", typeof(string), typeof(FindTextBridge),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.None, OnTargetStringChanged));

        public string SourceString
        {
            get { return (string)GetValue(SourceStringProperty); }
            set { SetValue(SourceStringProperty, value); }
        }

        public string TargetString
        {
            get { return (string)GetValue(TargetStringProperty); }
            set { SetValue(TargetStringProperty, value); }
        }

        private static void OnSourceStringChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FindTextBridge findTextBridge = obj as FindTextBridge;
            if (findTextBridge != null)
            {
                // The inequality test ends the mirroring: after the copy both values match, so the
                // change raised on the other property writes nothing back.
                if (!string.Equals(findTextBridge.SourceString, findTextBridge.TargetString))
                {
                    findTextBridge.TargetString = findTextBridge.SourceString;
                }
            }
        }

        private static void OnTargetStringChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FindTextBridge findTextBridge = obj as FindTextBridge;
            if (findTextBridge != null)
            {
                if (!string.Equals(findTextBridge.SourceString, findTextBridge.TargetString))
                {
                    findTextBridge.SourceString = findTextBridge.TargetString;
                }
            }
        }
    }
}
