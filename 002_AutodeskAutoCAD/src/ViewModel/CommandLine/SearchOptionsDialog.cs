/*
 * DlgSearchOptions holds the dialog's values, and the window's controls bind straight to them. The
 * constructor sets Options as DataContext but builds the rows only on Loaded, so a caller fills
 * Options, including ContentItems and SupportAutoCorrect, between construction and showing. Edits
 * reach Options as they are made, so Options still holds them after Cancel, and DialogResult is
 * what tells the caller whether to keep them.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Autodesk.AutoCAD.ViewModel.CommandLine
{
    /// <summary>
    /// The values the input search options dialog edits.
    /// </summary>
    internal class DlgSearchOptions
    {
        /// <summary>
        /// One content kind as the dialog shows it. Name is fixed, while Enabled has a public
        /// setter so the check box binding can write back to it.
        /// </summary>
        public class ContentItem
        {
            public ContentItem(string name, bool enabled)
            {
                Name = name;
                Enabled = enabled;
            }

            public string Name { get; private set; }
            public bool Enabled { get; set; }
        }

        public bool AutoComplete { get; set; }
        public bool AutoCorrect { get; set; }
        public bool SupportAutoCorrect { get; set; }
        public int DelayTime { get; set; }
        public int MisTypeTimes { get; set; }
        public bool RememberMisType { get; set; }
        public bool SearchContent { get; set; }
        public bool MidString { get; set; }
        public bool DisplaySysvar { get; set; }
        public bool SeparateSysvar { get; set; }
        public bool SortByUsage { get; set; }
        /// <summary>
        /// Filled by the caller. Build reads it once, so items added after the window loads get no
        /// check box.
        /// </summary>
        public List<ContentItem> ContentItems { get; } = new List<ContentItem>();
    }

    /// <summary>
    /// The input search options dialog: a check box for each option, the delay and the number of
    /// mistypes, the content kinds in search order with a check box each, OK and Cancel.
    /// </summary>
    internal class SearchOptionsDialog : Window
    {
        readonly StackPanel mPanel = new StackPanel();

        public SearchOptionsDialog()
        {
            Title = "Input Search Options";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            // Bindings without their own source resolve against Options; the content rows replace
            // this with their own item.
            DataContext = Options;
            // Rows are built when the window loads, so Options values set after construction, such
            // as SupportAutoCorrect and ContentItems, are the ones the rows use.
            Loaded += (sender, e) => Build();
            Content = mPanel;
        }

        public DlgSearchOptions Options { get; } = new DlgSearchOptions();

        void Build()
        {
            AddCheckBox("Enable AutoComplete", "AutoComplete");
            // IsEnabled is read only once, so changing SupportAutoCorrect after the window loads
            // does not change this box.
            AddCheckBox("AutoCorrect user input", "AutoCorrect").IsEnabled = Options.SupportAutoCorrect;
            AddNumber("Remember corrections after this many mistypes", "MisTypeTimes");
            AddCheckBox("Remember corrected mistypes", "RememberMisType");
            AddCheckBox("Search system variables", "DisplaySysvar");
            AddCheckBox("Display separate suggestions for system variables", "SeparateSysvar");
            AddCheckBox("Sort suggestions by usage", "SortByUsage");
            AddCheckBox("Enable mid-string AutoComplete", "MidString");
            AddNumber("Delay time (milliseconds)", "DelayTime");
            AddCheckBox("Search content", "SearchContent");
            // Content rows appear in list order, which is the search order; the dialog offers no
            // way to reorder them.
            foreach (DlgSearchOptions.ContentItem item in Options.ContentItems)
            {
                // Each content row takes its item as DataContext, so the Enabled path binds to the
                // item and not to Options. The wider left margin sets the rows in under Search
                // content.
                CheckBox box = new CheckBox { Content = item.Name, DataContext = item, Margin = new Thickness(16, 2, 2, 2) };
                box.SetBinding(CheckBox.IsCheckedProperty, new Binding("Enabled"));
                mPanel.Children.Add(box);
            }

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Button ok = new Button { Content = "OK", IsDefault = true, Width = 75, Margin = new Thickness(4) };
            // Setting DialogResult closes the window, which works only when it was opened with
            // ShowDialog.
            ok.Click += (sender, e) => DialogResult = true;
            // IsCancel makes Escape and this button close the window with DialogResult false, with
            // no handler needed.
            Button cancel = new Button { Content = "Cancel", IsCancel = true, Width = 75, Margin = new Thickness(4) };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            mPanel.Children.Add(buttons);
        }

        /// <summary>
        /// Returns the box so the caller can set more on it, as Build does for the AutoCorrect row.
        /// </summary>
        CheckBox AddCheckBox(string text, string path)
        {
            CheckBox box = new CheckBox { Content = text, Margin = new Thickness(2) };
            box.SetBinding(CheckBox.IsCheckedProperty, new Binding(path));
            mPanel.Children.Add(box);
            return box;
        }

        void AddNumber(string text, string path)
        {
            StackPanel row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(2) };
            row.Children.Add(new TextBlock { Text = text, Margin = new Thickness(0, 0, 4, 0) });
            TextBox box = new TextBox { Width = 60 };
            // The int property goes through the text box's default two-way binding, which converts
            // on focus loss using the current culture. Text that does not convert leaves the value
            // unchanged.
            box.SetBinding(TextBox.TextProperty, new Binding(path) { ConverterCulture = CultureInfo.CurrentCulture });
            row.Children.Add(box);
            mPanel.Children.Add(row);
        }
    }
}
