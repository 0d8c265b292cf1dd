/*
 * Lays out a vertical list of stat rows. Init pre-creates a pool of rows from a prefab name, and
 * ClearStats hides them all. Each AddStat fills the next hidden row and spreads the fixed grid
 * height over the rows shown so far.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class StatsGrid : MonoBehaviour {
   UIGrid _grid;
   List<StatsInfoElement> _statsInfoElements = new List<StatsInfoElement>();
   int _statsCount;

   public float height = 200f;
   public float width = 400f;

   public void Init(int maxCount, string baseElement) {
      _grid = gameObject.GetOrAddComponent<UIGrid>();
      _grid.arrangement = UIGrid.Arrangement.Vertical;

      // The pool only grows; a smaller maxCount on a later call keeps the extra rows.
      while (_statsInfoElements.Count < maxCount) {
         var obj = Util.CreateGameObject(baseElement).GetComponent<StatsInfoElement>();
         Util.SetParentAndReset(obj.transform, _grid.transform);
         _statsInfoElements.Add(obj);
      }
   }

   public void ClearStats() {
      _statsInfoElements.ForEach(e => e.gameObject.SetActive(false));
      _statsCount = 0;
   }

   public void AddStat(string name, float val, float alternativeVal, float maxVal, StatsInfoElement.Mode mode) {
      AddStat(name, val, alternativeVal, maxVal, mode, null, Color.white);
   }

   public void AddStat(string name, float val, float alternativeVal, float maxVal, StatsInfoElement.Mode mode, string iconSprite, Color iconColor) {
      // Stats beyond the pool size are dropped without notice.
      if (_statsCount >= _statsInfoElements.Count) {
         return;
      }

      _statsInfoElements[_statsCount].gameObject.SetActive(true);
      _statsInfoElements[_statsCount].SetInfo(name, val, alternativeVal, maxVal, mode, iconSprite, iconColor);
      _statsCount++;

      Reposition();
   }

   void Reposition() {
      // Splits the height evenly among the shown rows, so 200 over 4 stats gives cells 50 high.
      var cellHeight = (_statsCount > 0) ? height / _statsCount : 1f;
      _grid.cellHeight = cellHeight;
      _grid.cellWidth = width;
      _grid.Reposition();
   }

   public void PlayAppearAnimation() {
      var delay = 0f;
      // Each active row starts 0.15 s after the one before it: 0, 0.15, 0.30 and so on.
      foreach (var obj in _statsInfoElements) {
         if (obj.gameObject.activeSelf) {
            obj.PlayAppearAnimation(delay);
            delay += 0.15f;
         }
      }
   }

   void Update() {
   }
}
