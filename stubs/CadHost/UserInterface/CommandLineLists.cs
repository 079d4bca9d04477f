// Stand-in for the CAD host: the lists its command line offers while a name is typed, of the
// commands the host has (its own and the plug-ins') and of its system variables: the names that
// start with the input, then those that hold it (AutoComplete), and the names one or two typing
// mistakes away (AutoCorrect).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.Windows.Data
{
    public enum CommandCompletionType
    {
        Commands
    }

    public enum AutoCorrectType
    {
        AllType,
        MacroType
    }

    /// <summary>A command or system variable name in a list; UnderlyingCommand is the command it runs.</summary>
    public class CommandLineItem
    {
        internal CommandLineItem(string value, bool isSysvar)
        {
            Value = value;
            IsSysvar = isSysvar;
            UnderlyingCommand = isSysvar ? "" : value;
        }

        public string Value { get; private set; }
        public bool IsSysvar { get; private set; }
        public string UnderlyingCommand { get; private set; }
    }

    public class AutoCompleteList : IDisposable
    {
        readonly List<CommandLineItem> items = new List<CommandLineItem>();

        public AutoCompleteList(string input, CommandCompletionType type)
        {
            string typed = (input ?? "").TrimStart('\'', '_', '.', '-').ToUpperInvariant();
            if (typed.Length == 0)
                return;
            List<CommandLineItem> all = CommandLineNames.All().ToList();
            items.AddRange(all.Where(i => i.Value.StartsWith(typed, StringComparison.Ordinal)).OrderBy(i => i.Value, StringComparer.Ordinal));
            items.AddRange(all.Where(i => !i.Value.StartsWith(typed, StringComparison.Ordinal) && i.Value.Contains(typed)).OrderBy(i => i.Value, StringComparer.Ordinal));
        }

        public int Length
        {
            get { return items.Count; }
        }

        public CommandLineItem this[int index]
        {
            get { return items[index]; }
        }

        public void Dispose()
        {
        }
    }

    public class AutoCorrectList : IDisposable
    {
        readonly List<CommandLineItem> items = new List<CommandLineItem>();

        public AutoCorrectList(string input, AutoCorrectType type)
        {
            string typed = (input ?? "").TrimStart('\'', '_', '.', '-').ToUpperInvariant();
            if (typed.Length == 0)
                return;
            var near = CommandLineNames.All()
                .Where(i => type == AutoCorrectType.AllType || !i.IsSysvar)
                .Select(i => new { Item = i, Distance = Distance(i.Value, typed) })
                .Where(x => x.Distance > 0 && x.Distance <= 2)
                .OrderBy(x => x.Distance).ThenBy(x => x.Item.Value, StringComparer.Ordinal)
                .ToList();
            items.AddRange(near.Select(x => x.Item));
            HasClearWinner = near.Count > 0 && near.Count(x => x.Distance == near[0].Distance) == 1;
        }

        /// <summary>True when exactly one name is nearest to the input.</summary>
        public bool HasClearWinner { get; private set; }

        public int Length
        {
            get { return items.Count; }
        }

        public CommandLineItem this[int index]
        {
            get { return items[index]; }
        }

        public void Dispose()
        {
        }

        /// <summary>The number of letters to add, drop or change to turn one name into the other.</summary>
        static int Distance(string a, string b)
        {
            int[,] d = new int[a.Length + 1, b.Length + 1];
            for (int i = 0; i <= a.Length; i++)
                d[i, 0] = i;
            for (int j = 0; j <= b.Length; j++)
                d[0, j] = j;
            for (int i = 1; i <= a.Length; i++)
            {
                for (int j = 1; j <= b.Length; j++)
                    d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + (a[i - 1] == b[j - 1] ? 0 : 1));
            }
            return d[a.Length, b.Length];
        }
    }

    static class CommandLineNames
    {
        internal static IEnumerable<CommandLineItem> All()
        {
            foreach (string name in CadHost.Host.Commands.Keys)
                yield return new CommandLineItem(name.ToUpperInvariant(), false);
            foreach (string name in ApplicationServices.Application.SystemVariableNames)
            {
                if (!name.StartsWith("*"))
                    yield return new CommandLineItem(name.ToUpperInvariant(), true);
            }
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static partial class Application
    {
        /// <summary>The names of the host's system variables.</summary>
        internal static IEnumerable<string> SystemVariableNames
        {
            get { return systemVariableDefaults.Keys.Union(systemVariables.Keys, StringComparer.OrdinalIgnoreCase).ToList(); }
        }
    }
}
