/*
 * Refreshes dynamic content packs and reports whether it worked. Start unloads every asset bundle,
 * persistent ones included, and clears the pack cache. It then collects the .xml file names listed
 * in the bundled CustomConfigsFileList index and passes them, with the build tag, to
 * DynamicContentManager.Update. That call receives two hooks: a factory for forced-update
 * handlers, whose statuses HandleForcedUpdate turns into popups, and HandleDCPFinish, which raises
 * OnSucces or OnShowFailDialog and then calls Finish. Subscribers must be attached before the
 * finish callback fires, and Release drops them if the action is still running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DynamicContent;
using Zenmetor.AssetBundles;
using Index = Zenmetor.AssetBundles.Index;
using Zenmetor.UnityBuildSystem;
using UnityEngine;

public class DCPUpdateAction : GameAction
{
	public class Logger : LoggerSingleton<Logger>
	{
		public Logger()
		{
			SetLoggerName("App.DCPUpdateAction");
		}
	}

	public static readonly string MessageTitle = "Error";

	public static readonly string MessageUnknownError = "UNKNOWN ERROR";

	public static readonly string MessageBadInternetConnection = "Disconnected, please check your internet connection and try again.";

	public static readonly string MessageContentNotFound = "Dynamic Content not found. Please check your internet connection and try again.";

	public static readonly string MessageDiskOutOfFreeSpace = "You're out of space! Please remove some apps to clear up space on your disk and try again.";

	public static readonly string MessageObsoleteTitle = "NEW VERSION";

	public static readonly string MessageObsoleteText = "The version you have installed is out of date. Please go to the AppStore and install the latest version of the game.";

	public static readonly string MessageDeprecatedTitle = "NEW VERSION";

	public static readonly string MessageDeprecatedText = "There is a new version of the game in the AppStore. Would you like to go there and check it out?";

	public static readonly string MessageButtonOk = "Ok";

	public static readonly string MessageButtonCancel = "Continue";

	public static readonly string MessageDeviceNotSupportedTitle = "Device Not Supported";

	public static readonly string MessageDeviceNotSupportedText = "The iPod Touch (4th Generation) is not supported at this time, due to memory requirements. Please refer to the AppStore page for more info.";

	public static readonly string LabelLoading = "Loading";

	public static readonly string LabelDownloading = "Downloading";

	public static readonly string LabelSlowInternet = "Slow Internet. Please Wait.";

	public event Action<string> OnShowFailDialog;

	public event Action OnSucces;

	public override void Start()
	{
		base.Start();
		AssetBundles.UnloadAll(include_persistent: true);
		DependencyRegistration.ClearPackCache();
		List<string> list = new List<string>();
		// The resource is parsed as an asset bundle index. If it is missing, only a warning is
		// logged and Update receives an empty name array.
		TextAsset textAsset = ResourcesManager.Load("CustomConfigsFileList") as TextAsset;
		if (textAsset != null)
		{
			Stream stream = new MemoryStream(textAsset.bytes);
			Index index = Index.LoadInstance(stream);
			foreach (Index.AssetBundle.Asset asset in index.m_assetBundles[0].m_assets)
			{
				// Contains matches ".xml" anywhere in the path, and only the file name is kept, so
				// "Configs/ui.xml" becomes "ui.xml". Two paths that share a file name give
				// duplicate entries.
				if (asset.m_filename.Contains(".xml"))
				{
					list.Add(Path.GetFileName(asset.m_filename));
				}
			}
			stream.Close();
		}
		else
		{
			UnityEngine.Debug.LogWarning("CustomConfigsFileList not found");
		}
		DynamicContentManager.Update("http://content.example/live", BuildInfo.buildTag, list.ToArray(), GetForcedUpdateHandler(), HandleDCPFinish);
	}

	private void Update()
	{
	}

	protected override void Release()
	{
		// Subscribers are cleared only while the action is still Started, so a finish callback
		// that arrives after release reaches no handlers.
		if (base.actionState == ActionState.Started)
		{
			this.OnShowFailDialog = null;
			this.OnSucces = null;
		}
		base.Release();
	}

	/// <summary>
	/// Each handler the update asks for is wired to HandleForcedUpdate, so the popups below decide
	/// the bool passed back through the handler's callback.
	/// </summary>
	private Func<string, ForcedUpdateStatus?, Zenmetor.DownloadableFiles.FileStatus?, Action<IForcedUpdateHandler>, IForcedUpdateHandler> GetForcedUpdateHandler()
	{
		return (url, status, fileStatus, callback) => new ForcedUpdateHandler(url, status, fileStatus, HandleForcedUpdate, callback);
	}

	private void HandleDCPFinish(SharedPackState? packState, Exception exception)
	{
		// Success needs no exception and a Loaded state. A null state without an exception goes to
		// Handle_DLCFail and shows the connection message.
		if (exception == null && packState.HasValue && packState == SharedPackState.Loaded)
		{
			Handle_DCPSuccess();
		}
		else
		{
			Handle_DLCFail(packState, exception);
		}
	}

	private void HandleForcedUpdate(string url, ForcedUpdateStatus? status, Zenmetor.DownloadableFiles.FileStatus? fileStatus, Action<bool> callback)
	{
		// callback(true) lets the update go on and false stops it. A null status, or any status
		// other than Deprecated and Obsolete, continues at once.
		if (status.HasValue)
		{
			switch (status.Value)
			{
			case ForcedUpdateStatus.Deprecated:
				Handle_DeprecatedForcedUpdate(url, callback);
				break;
			case ForcedUpdateStatus.Obsolete:
				Handle_ObsoleteForcedUpdate(url, callback);
				break;
			default:
				callback(obj: true);
				break;
			}
		}
		else
		{
			callback(obj: true);
		}
	}

	/// <summary>
	/// The only button opens the URL and reports false, and the popup cannot be closed, so this
	/// path never lets the update continue.
	/// </summary>
	private void Handle_ObsoleteForcedUpdate(string url, Action<bool> callback)
	{
		// -2 is Unity's SleepTimeout.SystemSetting, which hands screen dimming back to the device
		// settings.
		Screen.sleepTimeout = -2;
		InfoPopup infoPopup = InfoPopup.Open();
		infoPopup.closeOnTapOutsideOfWindow = false;
		infoPopup.Init(MessageObsoleteTitle, MessageObsoleteText);
		infoPopup.AddButton(MessageButtonOk, UIMainButton.Style.Positive, delegate
		{
			Application.OpenURL(url);
			callback(obj: false);
		}, isCloseButton: false);
		infoPopup.closeButtonEnabled = false;
	}

	/// <summary>
	/// Ok opens the URL without closing the popup or answering the callback. Only Continue reports
	/// true and closes it.
	/// </summary>
	private void Handle_DeprecatedForcedUpdate(string url, Action<bool> callback)
	{
		Screen.sleepTimeout = -2;
		InfoPopup infoPopup = InfoPopup.Open();
		infoPopup.closeOnTapOutsideOfWindow = false;
		infoPopup.Init(MessageDeprecatedTitle, MessageDeprecatedText);
		infoPopup.AddButton(MessageButtonOk, UIMainButton.Style.Positive, delegate
		{
			Application.OpenURL(url);
		}, isCloseButton: false);
		infoPopup.AddButton(MessageButtonCancel, UIMainButton.Style.Positive, delegate
		{
			callback(obj: true);
		}, isCloseButton: true);
		infoPopup.closeButtonEnabled = false;
	}

	private void Handle_DLCFail(SharedPackState? state, Exception exception)
	{
		Screen.sleepTimeout = -2;
		string text = MessageUnknownError;
		if (exception != null)
		{
			// An IOException maps to the out-of-space text, any other exception to its own
			// Message, and no exception to the connection text.
			text = ((!(exception is IOException)) ? exception.Message : MessageDiskOutOfFreeSpace);
		}
		else
		{
			text = MessageBadInternetConnection;
		}
		LangUtils.InvokeEvent(this.OnShowFailDialog, text);
		Finish();
	}

	private void Handle_DCPSuccess()
	{
		Screen.sleepTimeout = -2;
		LangUtils.InvokeEvent(this.OnSucces);
		Finish();
	}
}
