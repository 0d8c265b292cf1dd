using UnityEngine;

/// <summary>
/// 페이지를 옮겨갈때 이동용 에니메이션을 각각 작성하기 귀찮아서.
/// 대충 만든 에니메이션 공유용 클래스
/// </summary>
[AddComponentMenu("NGUI/Animation/Responder")]
public class UIAnimationResponder : MonoBehaviour
{
	public BaseHomeScreen Responder;
	
	void Awake()
	{
		// Without a responder, nothing on this object gets registered.
		if (Responder == null)
			return;
		
		// Only animations on this object itself, not on children.
		UIAnimation[] anims = GetComponents<UIAnimation>();

		for (int i = 0; i < anims.Length; i++)
		{
			Responder.AddUIAnimation(anims[i]);
		}
	}
}
