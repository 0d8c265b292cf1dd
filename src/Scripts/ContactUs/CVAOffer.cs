/// <summary>
/// Holds an offer's mission id, mission result, reward id, placement and, optionally, advertising
/// partners, all read-only after construction. Both constructors route the single reward amount
/// into one of three currency slots, chosen by testing the reward id with Utils currency checks.
/// Callers read the amount through the property for the matching currency.
/// </summary>
public class CVAOffer
{
    private string _missionID = string.Empty;
    private string _missionResult = string.Empty;
    private string _rewardId = string.Empty;

    /// <summary>
    /// Only the slot that matches the reward id's currency receives the amount, and the others stay
    /// 0. If the reward id matches none of the three checks, all three stay 0 and the amount is
    /// dropped.
    /// </summary>
    private int _rewardAmountHC;
    private int _rewardAmountSC;
    private int _rewardAmountGC;

    private CVAOfferPlacement _cvaOfferPlacement;
    /// <summary>
    /// Keeps its default value unless the six-argument constructor is used.
    /// </summary>
    private AdvertisingPartners _advertisingPartners;

    public CVAOffer(string missionID, string missionResult, string rewardId, int rewardAmount, CVAOfferPlacement placement)
    {
        this._missionID = missionID;
        this._missionResult = missionResult;
        this._rewardId = rewardId;
        this._cvaOfferPlacement = placement;

        // The checks run in the order hard, soft, gems, and the first match wins, so an id that
        // passes more than one check fills only the first matching slot.
        if (Utils.IsHardCurrency(this._rewardId))
        {
            _rewardAmountHC = rewardAmount;
        }
        else if (Utils.IsSoftCurrency(this._rewardId))
        {
            _rewardAmountSC = rewardAmount;
        }
        else if (Utils.IsGemsCurrency(this._rewardId))
        {
            _rewardAmountGC = rewardAmount;
        }
    }

    /// <summary>
    /// Same as the five-argument constructor, but also stores the advertising partners.
    /// </summary>
    public CVAOffer(string missionID, string missionResult, string rewardId, int rewardAmount, CVAOfferPlacement placement, AdvertisingPartners advertisingPartners)
    {
        this._missionID = missionID;
        this._missionResult = missionResult;
        this._rewardId = rewardId;
        this._cvaOfferPlacement = placement;
        this._advertisingPartners = advertisingPartners;

        if (Utils.IsHardCurrency(this._rewardId))
        {
            _rewardAmountHC = rewardAmount;
        }
        else if (Utils.IsSoftCurrency(this._rewardId))
        {
            _rewardAmountSC = rewardAmount;
        }
        else if (Utils.IsGemsCurrency(this._rewardId))
        {
            _rewardAmountGC = rewardAmount;
        }
    }

    public string MissionID
    {
        get
        {
            return this._missionID;
        }
    }

    public string MissionResult
    {
        get
        {
            return this._missionResult;
        }
    }
    public string RewardId
    {
        get
        {
            return this._rewardId;
        }
    }

    public int RewardAmounHC
    {
        get
        {
            return _rewardAmountHC;
        }
    }

    public int RewardAmounSC
    {
        get
        {
            return _rewardAmountSC;
        }
    }

    public int RewardAmounGC
    {
        get
        {
            return _rewardAmountGC;
        }
    }

    public CVAOfferPlacement CVAOfferPlacement
    {
        get
        {
            return this._cvaOfferPlacement;
        }
    }

    public AdvertisingPartners AdvertisingPartners
    {
        get
        {
            return this._advertisingPartners;
        }
    }
}
