/*
 * Waits one second, then loops a cube back and forth forever: it slides 6 units along x, tilts to
 * 45 degrees and back, and turns yellow in the second half.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Sequences : MonoBehaviour
{

	public Transform cube;
	public float duration = 4;

	IEnumerator Start()
	{
		yield return new WaitForSeconds(1);
		Sequence mySequence = DOTween.Sequence();
		mySequence.Append(cube.DOMoveX(6,duration).SetRelative().SetEase(Ease.Linear));
		mySequence.Insert(0, cube.DORotate(new Vector3(0, 45, 0), duration /2).SetEase(Ease.InQuad).SetLoops(2, LoopType.Yoyo));
		mySequence.Insert(duration /2, cube.GetComponent<Renderer>().material.DOColor(Color.yellow, duration /2));
		mySequence.SetLoops(-1, LoopType.Yoyo);
	}
}
