/*
 * Keeps one HUD marker object per active warning marker and lays the markers out in a row above
 * the screen centre. UpdateWarningMarkers syncs with the incoming array: it destroys HUD markers
 * whose warning is gone and adds markers for warnings of a type not yet shown. It then recomputes
 * positions if anything changed. Each HUD marker is registered with HUD_Controller when created
 * and unregistered before it is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static VantagePoint;

public class HUD_WarningMarkers
{
	private Dictionary<WarningMarker, HUD_WarningMarker> _warningMarkersDict = new Dictionary<WarningMarker, HUD_WarningMarker>();
	private WarningMarker _wMarkerLast;

	/// <summary>
	/// Finds the warning for a HUD marker by scanning the map; returns null when the HUD marker is
	/// not registered.
	/// </summary>
	public WarningMarker GetWarningMarkerByHud(HUD_WarningMarker hudWarningMarker)
	{
		WarningMarker result = null;
		foreach (KeyValuePair<WarningMarker, HUD_WarningMarker> keyValuePair in this._warningMarkersDict)
		{
			if (keyValuePair.Value == hudWarningMarker)
			{
				result = keyValuePair.Key;
				break;
			}
		}
		return result;
	}

	public bool UpdateWarningMarkers(WarningMarker[] warningMarkers)
	{
		bool changed = false;
		// The keys are copied first because RemoveWarningMarker edits the map during the loop.
		List<WarningMarker> list = this._warningMarkersDict.Keys.ToList<WarningMarker>();
		for (int i = 0; i < list.Count; i++)
		{
			int markerIndex = Array.IndexOf<WarningMarker>(warningMarkers, list[i]);
			if (markerIndex < 0)
			{
				this.RemoveWarningMarker(list[i]);
				changed = true;
			}
		}
		list = this._warningMarkersDict.Keys.ToList<WarningMarker>();
		for (int j = 0; j < warningMarkers.Length; j++)
		{
			if (warningMarkers[j] != null)
			{
				// Matching is by _type against a snapshot taken before the loop. A new warning
				// whose type another marker already shows is not added, while two new warnings of
				// the same unseen type are both added.
				int typeIndex = list.FindIndex((WarningMarker w) => w._type == warningMarkers[j]._type);
				if (typeIndex < 0)
				{
					this.AddWarningMarker(warningMarkers[j]);
					changed = true;
				}
			}
		}
		if (changed)
		{
			this.CalcWarningMarkersPositions();
			return true;
		}
		return false;
	}

	private void AddWarningMarkers(WarningMarker[] warningMarkers)
	{
		if (warningMarkers != null && warningMarkers.Length > 0)
		{
			foreach (WarningMarker warningMarker in warningMarkers)
			{
				this.AddWarningMarker(warningMarker);
			}
		}
	}

	private void AddWarningMarker(WarningMarker warningMarker)
	{
		if (warningMarker != null && !this._warningMarkersDict.ContainsKey(warningMarker))
		{
			HUD_WarningMarker hud_WarningMarker = UnityEngine.Object.Instantiate<HUD_WarningMarker>(HUD_Controller.Instance.HUDWarningMarkerPrefab);
			// The suffix is the count plus one, so the first marker gets " - 1".
			hud_WarningMarker.name = hud_WarningMarker.name + " - " + (this._warningMarkersDict.Count + 1).ToString();
			hud_WarningMarker.transform.parent = HUD_Controller.Instance.ScreenCenterTransform;
			hud_WarningMarker.transform.localPosition = Vector3.zero;
			hud_WarningMarker.transform.localScale = Vector3.one;
			hud_WarningMarker.transform.localRotation = Quaternion.identity;
			hud_WarningMarker.SetWarningMarker(warningMarker);
			this._warningMarkersDict.Add(warningMarker, hud_WarningMarker);
			HUD_Controller.Instance.AddHudElement(hud_WarningMarker);
		}
	}

	public void RemoveAllWarningMarkers()
	{
		List<WarningMarker> list = this._warningMarkersDict.Keys.ToList<WarningMarker>();
		for (int i = 0; i < list.Count; i++)
		{
			WarningMarker warningMarker = list[i];
			this.RemoveWarningMarker(warningMarker);
		}
		this._warningMarkersDict.Clear();
	}

	private void RemoveWarningMarkers(WarningMarker[] warningMarkers)
	{
		if (warningMarkers != null && warningMarkers.Length > 0)
		{
			foreach (WarningMarker warningMarker in warningMarkers)
			{
				this.RemoveWarningMarker(warningMarker);
			}
		}
	}

	public void RemoveWarningMarker(WarningMarker warningMarker)
	{
		if (warningMarker != null && this._warningMarkersDict.ContainsKey(warningMarker))
		{
			HUD_WarningMarker hud_WarningMarker = this._warningMarkersDict[warningMarker];
			this._warningMarkersDict.Remove(warningMarker);
			HUD_Controller.Instance.RemoveHudElement(hud_WarningMarker);
			UnityEngine.Object.Destroy(hud_WarningMarker.gameObject);
		}
	}

	private void CalcWarningMarkersPositions()
	{
		float spacing = 10f;
		float topOffset = 300f;
		HUD_WarningMarker[] markers = this._warningMarkersDict.Values.ToArray<HUD_WarningMarker>();
		if (markers != null && markers.Length > 0)
		{
			// Every marker sits 300 units above the centre; only x varies.
			Vector3 startPosition = Vector3.up * topOffset;
			// Even counts fill outward in pairs from the centre, with even indices to the right
			// and odd indices to the left. Each marker is placed beyond the previous marker on its
			// side by its own half-width, that marker's half-width and 10 units. With widths of 40
			// this gives x = 30, -30, 80, -80.
			if (markers.Length % 2 == 0)
			{
				for (int i = 0; i < markers.Length; i++)
				{
					markers[i].transform.localPosition = startPosition;
					Vector3 prevPosition = Vector3.zero;
					Vector3 prevSize = Vector2.zero;
					if (i > 1)
					{
						prevPosition = markers[i - 2].transform.localPosition;
						prevSize = markers[i - 2].GetSize();
					}
					Vector3 localPosition = markers[i].transform.localPosition;
					Vector2 size = markers[i].GetSize();
					float side = (float)((i % 2 == 0) ? 1 : -1);
					localPosition.x = (size.x / 2f + prevSize.x / 2f + spacing) * side + prevPosition.x;
					markers[i].transform.localPosition = localPosition;
				}
			}
			else
			{
				// Odd counts keep the first marker centred at x = 0 and place the rest alternately
				// left and right of it. With widths of 40 this gives x = 0, -50, 50, -100, 100.
				for (int j = 0; j < markers.Length; j++)
				{
					markers[j].transform.localPosition = startPosition;
					if (j > 0)
					{
						Vector3 prevPosition = markers[0].transform.localPosition;
						Vector3 prevSize = markers[0].GetSize();
						if (j > 2)
						{
							prevPosition = markers[j - 2].transform.localPosition;
							prevSize = markers[j - 2].GetSize();
						}
						Vector3 localPosition = markers[j].transform.localPosition;
						Vector2 size = markers[j].GetSize();
						float side = (float)((j % 2 == 0) ? 1 : -1);
						localPosition.x = (size.x / 2f + prevSize.x / 2f + spacing) * side + prevPosition.x;
						markers[j].transform.localPosition = localPosition;
					}
				}
			}
		}
	}
}
