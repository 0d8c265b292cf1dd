/*
 * Pools NUI elements by prefab path. RemoveElement deactivates an element, reparents it under the
 * UI camera and pushes it onto a per-path stack, and CreateElement pops from that stack before
 * instantiating anything new. Elements without a prefab path, elements that are not cached, and
 * forced removals are destroyed instead. Keys are dropped when their stack empties.
 */
using UnityEngine;
using System.Collections.Generic;

public class NUIElementManager {
	private UICamera _uiCamera;
	
	private Dictionary<string, Stack<NUIElement>> _inactiveElements = new Dictionary<string, Stack<NUIElement>>();

	public NUIElementManager(UICamera uiCamera){
		_uiCamera = uiCamera;
	}
	
	public T CreateElement<T>(string elementPrefab) where T : NUIElement {
		return CreateElement(elementPrefab, typeof(T)) as T;
	}
	
	public NUIElement CreateElement(string elementPrefab, System.Type type) {
		NUIElement elem = null;
		if (!string.IsNullOrEmpty(elementPrefab)) {
			Stack<NUIElement> cachedElement;
            // Stacks make reuse last-in first-out: after removing A and then B with path P, the
            // next CreateElement(P) returns B.
            _inactiveElements.TryGetValue(elementPrefab, out cachedElement);
			if (cachedElement != null && cachedElement.Count > 0) {
				elem = cachedElement.Pop();
				if (cachedElement.Count == 0) {
					_inactiveElements.Remove(elementPrefab);
				}
			}
		}
		
		if (elem == null) {
			GameObject go = null;
			// Without a prefab path, a bare GameObject named after the type is made on the GUI
			// layer; RemoveElement destroys such elements rather than pooling them.
			if (string.IsNullOrEmpty(elementPrefab)) {
				go = new GameObject(type.Name);
				go.layer = Const.GUILayer;
			}
			else {
				go = Util.CreateGameObject(elementPrefab);
				if (go == null) {
					return null;
				}
			}
			go.transform.SetParent(_uiCamera.transform);
			Util.Reset(go.transform);
			// A component of the requested type already on the prefab is reused; otherwise one is
			// added.
			elem = go.GetComponent(type) as NUIElement;
			if (elem == null)
				elem = go.AddComponent(type) as NUIElement;
		}
		elem.gameObject.SetActive(true);
		
		return elem;
	}
	
	public void RemoveElement(NUIElement element) {
		RemoveElement(element, false);
	}
	
	public void RemoveElement(NUIElement element, bool forceDestroy) {
		var originalPrefabPath = element.prefabPath;
		element.gameObject.SetActive(false);
		// Reparenting under the camera and resetting the transform leaves pooled elements in the
		// same placement CreateElement gives new ones.
		if (element.transform.parent != _uiCamera.transform) {
			element.transform.SetParent(_uiCamera.transform);
			Util.Reset(element.transform);
		}
		if (forceDestroy || element.IsCached() == false || string.IsNullOrEmpty(originalPrefabPath)) {
			Object.Destroy(element.gameObject);
		} else {
			if (_inactiveElements.ContainsKey(originalPrefabPath)) {
				_inactiveElements[originalPrefabPath].Push(element);
			} else {
				_inactiveElements[originalPrefabPath] = new Stack<NUIElement>(new[] {element});
			}
		}
	}
	
	public void ClearCache() {
		foreach (var elements in _inactiveElements) {
			foreach (var element in elements.Value) {
				if (element != null && element.gameObject != null) {
					Object.Destroy(element.gameObject);
				}
			}
		}
		_inactiveElements.Clear();
	}
	
	public void ClearCached<T>() {
		List<string> prefabKeysToClear = new List<string>();
		foreach (var elements in _inactiveElements) {
			foreach (var element in elements.Value) {
				// Matches the exact runtime type, not subclasses. Every key with a match loses its
				// whole stack, and keys are collected first because the dictionary cannot change
				// while it is being enumerated.
				if (element != null && element.gameObject != null && element.GetType() == typeof(T)) {
					if (!prefabKeysToClear.Contains(elements.Key)) {
						prefabKeysToClear.Add(elements.Key);
					}
					Object.Destroy(element.gameObject);
				}
			}
		}
		foreach (var prefabKey in prefabKeysToClear) {
			_inactiveElements.Remove(prefabKey);
		}
	}
	
	/// <summary>
	/// Only the inactive pool is searched, so an element that is currently open does not count.
	/// </summary>
	public bool ElementCreated(System.Type type) {
        foreach (var elements in _inactiveElements)
        {
            foreach (var element in elements.Value)
            {
                if (element.GetType() == type)
                    return true;
            }
        }
        return false;
    }
}
