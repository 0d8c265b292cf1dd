/*
 * Displays the progress of a downloadable pack, or an error message in its place. Callers switch
 * between the two views by calling one of the two SetInfo overloads.
 */
using Zenmetor.Localization;
using UnityEngine;

public class DownloadPackInfo : NUIElement
{
	private StatsProgressBar _progressBar;

	private UILabel _downloadingInfoLabel;

	private UILabel _errorLabel;

	private UILabel _textLabel1;

	private UILabel _textLabel2;

	private void Awake()
	{
		GetComponent(ref _progressBar, "StatsProgressBar");
		GetComponent(ref _downloadingInfoLabel, "DownloadingInfoLabel");
		GetComponent(ref _errorLabel, "ErrorLabel");
		GetComponent(ref _textLabel1, "TextLabel1");
		GetComponent(ref _textLabel2, "TextLabel2");
	}

	/// <summary>
	/// Every one of the five widgets has its active state set here, so switching from the error
	/// view leaves nothing stale on screen.
	/// </summary>
	public void SetInfo(float progress, float megabytesToDownload, float megabytesDownloaded)
	{
		_errorLabel.gameObject.SetActive(false);
		_progressBar.gameObject.SetActive(true);
		_downloadingInfoLabel.gameObject.SetActive(true);
		_textLabel1.gameObject.SetActive(true);
		_textLabel2.gameObject.SetActive(true);
		_textLabel1.text = Strings.GetString("DOWNLOADING") + "...";
		_textLabel2.text = Strings.GetString("Download times may vary depending on your network connection");
		// The format pattern asks for at most one decimal place, so 12.34 MB shows as 12.3.
		_downloadingInfoLabel.text = Strings.GetStringFormat("Downloaded : {0:0.#} Mb of {1:0.#}", megabytesDownloaded, megabytesToDownload);
		// The progress value is set on the alternative value, which StatsProgressBar draws as a
		// segment beyond its base progressValue.
		_progressBar.alternativeProgressValue = progress;
	}

	/// <summary>
	/// This overload mirrors the first. It hides all progress widgets and shows only the error
	/// label.
	/// </summary>
	public void SetInfo(string errorText)
	{
		_progressBar.gameObject.SetActive(false);
		_downloadingInfoLabel.gameObject.SetActive(false);
		_textLabel1.gameObject.SetActive(false);
		_textLabel2.gameObject.SetActive(false);
		_errorLabel.gameObject.SetActive(true);
		_errorLabel.text = errorText;
	}

	public bool Visible
	{
		get
		{
			return base.gameObject.activeSelf;
		}
		set
		{
			base.gameObject.SetActive(value);
		}
	}
}
