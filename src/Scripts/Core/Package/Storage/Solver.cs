using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zenmetor.DecisionTable
{
  // Resolves a decision table for a player: everyone starts in the first variant; each rule whose condition holds for
  // the player's parameters moves them along its transitions (from the variant they are in to another). The result
  // is the data of the variant they end in, and under TRANSITION_HISTORY_KEY the variants they went through
  // ("A>B"), which names their variant. A condition compares numbers when both sides are numbers, else text; a
  // parameter the player lacks makes it false.
  public class Solver : ISolver
  {
    public const string TRANSITION_HISTORY_KEY = "TransitionHistory";

    public Dictionary<string, string> Solve(DecisionTable decisionTable, Dictionary<string, object> parameters)
    {
      if (decisionTable == null || decisionTable.variants == null || decisionTable.variants.Count == 0)
      {
        throw new ArgumentException("Decision table has no variants");
      }
      string current = decisionTable.variants[0].id;
      string history = current;
      if (decisionTable.rules != null)
      {
        foreach (DecisionTable.Rule rule in decisionTable.rules)
        {
          if (rule == null || rule.transitions == null || !Holds(rule.condition, parameters))
          {
            continue;
          }
          foreach (DecisionTable.Transition transition in rule.transitions)
          {
            if (transition.from == current && transition.to != current)
            {
              current = transition.to;
              history += ">" + current;
              break;
            }
          }
        }
      }
      DecisionTable.Variant variant = decisionTable.variants.Find(v => v.id == current);
      if (variant == null)
      {
        throw new KeyNotFoundException("Decision table has no variant " + current);
      }
      Dictionary<string, string> result = new Dictionary<string, string>();
      if (variant.data != null)
      {
        foreach (DataEntry entry in variant.data)
        {
          result[entry.Key] = entry.Value;
        }
      }
      result[TRANSITION_HISTORY_KEY] = history;
      return result;
    }

    private static bool Holds(DecisionTable.Condition condition, Dictionary<string, object> parameters)
    {
      if (condition == null)
      {
        return true;
      }
      object value;
      if (parameters == null || condition.lhsName == null || !parameters.TryGetValue(condition.lhsName, out value) || value == null)
      {
        return false;
      }
      string lhs = Convert.ToString(value, CultureInfo.InvariantCulture);
      double lhsNumber;
      double rhsNumber;
      int comparison = double.TryParse(lhs, NumberStyles.Float, CultureInfo.InvariantCulture, out lhsNumber) &&
                       double.TryParse(condition.rhs, NumberStyles.Float, CultureInfo.InvariantCulture, out rhsNumber)
        ? lhsNumber.CompareTo(rhsNumber)
        : string.CompareOrdinal(lhs, condition.rhs);
      switch (condition.op)
      {
        case DecisionTable.Condition.Operator.Equal: return comparison == 0;
        case DecisionTable.Condition.Operator.NotEqual: return comparison != 0;
        case DecisionTable.Condition.Operator.Larger: return comparison > 0;
        case DecisionTable.Condition.Operator.LargerOrEqual: return comparison >= 0;
        case DecisionTable.Condition.Operator.Less: return comparison < 0;
        case DecisionTable.Condition.Operator.LessOrEqual: return comparison <= 0;
        default: return false;
      }
    }
  }
}
