/*
 * Owns the sniper warning points on screen. AddPoint instantiates one point per warning info under
 * the screen-centre transform. UpdateSniperWarningPoints destroys expired points, drops them from
 * the list and refreshes the screen position of the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HUD_SniperWarningPoints
{
	private List<HUD_SniperWarningPoint> _sniperWarningPoints = new List<HUD_SniperWarningPoint>();

	public void UpdateSniperWarningPoints()
	{
		for (int i = 0; i < this._sniperWarningPoints.Count; i++)
		{
			HUD_SniperWarningPoint hud_SniperWarningPoint = this._sniperWarningPoints[i];
			if (hud_SniperWarningPoint.IsExpired())
			{
				hud_SniperWarningPoint.enabled = false;
				// Detaching takes the point off the HUD at once, since Destroy only takes effect
				// at the end of the frame.
				hud_SniperWarningPoint.transform.parent = null;
				UnityEngine.Object.Destroy(hud_SniperWarningPoint.gameObject);
			}
		}
		// Also drops entries already destroyed elsewhere, which Unity reports as null.
		this._sniperWarningPoints.RemoveAll((HUD_SniperWarningPoint e) => null == e || e.IsExpired());
		for (int j = 0; j < this._sniperWarningPoints.Count; j++)
		{
			HUD_SniperWarningPoint hud_SniperWarningPoint2 = this._sniperWarningPoints[j];
			hud_SniperWarningPoint2.UpdateScreenPos();
		}
	}

	public void AddPoint(EnemyWarningPointInfo wpi)
	{
		if (null != HUD_Controller.Instance.HUDEnemySniperWarningPointPrefab && wpi != null)
		{
			HUD_SniperWarningPoint hud_SniperWarningPoint = UnityEngine.Object.Instantiate(HUD_Controller.Instance.HUDEnemySniperWarningPointPrefab) as HUD_SniperWarningPoint;
			hud_SniperWarningPoint.transform.parent = HUD_Controller.Instance.ScreenCenterTransform;
			hud_SniperWarningPoint.transform.localScale = Vector3.one;
			hud_SniperWarningPoint.SetWarningPointInfo(wpi);
			this._sniperWarningPoints.Add(hud_SniperWarningPoint);
		}
	}

	public void HidePoints()
	{
		for (int i = 0; i < this._sniperWarningPoints.Count; i++)
		{
			HUD_SniperWarningPoint hud_SniperWarningPoint = this._sniperWarningPoints[i];
			// Points are only hidden here; they stay in the list until they expire.
			hud_SniperWarningPoint.Visibility = EHUDElementState.Hidden;
		}
	}
}
