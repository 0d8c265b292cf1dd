/*
 * Marks an element as warned before it is destroyed and lets its Element_Base remove its
 * externals; DestroyLater needs a parent with SceneGameplayTreeCreator, which runs the one-frame
 * delayed DestroyImmediate.
 */
using UnityEngine;
using System.Collections;

public class GameplayElement : MonoBehaviour {
	[HideInInspector]
	public bool NotifiedAboutDestroy = false;
	public virtual void WillBeDestroyed()
	{
		NotifiedAboutDestroy = true;
		Element_Base ex = this.GetComponent<Element_Base>();
		if (ex)
			ex.DestroyExternals();
	}

	protected void DestroyLater(GameObject go)
	{
		transform.parent.GetComponent<SceneGameplayTreeCreator>().StartCoroutine(WaitAndDestroy(go));
	}

	IEnumerator WaitAndDestroy(GameObject go)
	{
		yield return null;
		UnityEngine.Object.DestroyImmediate(go);
	}
}
