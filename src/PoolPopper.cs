/*
 * Only handles unpopping. DoUnpop waits the staggered delay plus rvDuration and then calls
 * GTPool.removeCopy(toPool), and SetUnpopping does the same once percent reaches 1. Popping does
 * nothing.
 */
using UnityEngine;
using System.Collections;

public class PoolPopper : BasePopper 
{
	[Header("Reverse Settings")]
	public float rvDelay;
	public float rvChildDelay;
	public float rvDuration;
	public GameObject toPool;

	private IEnumerator unpopSequence()
	{
		// Example: rvDelay 0.5, rvChildDelay 0.1 and sibling index 2 wait 0.7 seconds.
		float startDelayTime = rvDelay + transform.GetSiblingIndex() * rvChildDelay;

		yield return new WaitForSeconds(startDelayTime);

		yield return new WaitForSeconds(rvDuration);
		
		GTPool.removeCopy(toPool);
	}
	
	public override void DoPop()
	{
	}
	
	public override void DoUnpop()
	{
		StopAllCoroutines();
		StartCoroutine(unpopSequence());
	}
	
	public override void SetPopping(float percent)
	{
	}
	
	public override void SetUnpopping(float percent)
	{
		Debug.Log("SetUnpopping " + percent);
		if(percent >= 1)
		{
			GTPool.removeCopy(toPool);
		}
	}
}
