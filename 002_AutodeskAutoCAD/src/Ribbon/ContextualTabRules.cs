namespace Autodesk.AutoCAD.Ribbon
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// A contextual tab rule: when its condition holds after one of its triggers, its tabs are
    /// shown. Uid is the name tab selectors of customization files use for it.
    /// </summary>
    public class Rule
    {
        [Flags]
        public enum TriggerCondition
        {
            None = 0,
            Selection = 1,
            SystemVariable = 2
        }

        public Rule(string uid, TriggerCondition trigger, Func<bool> condition)
        {
            Uid = uid;
            Trigger = trigger;
            Condition = condition;
            Tabs = new List<string>();
        }

        public string Uid { get; private set; }

        public TriggerCondition Trigger { get; private set; }

        public string Theme { get; set; }

        public bool Activate { get; set; }

        public List<string> Tabs { get; private set; }

        internal Func<bool> Condition { get; private set; }
    }

    /// <summary>
    /// Decides which contextual tabs to show.
    /// </summary>
    public interface ITabEvaluator
    {
        Collection<Rule> Rules { get; }

        ICollection<string> Evaluate(Rule.TriggerCondition trigger);
    }

    /// <summary>
    /// Shows the tabs of every rule that reacts to the trigger and whose condition holds.
    /// </summary>
    internal class RuleTabEvaluator : ITabEvaluator
    {
        readonly Collection<Rule> mRules = new Collection<Rule>();

        public Collection<Rule> Rules
        {
            get { return mRules; }
        }

        public ICollection<string> Evaluate(Rule.TriggerCondition trigger)
        {
            List<string> tabIds = new List<string>();
            foreach (Rule rule in mRules)
            {
                if ((rule.Trigger & trigger) == 0 || !rule.Condition())
                {
                    continue;
                }
                foreach (string tabId in rule.Tabs)
                {
                    if (!tabIds.Contains(tabId))
                    {
                        tabIds.Add(tabId);
                    }
                }
            }
            return tabIds;
        }
    }

    /// <summary>
    /// Builds the contextual tab evaluator. The rule definitions are part of the host's
    /// customization, which this layer does not read, so the evaluator starts without rules.
    /// </summary>
    public static class TabEvaluatorFactory
    {
        public static ITabEvaluator Load()
        {
            return new RuleTabEvaluator();
        }
    }
}
