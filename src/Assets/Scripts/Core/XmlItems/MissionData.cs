/*
 * Holds one mission's configuration. It is loaded from XML through the Xml attributes on its
 * public fields, and is also written and read by the FastSerializer writer and reader through
 * ISerializable. From these fields it derives localized text, reward amounts, and per-blocking
 * weapon and difficulty ratings; the ratings combine player weapon data with MissionsHelper's
 * mission config. It parses ExternalVariables strings of the form key=value, where the key may be
 * prefixed by "bN." (a 1-based index into BlockingsList) or by a blocking name. These strings are
 * used both to build per-blocking dictionaries and, through CheckExternals, to validate against
 * scene blockings. The deserializing constructor and GetObjectData must keep the same field order,
 * while the NonSerialized caches are rebuilt after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using FastSerializer;
using Zenmetor.Localization;
using UnityEngine;

/// <summary>
/// Serialization goes through the ISerializable constructor and GetObjectData, so a new persisted
/// field has to be added to both of them in the same position.
/// </summary>
[Serializable]
public class MissionData : ISerializable
{
    /// <summary>
    /// Falls back to MissionName while the backing field is null or empty. Since the backing field
    /// starts as string.Empty, MissionName is returned until a non-empty value is set, and setting
    /// null or "" restores the fallback.
    /// </summary>
    [XmlIgnore]
    public string BaseMissionName
    {
        get
        {
            return string.IsNullOrEmpty(_baseMissionName) ? MissionName : _baseMissionName;
        }
        set
        {
            _baseMissionName = value;
        }
    }

    [XmlIgnore]
    public string MissionClassName
    {
        get
        {
            return MissionsHelper.MissionClassName(Class);
        }
    }

    /// <summary>
    /// Derived text properties are XmlIgnore so they stay out of the XML; Name resolves nameId
    /// through Strings at each read.
    /// </summary>
    [XmlIgnore]
    public string Name
    {
        get
        {
            return Strings.GetString(nameId);
        }
    }

    /// <summary>
    /// The objective texts go through Utils.GetLocalFormatString, while Name and BottomDescription
    /// use Strings.GetString directly.
    /// </summary>
    [XmlIgnore]
    public string ObjectiveDescription
    {
        get
        {
            return Utils.GetLocalFormatString(objectiveDescriptionId);
        }
    }

    [XmlIgnore]
    public string MapObjectiveDescription
    {
        get
        {
            return Utils.GetLocalFormatString(mapobjDescriptionId);
        }
    }

    [XmlIgnore]
    public string BottomDescription
    {
        get
        {
            return Strings.GetString(BottomDescriptionId);
        }
    }

    [XmlIgnore]
    public string TrialWeaponDescriptionLocal
    {
        get
        {
            return Strings.GetString(TrialWeaponDescription);
        }
    }

    [XmlIgnore]
    public string HeroicEventId
    {
        get
        {
            return _heroicEventId;
        }
        set
        {
            _heroicEventId = value;
        }
    }

    /// <summary>
    /// Built on first access and then cached, so later edits to CamTransition1 or CamTransition2
    /// are not reflected. Null or empty entries are skipped, giving zero, one or two names; for
    /// example, "" and "t2" give ["t2"].
    /// </summary>
    [XmlIgnore]
    public string[] CamTransitionTrajectories
    {
        get
        {
            if (_camTransitionTrajectories == null)
            {
                List<string> list = new List<string>(2);
                if (!string.IsNullOrEmpty(CamTransition1))
                {
                    list.Add(CamTransition1);
                }

                if (!string.IsNullOrEmpty(CamTransition2))
                {
                    list.Add(CamTransition2);
                }

                _camTransitionTrajectories = list.ToArray();
            }

            return _camTransitionTrajectories;
        }
    }

    /// <summary>
    /// Reads fields in exactly the order GetObjectData writes them, and any mismatch shifts every
    /// later value. Class and GameplayType travel as boxed objects and are cast back here.
    /// NonSerialized caches are not read, so they keep their initial values until rebuilt.
    /// </summary>
    public MissionData(SerializationInfo info, StreamingContext context)
    {
        SerializationReader reader = SerializationReader.GetReader(info);
        MissionName = reader.ReadString();
        nameId = reader.ReadString();
        SceneName = reader.ReadString();
        BlockingsList = reader.ReadArray<string>();
        Class = (MissionClass)reader.ReadObject();
        DifficultyPointsList = reader.ReadArray<float>();
        WeaponTypes = reader.ReadArray<WeaponType>();
        RegionID = reader.ReadString();
        KontagentMissionID = reader.ReadInt32();
        TransitionTimeCameraFlight = reader.ReadArray<float>();
        RewardsSC = reader.ReadArray<int>();
        RewardHC = reader.ReadInt32();
        RewardTC = reader.ReadInt32();
        LoseRewardsSC = reader.ReadArray<int>();
        LoseRewardHC = reader.ReadInt32();
        LoseRewardTC = reader.ReadInt32();
        energyCost = reader.ReadInt32();
        MusicTheme = reader.ReadString();
        AmbientTheme = reader.ReadString();
        GameplayType = (EGamePlayType)reader.ReadObject();
        LightmapPreset = reader.ReadString();
        MissionLimitTime = reader.ReadInt32();
        MissionLimitTimeFlashing = reader.ReadInt32();
        ExternalVariables = reader.ReadArray<string>();
        TextVar1 = reader.ReadString();
        TextVar2 = reader.ReadString();
        mapobjDescriptionId = reader.ReadString();
        objectiveDescriptionId = reader.ReadString();
        Objective1 = reader.ReadString();
        Objective2 = reader.ReadString();
        Objective3 = reader.ReadString();
        BottomDescriptionId = reader.ReadString();
        LadderIdForGrind = reader.ReadArray<string>();
        CamTransition1 = reader.ReadString();
        CamTransition2 = reader.ReadString();
        Hivemind = reader.ReadString();
        TaggingTypes = reader.ReadArray<TaggingType>();
        PrestartTypes = reader.ReadArray<PrestartType>();
        TrialWeapon = reader.ReadString();
        TrialWeaponDescription = reader.ReadString();
        WinCVAItemId = reader.ReadString();
        WinCVAItemCount = reader.ReadInt32();
        WinCVAAdZone = reader.ReadString();
        LoseCVAItemId = reader.ReadString();
        LoseCVAItemCount = reader.ReadInt32();
        LoseCVAAdZone = reader.ReadString();
        RewardItemId = reader.ReadString();
        RewardItemCount = reader.ReadInt32();
    }

    /// <summary>
    /// XmlSerializer needs this parameterless constructor to create instances before filling the
    /// attributed fields.
    /// </summary>
    public MissionData() { }

    /// <summary>
    /// Reward and index lookups delegate to the MissionsHelper singleton, which holds the rules and
    /// range handling for the raw arrays.
    /// </summary>
    public int RewardSC()
    {
        return MissionsHelper.Instance.RewardSC(this);
    }

    public int LoseRewardSC()
    {
        return MissionsHelper.Instance.LoseRewardSC(this);
    }

    public float DifficultyPointsByIdx(int idx)
    {
        return MissionsHelper.Instance.DifficultyPointsByIdx(this, idx);
    }

    public float TransitionTimeCameraFlightByIdx(int idx)
    {
        return MissionsHelper.Instance.TransitionTimeCameraFlight(this, idx);
    }

    public string TransitionTrajectoryName(int idx)
    {
        return MissionsHelper.Instance.TransitionTrajectoryName(this, idx);
    }

    public string GetSceneName()
    {
        return SceneName;
    }

    /// <summary>
    /// Returns [key, value] pairs for entries whose key, after dropping a prefix up to the first
    /// dot, is listed in the ExternalsConfig idsToLocalize. Entries without '=' are skipped. Only
    /// the first two '=' pieces are used, so "b1.title=Hi" yields ["title", "Hi"].
    /// </summary>
    public List<string[]> GetExternalsToLocalize()
    {
        List<string[]> list = new List<string[]>();
        if (ExternalVariables != null)
        {
            foreach (var text in ExternalVariables)
            {
                if (!text.Contains("="))
                {
                    continue;
                }

                var key = text.Split('=')[0];
                if (key.Contains("."))
                {
                    key = key.Split('.')[1];
                }

                var value = text.Split('=')[1];
                if (RefsGameplayTreeCreator.ExternalsConfig.idsToLocalize.Contains(key))
                {
                    list.Add(new[]
                    {
                        key,
                        value
                    });
                }
            }
        }

        return list;
    }

    /// <summary>
    /// For each BlockingsList name, takes the first scene Blocking with that name and appends its
    /// externals text. BlockingsList is read without a null check here, so it must be set.
    /// </summary>
    public string GetAllExternalsText()
    {
        var stringBuilder = new StringBuilder();
        for (int i = 0; i < BlockingsList.Length; i++)
        {
            var blocking = Array.Find(UnityEngine.Object.FindObjectsOfType<Blocking>(), bl => bl.name == BlockingsList[i]);
            if (blocking)
            {
                // The prefix is empty for a single blocking, and "b1.", "b2." and so on otherwise,
                // matching the "bN" prefix that GetExternalVarsDictionary accepts.
                stringBuilder.Append(blocking.GetAllExternalsText(BlockingsList.Length == 1 ? string.Empty : "b" + (i + 1) + "."));
            }
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Validates each external against the blockings in list and reports problems through
    /// logWarningDelegate. Three key forms are handled: "bN.key" picks the Nth name in
    /// BlockingsList, "Name.key" picks a blocking by name, and a bare key searches every blocking
    /// in list. Matching elements then check the value, and a final pass reports duplicated
    /// GameplayRef external ids.
    /// </summary>
    public void CheckExternals(BlockingsList list, Action<string> logDelegate, Action<string> logWarningDelegate)
    {
        if (ExternalVariables == null)
        {
            return;
        }

        foreach (var item in ExternalVariables)
        {
            if (!item.Contains("="))
            {
                logWarningDelegate(MissionName + " has no = in var " + item);
                continue;
            }

            var text = item.Split('=')[0];
            var value = item.Split('=')[1];
            List<Element_Base> elements = null;
            if (text.Contains("."))
            {
                Blocking blocking = null;
                // Only the single character after 'b' is parsed, so indexes run from b1 to b9. If
                // parsing fails, TryParse leaves the index at 0, so after the warning the first
                // listed blocking is used.
                if (text[0] == 'b')
                {
                    var blockingIndex = 0;
                    if (int.TryParse(text.Substring(1, 1), out blockingIndex))
                    {
                        // Converts the 1-based prefix to an array index; "b2" gives 1.
                        blockingIndex--;
                    }
                    else
                    {
                        logWarningDelegate("incorrect blocking name in external " + text);
                    }

                    // With two listed blockings, "b3" gives index 2, which is not below the length
                    // of 2, so the entry is skipped.
                    if (blockingIndex >= BlockingsList.Length)
                    {
                        logWarningDelegate("No blocking with index " + (blockingIndex + 1) + " in mission " + MissionName + ". \"" + item + "\" will be ignored.");
                        continue;
                    }

                    string blockingName = BlockingsList[blockingIndex];
                    blocking = Array.Find(list.Blockings, b => b.name == blockingName);
                    if (!blocking)
                    {
                        logWarningDelegate("No blocking with name " + blockingName + " in mission " + MissionName + ". \"" + item + "\" will be ignored.");
                        continue;
                    }

                    // The key becomes the part after the first dot, and only child Element_Base
                    // components that declare that key are kept. An empty result only warns, and
                    // the value loop below then does nothing.
                    text = text.Split('.')[1];
                    elements = TreeUtils.GetChildComponents<Element_Base>(blocking.gameObject);
                    elements.RemoveAll(e => !e.HasExternalWithKey(text));
                    if (elements.Count == 0)
                    {
                        logWarningDelegate("No external var with key " + text + " in blocking " + blockingName + ". \"" + item + "\" will be ignored.");
                    }
                }
                else
                {
                    // A prefix other than "b<digit>" is treated as a blocking name and looked up
                    // directly in list.
                    var blockingName = text.Split('.')[0];
                    blocking = Array.Find(list.Blockings, b => b.name == blockingName);
                    if (!blocking)
                    {
                        logWarningDelegate("No blocking with name " + blockingName + " in mission " + MissionName + ". \"" + item + "\" will be ignored.");
                        continue;
                    }

                    text = text.Split('.')[1];
                    elements = TreeUtils.GetChildComponents<Element_Base>(blocking.gameObject);
                    elements.RemoveAll(e => !e.HasExternalWithKey(text));
                    if (elements.Count == 0)
                    {
                        logWarningDelegate("No external var with key " + text + " in blocking " + blockingName + ". \"" + item + "\" will be ignored.");
                    }
                }
            }
            else
            {
                // A bare key is searched across every blocking in list, not only the mission's
                // BlockingsList.
                elements = new List<Element_Base>();
                foreach (var sceneBlocking in list.Blockings)
                {
                    var childComponents = TreeUtils.GetChildComponents<Element_Base>(sceneBlocking.gameObject);
                    childComponents.RemoveAll(e => !e.HasExternalWithKey(text));
                    elements.AddRange(childComponents);
                }

                if (elements.Count == 0)
                {
                    logWarningDelegate("No external var with key " + text + " in blockings of scene " + SceneName + ". \"" + item + "\" will be ignored.");
                }
            }

            // Each matching element checks the configured value against its own external
            // definition.
            foreach (var element in elements)
            {
                element.CheckExternalValue(element.GetExternalWithKey(text), value);
            }
        }

        // Only GameplayRefs under blockings named in this mission's BlockingsList take part in the
        // duplicate check.
        var gameplayRefs = new List<GameplayRef>();
        foreach (var sceneBlocking in list.Blockings)
        {
            if (BlockingsList.Contains(sceneBlocking.name))
            {
                gameplayRefs.AddRange(TreeUtils.GetChildComponents<GameplayRef>(sceneBlocking.gameObject));
            }
        }

        // Drops refs with no external variable assigned or with an empty id, since the comparison
        // below reads externalVariable.id.
        gameplayRefs.RemoveAll(r => !r.externalVariable || string.IsNullOrEmpty(r.externalVariable.id));
        foreach (var reference in gameplayRefs)
        {
            // Warns when another ref has the same id and the same parent. It also warns when
            // another ref shares the id anywhere and this mission has an entry whose key before
            // '=' equals that id exactly. Each member of a duplicated pair warns on its own, so a
            // pair gives two warnings.
            if (gameplayRefs.Find(r => r != reference && r.externalVariable.id == reference.externalVariable.id && (r.transform.parent == reference.transform.parent || Array.Find(ExternalVariables, e => e.Split(new[]
            {
                            '='
            })[0] == r.externalVariable.id) != null)))
            {
                logWarningDelegate("external " + reference.externalVariable.id + " is duplicated in " + reference.transform.parent.name);
            }
        }
    }

    /// <summary>
    /// Builds the external values for one blocking, where blockingId is zero-based. Unprefixed keys
    /// apply to every blocking, prefixed keys apply only when the prefix equals "b{blockingId+1}"
    /// or blockingName, and other prefixes are dropped. Later entries overwrite earlier ones. For
    /// example, "speed=3;" followed by "b2.speed=5" gives speed=5 for blockingId 1 and speed=3 for
    /// blockingId 0.
    /// </summary>
    public Dictionary<string, string> GetExternalVarsDictionary(int blockingId, string blockingName)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        if (ExternalVariables != null)
        {
            foreach (var text in ExternalVariables)
            {
                if (text.Contains("="))
                {
                    var key = text.Split('=')[0];
                    var value = text.Split('=')[1];
                    if (key.Contains("."))
                    {
                        var prefix = key.Split('.')[0];
                        if (prefix == "b" + (blockingId + 1) || prefix == blockingName)
                        {
                            key = key.Split('.')[1];
                        }
                        else
                        {
                            key = null;
                        }
                    }

                    if (key != null)
                    {
                        // Trimming comes first, so "4; " loses its space and then its ';' to
                        // become "4". Only one trailing ';' or ',' is removed, so "4;;" becomes
                        // "4;".
                        value = value.Trim();
                        if (value.Length > 0 && (value.ToCharArray()[value.ToCharArray().Length - 1] == ';' || value.ToCharArray()[value.ToCharArray().Length - 1] == ','))
                        {
                            value = value.Substring(0, value.Length - 1);
                        }

                        // Both branches store the value, so the last matching entry in
                        // ExternalVariables wins.
                        if (!dictionary.ContainsKey(key))
                        {
                            dictionary.Add(key, value);
                        }
                        else
                        {
                            dictionary[key] = value;
                        }
                    }
                }
            }
        }

        return dictionary;
    }

    /// <summary>
    /// Maps blocking 1 to Objective2 and blocking 2 to Objective3; any other id, including 0 and
    /// negatives, returns Objective1.
    /// </summary>
    public string GetObjectiveByBlockingId(int blockingId)
    {
        switch (blockingId)
        {
            case 1:
                return Objective2;
            case 2:
                return Objective3;
        }

        return Objective1;
    }

    /// <summary>
    /// An out-of-range id falls back to the last weapon type, or to MACHINE_GUN when the array is
    /// empty. With [A, B], id 5 returns B.
    /// </summary>
    public WeaponType GetWeaponTypeByBlockingId(int blockingId)
    {
        if (blockingId < 0 || blockingId >= WeaponTypes.Length)
        {
            return (WeaponTypes.Length <= 0) ? WeaponType.MACHINE_GUN : WeaponTypes[WeaponTypes.Length - 1];
        }

        return WeaponTypes[blockingId];
    }

    /// <summary>
    /// Returns the blocking with the largest positive gap, keeping the earlier one on ties because
    /// of the strict comparison. It returns 0 when no gap exceeds 0. A blocking with no player
    /// weapon data has a gap of float.MaxValue, so the first such blocking wins.
    /// </summary>
    public int GetWorseBlockingId()
    {
        float maxGap = 0f;
        int result = 0;
        for (int i = 0; i < BlockingsList.Length; i++)
        {
            if (GetWeaponsGapForBlocking(i) > maxGap)
            {
                maxGap = GetWeaponsGapForBlocking(i);
                result = i;
            }
        }

        return result;
    }

    /// <summary>
    /// A positive result means the blocking's difficulty exceeds the player's weapon power;
    /// difficulty 120 against guiPower 100 gives 20.
    /// </summary>
    public float GetWeaponsGapForBlocking(int blockingId)
    {
        var weaponDataForType = MainSingleton.PlayerData.GetWeaponDataForType(GetWeaponTypeByBlockingId(blockingId));
        if (weaponDataForType == null)
        {
            return float.MaxValue;
        }

        var weaponGuiPower = weaponDataForType.guiPower;
        var difficultyPoints = DifficultyPointsByIdx(blockingId);
        return difficultyPoints - weaponGuiPower;
    }

    /// <summary>
    /// Anything but EASY counts as locked, including IMPOSSIBLE_DOWN.
    /// </summary>
    public bool IsLockedByPower(int idx)
    {
        return GetDifficultTypeForBlocking(idx) != DifficultType.EASY;
    }

    /// <summary>
    /// Checks are ordered. A trial weapon makes every blocking EASY, and missing weapon data gives
    /// IMPOSSIBLE_UP. For STORY missions, a region outside the weapon's first-to-last range gives
    /// IMPOSSIBLE_DOWN or IMPOSSIBLE_UP. The result then depends on the difficulty-to-power ratio.
    /// </summary>
    public DifficultType GetDifficultTypeForBlocking(int blockingId)
    {
        if (!string.IsNullOrEmpty(TrialWeapon))
        {
            return DifficultType.EASY;
        }

        var regionIndex = RegionsHelper.RegionId2Index(RegionID);
        var weaponDataForType = MainSingleton.PlayerData.GetWeaponDataForType(GetWeaponTypeByBlockingId(blockingId));
        if (weaponDataForType == null)
        {
            return DifficultType.IMPOSSIBLE_UP;
        }

        if (Class == MissionClass.STORY && regionIndex < weaponDataForType.FirstRegionFromZero)
        {
            return DifficultType.IMPOSSIBLE_DOWN;
        }

        if (Class == MissionClass.STORY && weaponDataForType.LastRegionFromZero < regionIndex)
        {
            return DifficultType.IMPOSSIBLE_UP;
        }

        // A guiPower of 0 makes the ratio infinite, or NaN when difficulty is also 0, and both
        // fail every comparison below, ending at IMPOSSIBLE_UP.
        var weaponPower = (float)weaponDataForType.guiPower;
        var difficultyPoints = DifficultyPointsByIdx(blockingId);
        var powerRatio = difficultyPoints / weaponPower;
        // powerDeltas hold percentages. With hypothetical deltas 100, 120 and 150, difficulty 110
        // against power 100 gives a ratio of 1.1. That is MEDIUM for a non-story mission, while a
        // STORY mission skips MEDIUM and HARD and gets IMPOSSIBLE_UP.
        if (powerRatio <= MissionsHelper.Instance.MissionConfig.powerDeltas[0] / 100f)
        {
            return DifficultType.EASY;
        }

        if (Class != MissionClass.STORY)
        {
            if (powerRatio <= MissionsHelper.Instance.MissionConfig.powerDeltas[1] / 100f)
            {
                return DifficultType.MEDIUM;
            }

            if (powerRatio <= MissionsHelper.Instance.MissionConfig.powerDeltas[2] / 100f)
            {
                return DifficultType.HARD;
            }
        }

        return DifficultType.IMPOSSIBLE_UP;
    }

    /// <summary>
    /// IMPOSSIBLE_UP, and any value without a case, maps to IMPOSSIBLE_UP_COLOR.
    /// </summary>
    public Color GetWeaponColorForBlocking(int blockingId)
    {
        var difficultTypeForBlocking = GetDifficultTypeForBlocking(blockingId);
        switch (difficultTypeForBlocking)
        {
            case DifficultType.EASY:
                {
                    return EASY_COLOR;
                }

            case DifficultType.MEDIUM:
                {
                    return MEDIUM_COLOR;
                }

            case DifficultType.HARD:
                {
                    return HARD_COLOR;
                }

            case DifficultType.IMPOSSIBLE_DOWN:
                {
                    return IMPOSSIBLE_DOWN_COLOR;
                }
        }

        return IMPOSSIBLE_UP_COLOR;
    }

    /// <summary>
    /// Writes the mission text first, then appends each blocking's text after '|', passing its
    /// zero-based position in totalBlockings. Two blockings give "mission|first|second".
    /// </summary>
    public void GenerateTextWithBlockings(Blocking[] totalBlockings)
    {
        GenerateText(totalBlockings);
        var blockingIndex = 0;
        foreach (var blocking in totalBlockings)
        {
            blocking.GenerateText(this, blockingIndex);
            _generatedText = _generatedText + "|" + blocking.GetGeneratedText();
            blockingIndex++;
        }
    }

    public void GenerateText(Blocking[] totalBlockings)
    {
        // Tags in objectiveDescriptionId are replaced using every blocking as IBlocking before
        // localization. Assigning _generatedText discards any blocking text appended earlier.
        _generatedText = Utils.GetLocalFormatString(MissionTextGenerator.ReplaceTagsForMission(objectiveDescriptionId, Array.ConvertAll<Blocking, IBlocking>(totalBlockings, b => b)), objectiveDescriptionId);
    }

    public string GetGeneratedText()
    {
        return _generatedText;
    }

    /// <summary>
    /// Refills the caller's list with blockings matching BlockingsList, in that order, skipping
    /// null entries and taking the first match per name. Duplicate names add the same blocking
    /// twice. The list is returned unchanged when totalBlockings is empty or BlockingsList is null
    /// or empty.
    /// </summary>
    public List<Blocking> SelectBlockingsByNames(Blocking[] totalBlockings, bool forDebug, List<Blocking> _blockings)
    {
        if (totalBlockings.Length == 0)
        {
            return _blockings;
        }

        if (BlockingsList != null && BlockingsList.Length > 0)
        {
            _blockings.Clear();
            for (int i = 0; i < BlockingsList.Length; i++)
            {
                var blocking = Array.Find(totalBlockings, b => b != null && b.name == BlockingsList[i]);
                if (blocking)
                {
                    _blockings.Add(blocking);
                }
            }

            // If no listed name matched, the first of totalBlockings is used so the mission still
            // has a blocking.
            if (_blockings.Count == 0)
            {
                _blockings.Add(totalBlockings[0]);
            }

            // Outside play mode each selected blocking's action tree is switched to use externals.
            if (!Application.isPlaying)
            {
                _blockings.ForEach(b =>
                {
                    b.ActionTree.UseExternals();
                });
            }
        }

        return _blockings;
    }

    /// <summary>
    /// Precedence runs: item count when RewardItemId is set, then the first RewardsSC entry when
    /// positive, then RewardHC when positive, then RewardTC. For example, RewardsSC [0] with
    /// RewardHC 0 and RewardTC 5 gives 5.
    /// </summary>
    public int GetRewardAmount()
    {
        return (!string.IsNullOrEmpty(RewardItemId)) ? RewardItemCount : ((RewardsSC != null && RewardsSC.Length > 0 && RewardsSC[0] > 0) ? RewardsSC[0] : ((RewardHC <= 0) ? RewardTC : RewardHC));
    }

    public RewardType GetRewardType()
    {
        // Returns RewardType numeric codes 1, 2 or 3 by the same SC, then HC, then TC precedence
        // as GetRewardAmount, but without the RewardItemId case.
        return (RewardType)((RewardsSC != null && RewardsSC.Length > 0 && RewardsSC[0] > 0) ? 1 : ((RewardHC <= 0) ? 3 : 2));
    }

    /// <summary>
    /// The mission load runs in the callback given to TellText. The bonus reset and energy spending
    /// follow TellText in this method, so their timing relative to the load depends on when
    /// TellText invokes the callback.
    /// </summary>
    public void StartMission()
    {
        var regionDataBySceneName = RegionsHelper.Instance.GetRegionDataBySceneName(GetSceneName());
        Storyline.TellText(regionDataBySceneName, () =>
        {
            Loading.LoadMission(this);
        });
        // Suit bonuses are reset before the heroic bonuses are added, so bonuses from a previous
        // mission do not carry over.
        MainSingleton.PlayerData.ResetSuitBonuses();
        MainSingleton.PlayerData.AddHeroicSuitBonuses(this);
        MainSingleton.EnergyManager.SpendEnergy(this);
    }

    public MissionData Clone()
    {
        // MemberwiseClone is shallow, so arrays and the cached trajectory array are shared between
        // the clone and the original.
        return (MissionData)MemberwiseClone();
    }

    /// <summary>
    /// Writes fields in the same order the deserializing constructor reads them, then stores the
    /// writer's buffer in info.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        var writer = SerializationWriter.GetWriter();
        writer.Write(MissionName);
        writer.Write(nameId);
        writer.Write(SceneName);
        writer.Write<string>(BlockingsList);
        writer.WriteObject(Class);
        writer.Write<float>(DifficultyPointsList);
        writer.Write<WeaponType>(WeaponTypes);
        writer.Write(RegionID);
        writer.Write(KontagentMissionID);
        writer.Write<float>(TransitionTimeCameraFlight);
        writer.Write<int>(RewardsSC);
        writer.Write(RewardHC);
        writer.Write(RewardTC);
        writer.Write<int>(LoseRewardsSC);
        writer.Write(LoseRewardHC);
        writer.Write(LoseRewardTC);
        writer.Write(energyCost);
        writer.Write(MusicTheme);
        writer.Write(AmbientTheme);
        writer.WriteObject(GameplayType);
        writer.Write(LightmapPreset);
        writer.Write(MissionLimitTime);
        writer.Write(MissionLimitTimeFlashing);
        writer.Write<string>(ExternalVariables);
        writer.Write(TextVar1);
        writer.Write(TextVar2);
        writer.Write(mapobjDescriptionId);
        writer.Write(objectiveDescriptionId);
        writer.Write(Objective1);
        writer.Write(Objective2);
        writer.Write(Objective3);
        writer.Write(BottomDescriptionId);
        writer.Write<string>(LadderIdForGrind);
        writer.Write(CamTransition1);
        writer.Write(CamTransition2);
        writer.Write(Hivemind);
        writer.Write<TaggingType>(TaggingTypes);
        writer.Write<PrestartType>(PrestartTypes);
        writer.Write(TrialWeapon);
        writer.Write(TrialWeaponDescription);
        writer.Write(WinCVAItemId);
        writer.Write(WinCVAItemCount);
        writer.Write(WinCVAAdZone);
        writer.Write(LoseCVAItemId);
        writer.Write(LoseCVAItemCount);
        writer.Write(LoseCVAAdZone);
        writer.Write(RewardItemId);
        writer.Write(RewardItemCount);
        writer.AddToInfo(info);
    }

    /// <summary>
    /// Lazily filled by CamTransitionTrajectories and left out of serialization.
    /// </summary>
    [NonSerialized]
    private string[] _camTransitionTrajectories;

    /// <summary>
    /// Starts empty so BaseMissionName falls back to MissionName until it is set.
    /// </summary>
    [NonSerialized]
    private string _baseMissionName = string.Empty;

    /// <summary>
    /// Filled only by GenerateText and GenerateTextWithBlockings, and read by GetGeneratedText.
    /// </summary>
    [NonSerialized]
    private string _generatedText;

    [NonSerialized]
    private string _heroicEventId;

    [XmlAttribute("MissionName")]
    public string MissionName;

    [XmlAttribute("nameId")]
    public string nameId;

    [XmlAttribute("SceneName")]
    public string SceneName;

    /// <summary>
    /// Names of Blocking objects. Their order defines the zero-based blockingId and the 1-based
    /// "bN" prefixes in ExternalVariables.
    /// </summary>
    [XmlArray("BlockingsList")]
    public string[] BlockingsList;

    [XmlAttribute("Class")]
    public MissionClass Class;

    /// <summary>
    /// Per-blocking difficulty, read through MissionsHelper and compared against weapon guiPower.
    /// </summary>
    [XmlArray("DifficultyPointsList")]
    public float[] DifficultyPointsList;

    /// <summary>
    /// Per-blocking weapon type, indexed by blockingId, with fallback in GetWeaponTypeByBlockingId.
    /// </summary>
    [XmlArray("WeaponTypes")]
    public WeaponType[] WeaponTypes;

    [XmlAttribute("RegionID")]
    public string RegionID;

    [XmlAttribute("KontagentMissionID")]
    public int KontagentMissionID;

    [XmlArray("TransitionTimeCameraFlight")]
    public float[] TransitionTimeCameraFlight;

    [XmlArray("RewardsSC")]
    public int[] RewardsSC;

    [XmlAttribute("RewardHC")]
    public int RewardHC;

    [XmlAttribute("RewardTC")]
    public int RewardTC;

    [XmlArray("LoseRewardsSC")]
    public int[] LoseRewardsSC;

    [XmlAttribute("LoseRewardHC")]
    public int LoseRewardHC;

    [XmlAttribute("LoseRewardTC")]
    public int LoseRewardTC;

    [XmlAttribute("energyCost")]
    public int energyCost;

    [XmlAttribute("MusicTheme")]
    public string MusicTheme;

    [XmlAttribute("AmbientTheme")]
    public string AmbientTheme;

    [XmlAttribute("GameplayType")]
    public EGamePlayType GameplayType;

    [XmlAttribute("LightmapPreset")]
    public string LightmapPreset;

    [XmlAttribute("MissionLimitTime")]
    public int MissionLimitTime;

    [XmlAttribute("MissionLimitTimeFlashing")]
    public int MissionLimitTimeFlashing;

    /// <summary>
    /// Entries of the form "key=value", "bN.key=value" or "BlockingName.key=value".
    /// </summary>
    [XmlArray("ExternalVariables")]
    public string[] ExternalVariables;

    [XmlAttribute("TextVar1")]
    public string TextVar1;

    [XmlAttribute("TextVar2")]
    public string TextVar2;

    [XmlAttribute("mapobjDescriptionId")]
    public string mapobjDescriptionId;

    [XmlAttribute("objectiveDescriptionId")]
    public string objectiveDescriptionId;

    /// <summary>
    /// Objective1 is used for blocking 0 and any id that is not 1 or 2.
    /// </summary>
    [XmlAttribute("Objective1")]
    public string Objective1;

    [XmlAttribute("Objective2")]
    public string Objective2;

    [XmlAttribute("Objective3")]
    public string Objective3;

    [XmlAttribute("BottomDescriptionId")]
    public string BottomDescriptionId;

    [XmlArray("LadderIdForGrind")]
    public string[] LadderIdForGrind;

    [XmlAttribute("CamTransition1")]
    public string CamTransition1;

    [XmlAttribute("CamTransition2")]
    public string CamTransition2;

    [XmlAttribute("Hivemind")]
    public string Hivemind;

    [XmlArray("TaggingTypes")]
    public TaggingType[] TaggingTypes;

    [XmlArray("PrestartTypes")]
    public PrestartType[] PrestartTypes;

    /// <summary>
    /// When non-empty, every blocking is rated EASY regardless of weapon power.
    /// </summary>
    [XmlAttribute("TrialWeapon")]
    public string TrialWeapon;

    [XmlAttribute("TrialWeaponDescription")]
    public string TrialWeaponDescription;

    [XmlAttribute("WinCVAItemId")]
    public string WinCVAItemId;

    [XmlAttribute("WinCVAItemCount")]
    public int WinCVAItemCount;

    [XmlAttribute("WinCVAAdZone")]
    public string WinCVAAdZone;

    [XmlAttribute("LoseCVAItemId")]
    public string LoseCVAItemId;

    [XmlAttribute("LoseCVAItemCount")]
    public int LoseCVAItemCount;

    [XmlAttribute("LoseCVAAdZone")]
    public string LoseCVAAdZone;

    /// <summary>
    /// When set, RewardItemCount becomes the reward amount ahead of the currency rewards.
    /// </summary>
    [XmlAttribute("RewardItemId")]
    public string RewardItemId;

    [XmlAttribute("RewardItemCount")]
    public int RewardItemCount;

    /// <summary>
    /// IMPOSSIBLE_DOWN comes only from the STORY region check. IMPOSSIBLE_UP covers missing weapon
    /// data, a region above the weapon's range, or a ratio above the thresholds.
    /// </summary>
    public enum DifficultType
    {
        EASY,

        MEDIUM,

        HARD,

        IMPOSSIBLE_UP,

        IMPOSSIBLE_DOWN
    }

    /// <summary>
    /// Static RGBA colors in the 0 to 1 range, shared by all instances and returned by
    /// GetWeaponColorForBlocking.
    /// </summary>
    public static Color EASY_COLOR = new Color(0.545f, 1f, 0f, 1f);

    public static Color MEDIUM_COLOR = new Color(1f, 1f, 0f, 1f);

    public static Color HARD_COLOR = new Color(1f, 0.6f, 0.1f, 1f);

    public static Color IMPOSSIBLE_UP_COLOR = new Color(1f, 0f, 0f, 1f);

    public static Color IMPOSSIBLE_DOWN_COLOR = new Color(0.1f, 0.57f, 0.65f, 1f);
}
