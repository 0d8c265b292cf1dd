/*
 * Fills objective text templates with values read from blockings' action trees. Each public call
 * replaces the static _blockings list with the given blockings, then substitutes {number},
 * {name_single}, {name_plural}, {timer} and {body_part}. Every helper searches all listed
 * blockings, so results reflect the most recent call.
 */
using System.Collections.Generic;
using System.Linq;
using Zenmetor.Localization;

public class MissionTextGenerator
{
    static List<IBlocking> _blockings = new List<IBlocking>();

    public static string ReplaceTagsForBlocking(string template, IBlocking blocking)
    {
        _blockings.Clear();
        _blockings.Add(blocking);
        return ReplaceTags(template);
    }

    public static string ReplaceTagsForMission(string template, IBlocking[] blockings)
    {
        _blockings.Clear();
        _blockings.AddRange(blockings);
        return ReplaceTags(template);
    }

    /// <summary>
    /// Each tag becomes its value still wrapped in braces, so "{number}" with a count of 5 becomes
    /// "{5}". A null or empty template gives an empty string.
    /// </summary>
    static string ReplaceTags(string template)
    {
        if (string.IsNullOrEmpty(template))
        {
            return string.Empty;
        }

        if (template.Contains("{number}"))
        {
            template = template.Replace("{number}", "{" + GetTargetNumber() + "}");
        }

        if (template.Contains("{name_single}"))
        {
            template = template.Replace("{name_single}", "{" + GetTargetName(false) + "}");
        }

        if (template.Contains("{name_plural}"))
        {
            template = template.Replace("{name_plural}", "{" + GetTargetName(true) + "}");
        }

        if (template.Contains("{timer}"))
        {
            template = template.Replace("{timer}", "{" + GetTimer() + "}");
        }

        if (template.Contains("{body_part}"))
        {
            template = template.Replace("{body_part}", "{" + GetBodyPart() + "}");
        }

        return template;
    }

    static List<T> GetTreeElements<T>() where T : class
    {
        List<T> elements = new List<T>();
        _blockings.ForEach(b => elements.AddRange(b.CollectTreeElements<T>()));
        return elements;
    }

    /// <summary>
    /// First drops escape counters that hide their counter. If more than one condition remains,
    /// every hidden one is dropped, then only those sharing the first one's counter name are kept.
    /// For example, a shown "kills", a hidden escape "kills" and a shown "escaped" end as the
    /// single shown "kills".
    /// </summary>
    static List<Cond_BaseSpawnerCounter> GetSpawnCounterConditions()
    {
        List<Cond_BaseSpawnerCounter> conds = GetTreeElements<Cond_BaseSpawnerCounter>();

        conds.RemoveAll(c => c == null);

        // EscapeType is only consulted for counters with a non-null name.
        conds.RemoveAll(c => c.CounterName != null && c.EscapeType() && !c.showCounter);
        if (conds.Count > 1)
        {
            conds.RemoveAll(c => !c.showCounter);
        }

        if (conds.Count != 0)
        {
            var cname = conds[0].CounterName;
            conds.RemoveAll(c => c.CounterName != cname);
        }

        return conds;
    }

    static string GetTargetNumber()
    {
        int n = 0;
        List<Cond_BaseSpawnerCounter> conds = GetSpawnCounterConditions();
        // Sums n over the chosen counters; a total of zero with any spawner checker present reads
        // as the localized "all".
        conds.ForEach(c => n += c.n);

        if (n == 0 && GetTreeElements<Cond_BaseSpawnerChecker>().Count > 0)
        {
            return Strings.GetString("all");
        }

        return n.ToString();
    }

    static string GetTargetName(bool plural)
    {
        List<Cond_BaseSpawnerCounter> sCounters = GetSpawnCounterConditions();
        List<Cond_BaseSpawnerChecker> sCheckers = GetTreeElements<Cond_BaseSpawnerChecker>();

        if (sCounters.Count > 0 || sCheckers.Count > 0)
        {
            // LetRandom is off while the node's enemy settings are collected and on again
            // afterwards.
            BlockingSpawnersController.LetRandom = false;
            // The first counter's node is preferred over the first checker's.
            List<EnemySetting> eSettings = (sCounters.Count > 0 ? sCounters[0].GetNode() : sCheckers[0].GetNode()).GetAllEnemySettings();
            BlockingSpawnersController.LetRandom = true;
            if (eSettings.Count > 0)
            {
                return Singleton<AIConfiguration>.Instance.GetTargetName(eSettings[0], plural, true);
            }
        }
        return Strings.GetString("Unknown Enemy");
    }

    static string GetTimer()
    {
        List<SampleANode_Timer> timers = GetTreeElements<SampleANode_Timer>();
        // Timers shown as None or HUD_PeaceTime are ignored, and the first remaining timer
        // supplies its TriggerAfterSeconds.
        timers.RemoveAll(t => t.ShowType == TimerShowType.None || t.ShowType == TimerShowType.HUD_PeaceTime);

        if (timers.Count > 0)
        {
            return timers[0].TriggerAfterSeconds.ToString();
        }
        return Strings.GetString("Unknown Time");
    }

    static string GetBodyPart()
    {
        List<ANode_AIHumanSpawner> spawners = GetTreeElements<ANode_AIHumanSpawner>();
        // Only human spawner nodes whose first special param names a body part other than NONE
        // count.
        spawners.RemoveAll(s => s.specialParams.Count == 0 || s.specialParams[0].partOfBodyWoundedType == PartOfBodyWoundedType.NONE);
        if (spawners.Count > 0)
        {
            return AIAnimatedModel_Human.GetTextByBodyWoundedType(spawners[0].specialParams[0].partOfBodyWoundedType);
        }
        return Strings.GetString("Unknown Body Part");
    }
}
