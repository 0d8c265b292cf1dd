/*
 * Plays a list of story lines one at a time in two speech bubbles over a staged scene. SetList
 * resets the index, stages the scene from the first entry and shows that entry. Each tap either
 * completes text that is still printing, shows the next entry, or closes the window through the
 * base OnPress once the list runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StorylineDialogWindow : SceneStorylineWindow
{
    private List<StorylineData> _storyList;
    private RegionBar _regionBar;
    private UITexture _blackBack;
    /// <summary>
    /// Index of the next entry to show, because NextSpeach increments it right after starting the
    /// coroutine.
    /// </summary>
    private int _currentSpeech;
	public float appearDuration = 0.5f;

    HUD_TutorialInfo[] _dialogs = new HUD_TutorialInfo[2];

    public static StorylineDialogWindow Open()
    {
        return NUIWindow.Open<StorylineDialogWindow>();
    }

    public static bool IsOpened()
    {
        return NUIWindow.IsOpened<StorylineDialogWindow>();
    }

    public void SetList(List<StorylineData> storyList, RegionData regionData)
    {
        _currentSpeech = 0;
        _storyList = storyList;
        _regionBar.SetRegion(regionData);
        // try tune root
        TuneRoot(_storyList[_currentSpeech].rootName, _storyList[_currentSpeech].targets, _storyList[_currentSpeech].sitters);
        gameObject.SetActive(true);
        NextSpeach();
    }

    void NextSpeach()
    {
        StartCoroutine(WaitAndShowText());
        // StartCoroutine runs WaitAndShowText up to its first yield before this increment, so the
        // entry being shown is read at the old index.
        _currentSpeech++;
    }

    protected override void Awake()
    {
        base.Awake();

        GetComponent<HUD_TutorialInfo>(ref _dialogs[0], "Left/infoPopupDialog1");
        GetComponent<HUD_TutorialInfo>(ref _dialogs[1], "Right/infoPopupDialog2");
        GetComponent<RegionBar>(ref _regionBar, "HintCenter/RegionPanel");
		GetComponent<UITexture>(ref _blackBack, "Left/BlackBack");
    }

    IEnumerator WaitAndShowText()
    {
		// The backdrop is fully opaque when there is no staged root, and half transparent when
		// there is one.
		_blackBack.alpha = (_root == null) ? 1f : 0.5f;
		string hintText = _storyList[_currentSpeech].TextLocal;
        // textSlot is 1-based: 1 picks the left bubble and 2 the right.
        HUD_TutorialInfo dialog = _dialogs[_storyList[_currentSpeech].textSlot - 1];
        HUD_TutorialInfo oldDialog = _currentSpeech > 0 ? _dialogs[_storyList[_currentSpeech - 1].textSlot - 1] : null;

        dialog.ShowMessage(string.Empty, null, false, _storyList[_currentSpeech].speakerId);

		float t = 0f;
		// Fades the new bubble in over appearDuration; the previous bubble fades out only if it
		// sits in the other slot.
		while(t < appearDuration)
		{
			t += Time.deltaTime;
			dialog.SetAppearPart(t / appearDuration);
			if(oldDialog && oldDialog != dialog)
			{ 
				oldDialog.SetAppearPart(1f - t / appearDuration);
			}
			yield return null;
		}

		dialog.TextLabel.ShowText(hintText, null);
    }

    protected override void OnPress(bool isPressed)
    {
        if (!isPressed) return;

		// A tap made while text is printing only completes it; because of ||, the second bubble is
		// not checked when the first one reports true.
		if(_dialogs[0].TextLabel.StopPrinting() || _dialogs[1].TextLabel.StopPrinting())
			return;

        // After the last entry has been shown, _currentSpeech equals Count, so the next tap closes
        // the window.
        if (_currentSpeech < _storyList.Count)
        {
            NextSpeach();
        }
        else
        {
            base.OnPress(isPressed);
        }

    }

	public override void onClick()
	{
		OnPress(true);
	}
}
