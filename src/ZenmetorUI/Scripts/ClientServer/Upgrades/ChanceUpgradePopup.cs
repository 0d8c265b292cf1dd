/*
 * A popup that lets the player choose how much of a node's optional price to add, using a slider
 * and held or tapped plus and minus buttons. The slider value is kept in _progress, clamped to
 * 0..1, and maps linearly onto 0..optionalPrice of the plate's node. SetProgress rewrites both
 * labels from it. Init must be called with a plate after Open, because the price properties and
 * SetProgress read _plate.node.
 */
using System;
using UnityEngine;

public class ChanceUpgradePopup : NUIPopup
{
    private UIPopupTitle            _title;

    private UISimpleButton          _minusButton;
    private UISimpleButton          _plusButton;
    private UILabel                 _rpLabel;
    private UILabel                 _formulaLabel;

    private UIMainButton            _attemptButton;
    private UISimpleSlider          _slider;
    private UIBaseButton            _closeButton;


    private UpgradeTreeNodePlate    _plate;
    private float                   _progress;
    private float                   _changeSpeed;

    public static ChanceUpgradePopup Open()
    {
        return NUIWindow.Open<ChanceUpgradePopup>();
    }

    private void Awake()
    {
        GetComponent(ref _title,            "PopupTitle");

        GetComponent(ref _minusButton,      "CenterBlock/MinusButton");
        GetComponent(ref _plusButton,       "CenterBlock/PlusButton");
        GetComponent(ref _rpLabel,          "CenterBlock/RpLabel");
        GetComponent(ref _slider,           "BarBlock/Slider");
        GetComponent(ref _formulaLabel,     "CostBlock/FormulaLabel");

        GetComponent(ref _attemptButton,    "AttemptButton");

        GetComponent(ref _closeButton,      "CloseButton");

        _plusButton.SetText("+");
        _minusButton.SetText("-");

        _attemptButton.onClick += OnAttempt;

        _closeButton.onClick += Close;
    }

    private void Start()     
    {
        _title.SetText(Zenmetor.Localization.Strings.GetStringFormat("SPEND {0} TO INCREASE CHANCE OF SUCCESS", 
            new System.Object[] { UIUtil.ToNGUIString(Const.CURRENCY_1_COLOR) + UIUtil.RpSymbol + UIUtil.ToNGUIString(Color.white) }), 35);

        _minusButton.SetColor(MainSingleton.NUI.colors.mainButtonNegative);
        _plusButton.SetColor(MainSingleton.NUI.colors.mainButtonPositive);

        _attemptButton.SetWidth(440);
        _attemptButton.SetStyle(UIMainButton.Style.Positive);
        _attemptButton.SetText(Zenmetor.Localization.Strings.GetString("ATTEMPT"));


        // Slider changes go through SetProgress so the labels follow. A button tap moves the
        // slider by one progressStep from the current progress.
        _slider.onValueChanged += delegate(float v)
        {
            SetProgress(v);
        };

        _plusButton.onClick += delegate()
        {
            _slider.progressValue = _progress + progressStep;
        };

        _minusButton.onClick += delegate()
        {
            _slider.progressValue = _progress - progressStep;
        };
    }

    /// <summary>
    /// Holding a button builds speed at 0.1 per second, negative for minus, and releasing both
    /// resets it. The slider moves only once the speed exceeds 0.03, which takes about 0.3s of
    /// holding. After 1s the slider moves at 0.1 of its range per second.
    /// </summary>
    private void Update()
    {
        if (_plusButton.isPressed)
        {
            _changeSpeed += Time.deltaTime * 0.1f;
        }
        else if (_minusButton.isPressed)
        {
            _changeSpeed -= Time.deltaTime * 0.1f;
        }
        else
        {
            _changeSpeed = 0f;
        }

        if (Mathf.Abs(_changeSpeed) > 0.03f)
        {
            _slider.progressValue = _progress + _changeSpeed * Time.deltaTime;
        }
    }

    public void Init(UpgradeTreeNodePlate plate)
    {
        _plate = plate;
        SetProgressForce(0f);
        isRPAffectSuccessChance = true;
    }

    public int maxOptionalPrice         { get { return _plate.node.optionalPrice; } }
    /// <summary>
    /// The step is slightly more than one price unit, so each tap changes the rounded price by at
    /// least one. For example, with a price of 50 the step is 0.0202, which maps to 1.01 and rounds
    /// to 1.
    /// </summary>
    public float progressStep           { get { return 1.01f / _plate.node.optionalPrice; } }
    /// <summary>
    /// Rounds the price picked by the slider. For example, a price of 50 at progress 0.5 gives 25.
    /// </summary>
    public int optionalPrice            { get { return Mathf.RoundToInt(Mathf.Lerp(0f, _plate.node.optionalPrice, _progress)); } }

    public bool isRPAffectSuccessChance { get; set; }

    /// <summary>
    /// Sets the slider and the labels together, so the popup is consistent right after Init.
    /// </summary>
    public void SetProgressForce(float progress)
    {
        _slider.progressValue = progress;
        SetProgress(progress);
    }

    public void SetProgress(float progress)
    {
        _progress               = Mathf.Clamp01(progress);
        _rpLabel.text           = UIUtil.ToNGUIString(Const.CURRENCY_3_COLOR) + UIUtil.RpSymbol + "\n" + optionalPrice;
        _formulaLabel.text      = string.Format("{0} + {1}", UIUtil.FormatCurrencyString(_plate.node.price1, _plate.node.currency1, true), UIUtil.FormatRpCurrencyString(optionalPrice, true));
    }

    private void OnAttempt()
    {

    }

}
