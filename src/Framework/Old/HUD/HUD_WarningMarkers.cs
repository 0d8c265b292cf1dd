using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static VantagePoint;

public class HUD_WarningMarkers
{
	private Dictionary<WarningMarker, HUD_WarningMarker> _warningMarkersDict = new Dictionary<WarningMarker, HUD_WarningMarker>();
	private WarningMarker _wMarkerLast;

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
		bool flag = false;
		List<WarningMarker> list = this._warningMarkersDict.Keys.ToList<WarningMarker>();
		for (int i = 0; i < list.Count; i++)
		{
			int num = Array.IndexOf<WarningMarker>(warningMarkers, list[i]);
			if (num < 0)
			{
				this.RemoveWarningMarker(list[i]);
				flag = true;
			}
		}
		list = this._warningMarkersDict.Keys.ToList<WarningMarker>();
		for (int j = 0; j < warningMarkers.Length; j++)
		{
			if (warningMarkers[j] != null)
			{
				int num2 = list.FindIndex((WarningMarker w) => w._type == warningMarkers[j]._type);
				if (num2 < 0)
				{
					this.AddWarningMarker(warningMarkers[j]);
					flag = true;
				}
			}
		}
		if (flag)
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
		float num = 10f;
		float num2 = 300f;
		HUD_WarningMarker[] array = this._warningMarkersDict.Values.ToArray<HUD_WarningMarker>();
		if (array != null && array.Length > 0)
		{
			Vector3 a = Vector3.up * num2;
			if (array.Length % 2 == 0)
			{
				for (int i = 0; i < array.Length; i++)
				{
					array[i].transform.localPosition = a;
					Vector3 zero = Vector3.zero;
					Vector3 a2 = Vector2.zero;
					if (i > 1)
					{
						zero = array[i - 2].transform.localPosition;
						a2 = array[i - 2].GetSize();
					}
					Vector3 localPosition = array[i].transform.localPosition;
					Vector2 size = array[i].GetSize();
					float num3 = (float)((i % 2 == 0) ? 1 : -1);
					localPosition.x = (size.x / 2f + a2.x / 2f + num) * num3 + zero.x;
					array[i].transform.localPosition = localPosition;
				}
			}
			else
			{
				for (int j = 0; j < array.Length; j++)
				{
					array[j].transform.localPosition = a;
					if (j > 0)
					{
						Vector3 localPosition2 = array[0].transform.localPosition;
						Vector3 a3 = array[0].GetSize();
						if (j > 2)
						{
							localPosition2 = array[j - 2].transform.localPosition;
							a3 = array[j - 2].GetSize();
						}
						Vector3 localPosition3 = array[j].transform.localPosition;
						Vector2 size2 = array[j].GetSize();
						float num4 = (float)((j % 2 == 0) ? 1 : -1);
						localPosition3.x = (size2.x / 2f + a3.x / 2f + num) * num4 + localPosition2.x;
						array[j].transform.localPosition = localPosition3;
					}
				}
			}
		}
	}
}
