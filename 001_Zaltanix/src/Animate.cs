using DG.Tweening;
using UnityEngine;

// Moves its object back and forth from where it stands (the tutorial's pointing arrow).
public class Animate : MonoBehaviour
{
	public Vector3 offset = new Vector3(0, 20, 0);
	public float duration = 0.5f;

	private Vector3 startPosition;
	private Tweener tween;

	public void StartTween()
	{
		StopTween();
		startPosition = transform.localPosition;
		tween = transform.DOLocalMove(startPosition + offset, duration).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
	}

	public void StopTween()
	{
		if (tween == null)
			return;
		tween.Kill();
		tween = null;
		transform.localPosition = startPosition;
	}
}
