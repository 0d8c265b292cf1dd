using System;
using System.Collections.Generic;
using DynamicContent;
using UnityEngine;
using Zenmetor.Localization;

// Downloads the packs a region (or what the player owns) needs, showing the progress in its DownloadPackInfo; when
// all are there it closes and runs onSuccess, on an error it shows it and runs onFail.
public class RegionDownloadPopup : NUIPopup
{
	private UILabel _title;
	private DownloadPackInfo _info;
	private UIBaseButton _closeButton;
	private LoadFromCacheOrDownloadWrapper<RegionData> _loader;
	private Action _onSuccess;
	private Action _onFail;
	private bool _finished;

	public static RegionDownloadPopup Open()
	{
		return NUIWindow.Open<RegionDownloadPopup>();
	}

	public static bool IsOpened()
	{
		return NUIWindow.IsOpened<RegionDownloadPopup>();
	}

	protected virtual void Awake()
	{
		closeOnTapOutsideOfWindow = false;
		GetComponent(ref _title, "Title");
		GetComponent(ref _info, "DownloadPackInfo");
		GetComponent(ref _closeButton, "CloseButton");
		_closeButton.onClick = Close;
	}

	public void Init(RegionData region, List<string> packs, Action onSuccess, Action onFail)
	{
		_onSuccess = onSuccess;
		_onFail = onFail;
		_finished = false;
		_title.text = region != null ? Strings.GetStringFormat("DOWNLOADING REGION {0}", region.number) : Strings.GetString("DOWNLOADING");
		_info.SetInfo(0f, 0f, 0f);
		_loader = new LoadFromCacheOrDownloadWrapper<RegionData>(packs, region, OnFinish);
	}

	private void Update()
	{
		if (_loader == null || _finished || _loader.progress == null)
			return;
		IPackListHandlerProgressWrapper progress = _loader.progress;
		_info.SetInfo(progress.aggregatedProgress, progress.bytesToDownload / (1024f * 1024f), progress.bytesDownloaded / (1024f * 1024f));
	}

	private void OnFinish(IPackListHandlerLoadFromCacheOrDownload result)
	{
		_finished = true;
		DLCError error = DLCErrorDetector.Detect(result);
		if (error == DLCError.None)
		{
			Close();
			if (_onSuccess != null)
				_onSuccess();
			return;
		}
		_info.SetInfo(Strings.GetString(error == DLCError.NetworkIsNotReachable ? "NO INTERNET CONNECTION" : "IDS_PACKS_LOADING_FAILED_TEXT"));
		if (_onFail != null)
			_onFail();
	}
}
