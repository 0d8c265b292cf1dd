/*
 * Shows a paged rules panel in the heroic popup. Each page pairs a localized header and text with
 * one picture, and the user changes page with the next and previous buttons or a horizontal swipe.
 * Init filters the text lists and, when given a new image array, builds one picture per entry. A
 * picture is either instantiated at once or covered by a progress ring while an EntityLoader
 * fetches its content. A finished loader goes through SetPreloadImage into InitPicture, which
 * swaps the ring for the real picture; SelectPage needs Init to have run first, and Close releases
 * any loaders still held.
 */
using System.IO;
using System;
using UnityEngine;

public class HeroicPopupRules : NUIElement
{
	private UILabel _rulesText;

	private UILabel _rulesHeader;

	private UIDotsIndicator _dots;

	private UIMainButton _nextButton;

	private UIMainButton _prevButton;

	private string[] _texts;

	private string[] _headers;

	/// <summary>
	/// Index into the filtered _texts and _headers, shared by the buttons, swipes and SelectPage.
	/// </summary>
	private int _selectedPage;

	private Transform[] _pictures;

	private string[] _rulesImages;

	private RulesImagePreload _rulesImagePreload;

	private EntityLoader[] _loaders;

	private void Awake()
	{
		GetComponent(out _dots, "Dots");
		GetComponent(out _nextButton, "ButtonNext");
		GetComponent(out _prevButton, "ButtonPrev");
		GetComponent(out _rulesText, "Label2");
		GetComponent(out _rulesHeader, "Label");
		// Each button changes the index first and then redraws. SelectPage disables a button at
		// its end of the range, so a click cannot step past the first or last page.
		_nextButton.onClick = delegate
		{
			_selectedPage++;
			SelectPage(_selectedPage);
		};
		_prevButton.onClick = delegate
		{
			_selectedPage--;
			SelectPage(_selectedPage);
		};
	}

	public void Close()
	{
		// Unhandle receives each slot by reference, and the array is then dropped so a second
		// Close finds nothing to release.
		if (_loaders != null)
		{
			for (int i = 0; i < _loaders.Length; i++)
			{
				EntityLoader.Unhandle(ref _loaders[i]);
			}
			_loaders = null;
		}
	}

	private void SetPreloadImage(RulesImageData rulesImageData)
	{
		// Results that arrive after the heroic popup has closed are ignored, so no picture is
		// built for a hidden popup.
		if (rulesImageData != null && HeroicPopup.IsOpened())
		{
			InitPicture(rulesImageData.IndexPicture, rulesImageData.PicturePath, rulesImageData.Suits);
		}
	}

	private void Handle_PreloadImageLoaderOnSucces(EntityLoader entityLoader)
	{
		SetPreloadImage(entityLoader.GetData<RulesImageData>());
	}

	public void Init(string[] texts, string[] headers, string[] rulesImages, string[] suits)
	{
		// Empty and null entries are removed, so page numbers count only real strings. SelectPage
		// reads texts and headers at the same index, so they must still line up after filtering.
		_texts = Array.FindAll(texts, (string s) => !string.IsNullOrEmpty(s));
		_headers = Array.FindAll(headers, (string s) => !string.IsNullOrEmpty(s));
		// Array Equals compares references. Passing the same array instance skips the rebuild,
		// while an equal copy rebuilds every picture.
		if (_rulesImages == null || !_rulesImages.Equals(rulesImages))
		{
			_rulesImages = rulesImages;
			if (_pictures != null)
			{
				for (int i = 0; i < _pictures.Length; i++)
				{
					UnityEngine.Object.DestroyImmediate(_pictures[i].gameObject);
				}
			}
			_pictures = new Transform[rulesImages.Length];
			_loaders = new EntityLoader[rulesImages.Length];
			for (int j = 0; j < rulesImages.Length; j++)
			{
				// Entry j is paired with HeroicEventsConfig.items[j], so both lists must be in the
				// same order. An image is loaded only when its asset bundle is absent and that
				// event's pack is not loaded yet; meanwhile a ProgressRing fills slot j.
				if (!Zenmetor.AssetBundles.AssetBundles.Contains(rulesImages[j]) && !AssetBundlePacksProvider.IsEntityLoaded(Singleton<MissionsHelper>.Instance.HeroicEventsConfig.items[j].HeroicEventID))
				{
					RulesImageData rulesImageData = new RulesImageData();
					rulesImageData.IndexPicture = j;
					rulesImageData.PicturePath = rulesImages[j];
					rulesImageData.Suits = suits;
					_loaders[j] = EntityLoader.Create(Singleton<MissionsHelper>.Instance.HeroicEventsConfig.items[j].HeroicEventID, rulesImageData, Handle_PreloadImageLoaderOnSucces);
					_loaders[j].StartOperation();
					_pictures[j] = ResourcesManager.LoadAndInstantiateAsset<GameObject>("ProgressRing").transform;
					_pictures[j].transform.parent = base.transform;
					_pictures[j].localScale = Vector3.one;
					_pictures[j].localPosition = Vector3.zero;
					_pictures[j].gameObject.SetActive(true);
				}
				else
				{
					// The content is already present, so the picture is built at once.
					InitPicture(j, rulesImages[j], suits);
				}
			}
		}
	}

	private void InitPicture(int index, string rulesImage, string[] suits)
	{
		// flag is true when the placeholder was hidden. The new picture takes over the
		// placeholder's visibility, so a ring that belongs to another page does not make its
		// picture appear.
		bool flag = false;
		if (_pictures[index] != null)
		{
			flag = !_pictures[index].gameObject.activeSelf;
			_pictures[index].gameObject.SetActive(false);
		}
		_pictures[index] = ResourcesManager.LoadAndInstantiateAsset<GameObject>(rulesImage).transform;
		_pictures[index].parent = base.transform;
		_pictures[index].localScale = Vector3.one;
		_pictures[index].localPosition = Vector3.zero;
		HeroicPopupSlot[] componentsInChildren = _pictures[index].transform.GetComponentsInChildren<HeroicPopupSlot>(true);
		// Only slots with a preset defaultSuit take part. The first is centred when there is one
		// suit and moved to x = -400 otherwise. Slots beyond suits.Length are hidden, so three
		// such slots with two suits show suits[0] and suits[1] and hide the third.
		componentsInChildren = Array.FindAll(componentsInChildren, (HeroicPopupSlot hs) => !string.IsNullOrEmpty(hs.defaultSuit));
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			if (i == 0)
			{
				componentsInChildren[i].transform.localPosition = new Vector3(suits.Length == 1 ? 0 : (-400), componentsInChildren[i].transform.localPosition.y, componentsInChildren[i].transform.localPosition.z);
			}
			if (i < suits.Length)
			{
				componentsInChildren[i].defaultSuit = suits[i];
			}
			componentsInChildren[i].gameObject.SetActive(i < suits.Length);
		}
		_pictures[index].gameObject.SetActive(!flag);
	}

	public void SelectPage(int page)
	{
		_selectedPage = page;
		_rulesText.text = Zenmetor.Localization.Strings.GetString(_texts[_selectedPage]);
		_rulesHeader.text = Zenmetor.Localization.Strings.GetString(_headers[_selectedPage]);
		_nextButton.isDisabled = (_selectedPage >= _texts.Length - 1);
		_prevButton.isDisabled = (_selectedPage == 0);
		_nextButton.SetStyle(_nextButton.isDisabled ? UIMainButton.Style.Simple : UIMainButton.Style.Positive);
		_nextButton.SetSize(400f, 105f);
		_prevButton.SetStyle(_prevButton.isDisabled ? UIMainButton.Style.Simple : UIMainButton.Style.Positive);
		_prevButton.SetSize(400f, 105f);
		_nextButton.label1.text = Zenmetor.Localization.Strings.GetString("NEXT");
		_prevButton.label1.text = Zenmetor.Localization.Strings.GetString("PREVIOUS");
		_dots.dotsCount = _texts.Length;
		_dots.gameObject.SetActive(_dots.dotsCount > 1);
		_dots.currentDot = page;
		// Pictures cycle when there are fewer pictures than pages; with 2 pictures, page 3 shows
		// picture 1 (3 % 2).
		for (int i = 0; i < _pictures.Length; i++)
		{
			_pictures[i].gameObject.SetActive(i == page % _pictures.Length);
		}
	}

	private void OnPress(bool pressed)
	{
		if (base.enabled && NGUITools.GetActive(base.gameObject) && !pressed)
		{
			// A release after a horizontal drag of more than 100 units turns the page. A drag to
			// the left (negative x) goes forward and a drag to the right goes back, both stopping
			// at the ends.
			float num = 100f;
			if (UICamera.currentTouch.totalDelta.x < (0f - num) && _selectedPage < _texts.Length - 1)
			{
				SelectPage(_selectedPage + 1);
			}
			else if (UICamera.currentTouch.totalDelta.x > num && _selectedPage > 0)
			{
				SelectPage(_selectedPage - 1);
			}
		}
	}
}
