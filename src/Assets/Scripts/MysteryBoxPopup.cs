/*
 * Runs a slot-machine style mystery box: the box's reward parts sit in a horizontal strip, the
 * player buys spins, and each spin scrolls the strip until a randomly chosen part stops under the
 * arrows. Buttons never spin directly; they only raise a spin count kept in PlayerData, and Update
 * starts the Spin coroutine whenever that count is positive and the state is Idle. Spin picks the
 * winner first, recycles items from the left edge to the right end while moving them, slows down
 * onto the winner after Stop, waits for the claim, then takes one spin off the count and returns
 * to Idle, which starts the next spin if any remain. Init must run after Awake, since it relies on
 * the looked-up UI parts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using Zenmetor.Localization;
using Zenmetor.RuntimeDataProtection;

public class MysteryBoxPopup : NUIPopup
{
    /// <summary>
    /// Idle shows the buy buttons and lets Update start a spin; Spinning accelerates the strip;
    /// Stopped covers slowing onto the winner and the claim that follows.
    /// </summary>
    private enum State
    {
        Idle,
        Spinning,
        Stopped
    }

    /// <summary>
    /// Gap between neighbouring items in tree-local units; Spin also uses it to find where the left
    /// edge of the strip lies.
    /// </summary>
    private const float MysteryBoxItemOffset = 600f;
    public GameObject RewardEffect;
    public float RewardEffectDelay;
    public GameObject ClaimEffect;

    private UILabel _title;
    private UILabel _label;
    private UISimpleButton _closeButton;
    private UIMainButton _spinOnceButton;
    private UIMainButton _spinFiveTimesButton;
    private UIMainButton _stopButton;
    private UISprite _lowerArrow;
    private UISprite _upperArrow;
    private UISprite _leftArrow;
    private UISprite _rightArrow;
    private UIDraggablePanel _dragPanel;
    private BoxCollider _dragInput;
    private Transform _treeContainer;
    private GameObject _effect;
    private State _state;
    /// <summary>
    /// These defaults stand until Init overwrites them from the shop item.
    /// </summary>
    private string _boxName = "box_hc";
    private string _currency = Utils.HardCurrencyName();
    /// <summary>
    /// Part count at the last fill; Spin treats it as the strip length, and the centre slot is
    /// index _numMysteryBoxItems / 2.
    /// </summary>
    private int _numMysteryBoxItems;
    private int _spinOncePrice = 10;
    private int _spinFiveTimesPrice = 30;
    /// <summary>
    /// Kept in left-to-right order, which the insertion logic and the recycling in Spin depend on.
    /// </summary>
    private List<MysteryBoxItem> _mysteryBoxItems = new List<MysteryBoxItem>();
    private MysteryBoxShopItem _mysteryBox;
    /// <summary>
    /// The winning part is stored by id because its item's index in the list changes as the strip
    /// recycles.
    /// </summary>
    private Encrypted<string> droppedItemId;

    public static MysteryBoxPopup Open()
    {
        return NUIWindow.Open<MysteryBoxPopup>();
    }

    private void Awake()
    {
        transform.position += Vector3.forward * -0.5f;
        GetComponent(ref _title, "Top/PopupTitle/Label");
        _title.text = Strings.GetString("MYSTERY BOX");
        GetComponent(ref _label, "Center/Label");
        GetComponent(ref _closeButton, "Top/CloseButton");
        _closeButton.onClick = () => { Close(); };
        GetComponent(ref _spinOnceButton, "Bottom/SpinOnceButton");
        // This handler only adds one spin to the count; Update then starts Spin. A price of zero
        // fails the first test and falls through to the not-enough-money prompt.
        _spinOnceButton.onClick = () =>
        {
            if (_spinOncePrice > 0 && MainSingleton.PlayerData.IsEnoughMoney(_currency, _spinOncePrice))
            {
                MainSingleton.PlayerData.AddMysteryBoxSpinCount(_boxName, 1);
            }
            else
            {
                MainSingleton.NUI.ShowNotEnoughMoney(null, _currency, _spinOncePrice);
            }
        };
        GetComponent(ref _spinFiveTimesButton, "Bottom/SpinFiveTimesButton");
        _spinFiveTimesButton.onClick = () =>
        {
            // Money is taken in whichever of the three currencies the box uses, with the matching
            // analytics sink, before five spins are added.
            if (_spinFiveTimesPrice > 0 && MainSingleton.PlayerData.IsEnoughMoney(_currency, _spinFiveTimesPrice))
            {
                if (Utils.IsSoftCurrency(_currency))
                {
                    MainSingleton.PlayerData.ReduceSoftCurrency(_spinFiveTimesPrice);
                    GameAnalytics.SinkSC(_spinFiveTimesPrice, _mysteryBox.IdForAnalytics, _mysteryBox.NameForAnalytics, _mysteryBox.ItemCategoryForAnalytics, _mysteryBox.RegionNumberForAnalytics.ToString());
                }
                else if (Utils.IsHardCurrency(_currency))
                {
                    MainSingleton.PlayerData.ReduceHardCurrency(_spinFiveTimesPrice);
                    GameAnalytics.SinkHC(_spinFiveTimesPrice, _mysteryBox.IdForAnalytics, _mysteryBox.NameForAnalytics, _mysteryBox.ItemCategoryForAnalytics, _mysteryBox.RegionNumberForAnalytics.ToString());
                }
                else if (Utils.IsGemsCurrency(_currency))
                {
                    MainSingleton.PlayerData.ReduceGemsCurrency(_spinFiveTimesPrice);
                    GameAnalytics.SinkGC(_spinFiveTimesPrice, _mysteryBox.IdForAnalytics, _mysteryBox.NameForAnalytics, _mysteryBox.ItemCategoryForAnalytics, _mysteryBox.RegionNumberForAnalytics.ToString());
                }
                MainSingleton.PlayerData.AddMysteryBoxSpinCount(_boxName, 5);
            }
            else
            {
                MainSingleton.NUI.ShowNotEnoughMoney(null, _currency, _spinFiveTimesPrice);
            }
        };
        GetComponent(ref _stopButton, "Bottom/StopButton");
        _stopButton.onClick = () =>
        {
            _state = State.Stopped;
        };
        _lowerArrow = transform.Find("Center/LowerArrow").GetComponent<UISprite>();
        _upperArrow = transform.Find("Center/UpperArrow").GetComponent<UISprite>();
        _leftArrow = transform.Find("Center/LeftArrow").GetComponent<UISprite>();
        _rightArrow = transform.Find("Center/RightArrow").GetComponent<UISprite>();
        _dragPanel = transform.Find("Items/List").GetComponent<UIDraggablePanel>();
        _dragInput = transform.Find("Items/List/Input").GetComponent<BoxCollider>();
        _treeContainer = transform.Find("Items/List/Tree");
        _effect = transform.Find("Effect").gameObject;
    }

    private void Start()
    {

    }

    private void DropItem()
    {
        // The winner is decided before any motion, so the animation only has to land it under the
        // arrows.
        MysteryBoxPartShopItem item = RewardHelper.GetRandomReward(_mysteryBox.Parts);
        droppedItemId = item.id;

        Debug.Log("Dropped item: " + item.IsFeatured() + "/ " + item.RewardType + "/ " + item.RewardId + "/ " + item.RewardAmount);
    }

    private int GetDroppedItemIndex()
    {
        // Returns -1 when no item in the strip has the dropped id; GetWinningMysteryBoxItem would
        // then index out of range.
        return _mysteryBoxItems.FindIndex(obj => obj.itemData.id == droppedItemId);
    }

    private MysteryBoxItem GetWinningMysteryBoxItem()
    {
        return _mysteryBoxItems[GetDroppedItemIndex()];
    }

    private MysteryBoxItem AddMysteryBoxItem(MysteryBoxPartShopItem mysteryBoxPartShopItem, bool initialFill)
    {
        MysteryBoxItem mysteryBoxItem = NUIElement.Create<MysteryBoxItem>("MysteryBoxItem");
        mysteryBoxItem.transform.SetParent(_treeContainer);
        mysteryBoxItem.transform.Reset();

        bool preserve = false;
        float deltaOriginal = initialFill? _dragPanel.transform.position.x : 0f;

        if (initialFill)
        {
            int sign = _mysteryBoxItems.Count % 2 == 0 ? _mysteryBoxItems.Count / 2 : -(_mysteryBoxItems.Count + 1) / 2;

            mysteryBoxItem.transform.position += Vector3.right * (MysteryBoxItemOffset * sign - deltaOriginal);
            preserve = Mathf.Sign(sign) < 0f;

            // The initial fill spreads parts outward from the centre: the first sits at 0, odd
            // counts go one gap left of the front item and are inserted at index 0, even counts go
            // one gap right of the last. With parts A to E this gives B at -600, C at +600, D at
            // -1200, E at +1200, and list order D, B, A, C, E.
            if (_mysteryBoxItems.Count == 0)
            {
                mysteryBoxItem.transform.localPosition = Vector3.zero;
            }
            else if (_mysteryBoxItems.Count % 2 == 0)
            {
                mysteryBoxItem.transform.localPosition = _mysteryBoxItems.Last().transform.localPosition + Vector3.right * MysteryBoxItemOffset;
                preserve = false;
            }
            else
            {
                mysteryBoxItem.transform.localPosition = _mysteryBoxItems.First().transform.localPosition - Vector3.right * MysteryBoxItemOffset;
                preserve = true;
            }
        }
        else
        {
            // A recycled item goes one gap past the right end, using the current spacing between
            // the first two items, so at least two items must be present.
            Vector3 offset = _mysteryBoxItems[1].transform.localPosition - _mysteryBoxItems[0].transform.localPosition;
            mysteryBoxItem.transform.localPosition = _mysteryBoxItems.Last().transform.localPosition + offset;
        }

        mysteryBoxItem.Init(mysteryBoxPartShopItem, false, false);

        if (preserve)
        {
            _mysteryBoxItems.Insert(0, mysteryBoxItem);
        }
        else
        {
            _mysteryBoxItems.Add(mysteryBoxItem);
        }
        
        // Each insertion recentres the drag collider over the strip.
        CorrectDragInput();

        return mysteryBoxItem;
    }

    private MysteryBoxItem ForceItemReappearing(int itemIndex)
    {
        // The winner's item is removed, the rightmost item takes over its slot and world position,
        // and a fresh item for the same part is built at the right end and returned. The winner
        // then has to travel the whole strip again before reaching the arrows.
        MysteryBoxItem itemToDestroy = _mysteryBoxItems[itemIndex];
        _mysteryBoxItems.RemoveAt(itemIndex);

        //portional repositioning - shifting last item to the left
        MysteryBoxItem itemToShift = _mysteryBoxItems[_mysteryBoxItems.Count - 1];
        _mysteryBoxItems.RemoveAt(_mysteryBoxItems.Count - 1);
        itemToShift.transform.position = itemToDestroy.transform.position;
        _mysteryBoxItems.Insert(itemIndex, itemToShift);

        MysteryBoxPartShopItem mysteryBoxPartShopItem = itemToDestroy.itemData;

        UnityEngine.Object.Destroy(itemToDestroy.gameObject);
        return AddMysteryBoxItem(mysteryBoxPartShopItem, false);
    }

    private void CorrectDragInput()
    {
        // Sets the collider's x to the mean world x of all items, leaving y and z unchanged.
        Vector3 position = _dragInput.transform.position;
        position.x = 0f;

        foreach (MysteryBoxItem item in _mysteryBoxItems)
        {
            position.x += item.transform.position.x;
        }

        position.x /= _mysteryBoxItems.Count;
        _dragInput.transform.position = position;
    }

    private void CleanupMysteryBoxItems()
    {
        foreach (var item in _mysteryBoxItems)
        {
            // Unity destroys objects at the end of the frame, but the list is cleared at once so
            // new items can be added straight away.
            UnityEngine.Object.Destroy(item.gameObject);
        }

        _mysteryBoxItems.Clear();
    }

    private void FillItems()
    {
        CleanupMysteryBoxItems();

        var items = _mysteryBox.Parts;
        _numMysteryBoxItems = items.Count();

        foreach (var item in items)
        {
            AddMysteryBoxItem(item, true);
        }
    }

    protected override void OnActivate()
    {    
        // Every activation resets the popup to the idle layout: buy buttons and side arrows shown,
        // Stop and the vertical arrows hidden.
        _spinOnceButton.gameObject.SetActive(true);
        _spinFiveTimesButton.gameObject.SetActive(true);
        _stopButton.gameObject.SetActive(false);
        _state = State.Idle;
        _leftArrow.gameObject.SetActive(true);
        _rightArrow.gameObject.SetActive(true);
        _upperArrow.gameObject.SetActive(false);
        _lowerArrow.gameObject.SetActive(false);

        base.OnActivate();
    }

    protected override void OnDeactivate()
    {
        // If deactivation happens while stopped, the winner's reward is granted and one spin
        // consumed here, so the pending spin still gets resolved.
        if (_state == State.Stopped)
        {
            GetWinningMysteryBoxItem().ReciveReward();
            MainSingleton.PlayerData.AddMysteryBoxSpinCount(_boxName, -1);
        }

        base.OnDeactivate();
    }

    private IEnumerator Spin()
    {
        bool isSpinningFinished = false;
        bool stopEngine = false;
        float speed = 0f;
        const float maxSpeed = 9f;
        const float acceleration = 27f;
        int numProcessedItems = _numMysteryBoxItems;
        WaitForEndOfFrame frame = new WaitForEndOfFrame();

        _leftArrow.gameObject.SetActive(false);
        _rightArrow.gameObject.SetActive(false);
        _upperArrow.gameObject.SetActive(true);
        _lowerArrow.gameObject.SetActive(true);
        _stopButton.SetText(Strings.GetString("STOP"), string.Empty);
        _state = State.Spinning;
        _closeButton.gameObject.SetActive(false);
        _spinOnceButton.gameObject.SetActive(false);
        _spinFiveTimesButton.gameObject.SetActive(false);
        _stopButton.gameObject.SetActive(true);
        _dragInput.enabled = false;
        _stopButton.onClick = () =>
        {
            _state = State.Stopped;
            _stopButton.SetStyle(UIMainButton.Style.Disabled);
        };
        _closeButton.onClick = () => { };

        DropItem();
        // Keeps running while spinning or while speed is above zero; setting speed to zero after
        // Stop ends the loop.
        while (_state == State.Spinning || speed > 0f || numProcessedItems < _numMysteryBoxItems)
        {
            if (_state == State.Spinning || numProcessedItems < _numMysteryBoxItems)
            {
                // At 27 units/s² the speed reaches the 9 units/s cap after one third of a second.
                speed = Mathf.Min(maxSpeed, speed + acceleration * Time.deltaTime);
            }
            else
            {
                // Slowing starts only once the winner has been recycled to the last slot, so it
                // approaches the arrows from the right.
                if (isSpinningFinished == false && GetDroppedItemIndex() == _numMysteryBoxItems - 1)
                {
                    isSpinningFinished = true;
                }

                // Runs once after Stop: if the winner sits at or left of index N/2 - 2 (index 2 or
                // less for N = 8), it is sent to the right end at once.
                if (stopEngine == false && GetDroppedItemIndex() <= _numMysteryBoxItems / 2 - 2)
                {
                    ForceItemReappearing(GetDroppedItemIndex());

                    stopEngine = true;
                }

                if (isSpinningFinished)
                {
                    // While the winner is still right of the arrow, speed is capped by a linear
                    // ramp over the last 3 units: at 1.5 units away the cap is 4.5, and it reaches
                    // zero at the arrow.
                    float distanceFromCenter = _upperArrow.transform.position.x - _mysteryBoxItems[GetDroppedItemIndex()].transform.position.x;

                    if (distanceFromCenter < 0f)
                    {
                        float quadrupleCoeficient = Mathf.Abs(distanceFromCenter);
                        float linearCoeficient = Mathf.Clamp01(quadrupleCoeficient / 3f);
                        float deceleration = Mathf.Lerp(0f, maxSpeed, linearCoeficient);
                        speed = Mathf.Min(speed, deceleration);

                        if (speed <= 0.1f)
                        {
                            speed = 0f;

                            if (GetDroppedItemIndex() == _numMysteryBoxItems / 2)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            foreach (MysteryBoxItem item in _mysteryBoxItems)
            {
                item.transform.position -= Vector3.right * speed * Time.deltaTime;
            }

            // Once the front item moves past -(N/2) × 600 local units (-1200 for five parts), it
            // is destroyed and rebuilt at the right end with the same part.
            if (_mysteryBoxItems[0].transform.localPosition.x < -1 * (_numMysteryBoxItems / 2) * MysteryBoxItemOffset)
            {
                MysteryBoxPartShopItem mysteryBoxPartShopItem = _mysteryBoxItems[0].itemData;
                UnityEngine.Object.Destroy(_mysteryBoxItems[0].gameObject);
                _mysteryBoxItems.RemoveAt(0);
                AddMysteryBoxItem(mysteryBoxPartShopItem, false);
                numProcessedItems++;
            }

            CorrectDragInput();

            yield return frame;
        }
        // The claim effect stays until the player claims and is then destroyed after 0.25 s.
        GameObject claimEffectInstance = null;
        if (ClaimEffect)
        {
            claimEffectInstance = Instantiate(ClaimEffect, _effect.transform.position, _effect.transform.localRotation) as GameObject;
            Util.SetParent(claimEffectInstance, _effect.gameObject);
        }
        // Read before a possible FillItems call rebuilds the strip at the end of this coroutine.
        bool isPrizeFeatured = GetWinningMysteryBoxItem().itemData.IsFeatured();

        // The label says Spin Again when more than this spin remains on the count, otherwise Claim
        // Reward.
        if (MainSingleton.PlayerData.GetMysteryBoxSpinCount(_boxName) > 1)
        {
            _stopButton.SetText(Strings.GetString("SPIN\nAGAIN"), string.Empty);
        }
        else
        {
            _stopButton.SetText(Strings.GetString("CLAIM\nREWARD"), string.Empty);
        }
        _stopButton.SetStyle(UIMainButton.Style.Normal);
        // Claiming animates the winner, grants the reward, plays a 2 s reward effect, and brings
        // back the close button.
        _stopButton.onClick = () =>
        {
            GetWinningMysteryBoxItem().Animate();
            GetWinningMysteryBoxItem().ReciveReward();

            if (claimEffectInstance)
            {
                Destroy(claimEffectInstance, 0.25f);
            }

            if (RewardEffect)
            {
                GameObject rewardEffectInstance = Instantiate(RewardEffect, _effect.transform.position, _effect.transform.localRotation) as GameObject;
                Util.SetParent(rewardEffectInstance, _effect.gameObject);
                Destroy(rewardEffectInstance, 2f);
            }

            _stopButton.SetStyle(UIMainButton.Style.Disabled);
            _closeButton.gameObject.SetActive(true);
        };

        // Waits frame by frame until the winner reports that its reward was received.
        while (true)
        {
            if (GetWinningMysteryBoxItem().IsRewardReceived())
            {
                break;
            }

            yield return frame;
        }

        yield return new WaitForSeconds(1f);

        _stopButton.SetStyle(UIMainButton.Style.Normal);
        _stopButton.onClick = () =>
        {
            _state = State.Stopped;
        };
        _dragInput.enabled = true;
        _spinOnceButton.gameObject.SetActive(true);
        _spinFiveTimesButton.gameObject.SetActive(true);
        _stopButton.gameObject.SetActive(false);
        // One spin is used up here; with the state back at Idle, Update starts the next spin on a
        // later frame if the count is still positive.
        MainSingleton.PlayerData.AddMysteryBoxSpinCount(_boxName, -1);
        _state = State.Idle;
        _leftArrow.gameObject.SetActive(true);
        _rightArrow.gameObject.SetActive(true);
        _upperArrow.gameObject.SetActive(false);
        _lowerArrow.gameObject.SetActive(false);
        // After a featured prize is won, the strip is rebuilt from the box's parts.
        if (isPrizeFeatured)
        {
            FillItems();
        }
        _closeButton.onClick = () => { Close(); };
    }

    private void Update()
    {
        // This is the only place a spin starts, and the Idle check keeps it from starting a second
        // coroutine while one is running.
        if (MainSingleton.PlayerData.GetMysteryBoxSpinCount(_boxName) > 0 && _state == State.Idle)
        {
            StartCoroutine(Spin());
        }
    }

    public void Init(MysteryBoxShopItem mysteryBox)
    {
        _mysteryBox = mysteryBox;
        _boxName = _mysteryBox.nameId;
        _title.text = _mysteryBox.name;
        // FillItems runs before the currency and prices are set; it uses only the part list.
        FillItems();
        _currency = _mysteryBox.currency;
        _spinOncePrice = _mysteryBox.price;
        // The five-spin price is always five times the single price, for example 10 becomes 50.
        _spinFiveTimesPrice = _mysteryBox.price * 5;
        _spinOnceButton.SetText(Strings.GetString("SPIN ONCE"), UIUtil.FormatCurrencyString(_spinOncePrice, _currency, true));
        _spinFiveTimesButton.SetText(Strings.GetString("SPIN FIVE TIMES"), UIUtil.FormatCurrencyString(_spinFiveTimesPrice, _currency, true));
        _stopButton.SetText(Strings.GetString("STOP"), string.Empty);
        MysteryBoxPartShopItem item = _mysteryBox.Parts.Where(b => b.IsFeatured()).FirstOrDefault();
        string rewardString = string.Empty;

        // A paid box (price above zero) lists one currency symbol in the description; a free box
        // lists two.
        if (_spinOncePrice > 0)
        {
            rewardString = UIUtil.ToNGUIString(Const.CURRENCY_3_COLOR) + UIUtil.RpSymbol + UIUtil.ToNGUIString(Color.white);
        }
        else
        {
            rewardString = UIUtil.ToNGUIString(Const.CURRENCY_1_COLOR) + UIUtil.ScSymbol + UIUtil.ToNGUIString(Color.white);
            rewardString += ", ";
            rewardString += UIUtil.ToNGUIString(Const.CURRENCY_2_COLOR) + UIUtil.HcSymbol + UIUtil.ToNGUIString(Color.white);
        }
        _label.text = Strings.GetString("A greater chance of discovering") + " " + rewardString + ", ";

        if (item != null)
        {
            _label.text += Strings.GetStringFormat("and you can get {0}.", item.RewardName);
        }

        if (_dragPanel != null)
        {
            // Moves the panel back by its own local x, returning the strip view to zero.
            _dragPanel.MoveRelative(new Vector3(-_dragPanel.transform.localPosition.x, 0f, 0f));
        }
    }
}
