/*
 * Keeps a single wrapper around the Zenmetor customer-support plugin and mirrors its unread
 * notification count onto a support badge. Init must run first: it creates the instance,
 * initialises the plugin and subscribes to NotificationReceived. The instance members and
 * properties all read or write through mInstance. Count changes from QueryNotifications or the
 * plugin event both pass through UpdateLabel, which shows or hides the badge.
 */
using UnityEngine;
using Zenmetor.Plugins.ACustomerSupport;

public class ACS_Wrapper
{

    private static ACS_Wrapper mInstance;

    private int mNotifCount;
    private UIPanel mSupportBadgeButton;
    private UILabel mSupportBadgeLabel;

    public ACS_Wrapper ()
    {
    }

    public static ACS_Wrapper Instance
    {
        get
        {
            return mInstance;
        }
    }

    public int NotificationCount
    {
        get
        {
            return mInstance.mNotifCount;
        }
    }

    public UILabel SupportBadgeLabel
    {
        get
        {
            return mInstance.mSupportBadgeLabel;
        }
    }

    public static void Init()
    {
        // Repeat calls do nothing, so the plugin is initialised and the handler attached only
        // once.
        if (mInstance == null) {
            mInstance = new ACS_Wrapper();
            mInstance.mNotifCount = 0;
            mInstance.mSupportBadgeLabel = null;
            mInstance.mSupportBadgeButton = null;
            Zenmetor.Plugins.ACustomerSupport.CustomerSupport.Init();
            Zenmetor.Plugins.ACustomerSupport.CustomerSupport.NotificationReceived += mInstance.OnNotificationReceived;
        }
    }

    public void AddToUserData(string key, string val)
    {
        CustomerSupport.UserData[key] = val;
    }

    public void ResetButton()
    {
    }

    /// <summary>
    /// Refreshes the count and badge before opening the support screen.
    /// </summary>
    public void SupportButtonClick()
    {
        mInstance.QueryNotifications();
        mInstance.LaunchCustomerSupport();
    }

    public void QueryNotifications()
    {
        Zenmetor.Plugins.ACustomerSupport.CustomerSupport.QueryNotifications();
        mInstance.mNotifCount = Zenmetor.Plugins.ACustomerSupport.CustomerSupport.NotificationCount;
        mInstance.UpdateLabel();
    }

    public void LaunchCustomerSupport()
    {
        CustomerSupport.Launch();
    }

    public void TrackRevenue(string sku, decimal priceInUSD)
    {
        CustomerSupport.TrackRevenueInUsd(sku, priceInUSD);
    }

    public void SetUserId(string id)
    {
        CustomerSupport.SetUserId(id);
    }

    /// <summary>
    /// Destroys the previously registered badge objects at once before adopting the new ones, then
    /// syncs the new badge with the current count.
    /// </summary>
    public void SetSupportBadge(UIPanel badge, UILabel badgeLabel)
    {
        if (mInstance.mSupportBadgeButton != null) {
            UnityEngine.GameObject.DestroyImmediate(mInstance.mSupportBadgeButton);
            UnityEngine.GameObject.DestroyImmediate(mInstance.mSupportBadgeLabel);
        }
        mInstance.mSupportBadgeButton = badge;
        mInstance.mSupportBadgeLabel = badgeLabel;
        UpdateLabel();
    }

    /// <summary>
    /// A zero count with an active badge button hides the label's parent and clears its text id. A
    /// nonzero count shows it with the count as text. A zero count with an inactive button leaves
    /// the badge as it was.
    /// </summary>
    private void UpdateLabel()
    {
        if (mInstance.mSupportBadgeLabel != null && mInstance.mSupportBadgeButton.gameObject.activeSelf
            && mInstance.mNotifCount == 0) {
            mInstance.mSupportBadgeLabel.transform.parent.gameObject.SetActive(false);
            mInstance.mSupportBadgeLabel.localizedText.Id = null;
        } else if (mInstance.mSupportBadgeLabel != null && mInstance.mNotifCount != 0) {
            mInstance.mSupportBadgeLabel.transform.parent.gameObject.SetActive(true);
            mInstance.mSupportBadgeLabel.localizedText.Id = mInstance.mNotifCount.ToString();
        }
    }

    /// <summary>
    /// The plugin pushes a new count here, and the badge follows it.
    /// </summary>
    void OnNotificationReceived(object sender, NotificationReceivedEventArgs e)
    {
        mInstance.mNotifCount = e.NotificationCount;
        mInstance.UpdateLabel();
    }
}
