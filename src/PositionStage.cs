/*
 * Moves a finished racer onto its podium slot and, 0.2 s later, turns off Animator root motion and
 * sets its Win flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PositionStage : MonoBehaviour {


	public Transform[] Positions;


	public void AssignPositions(Transform bot, int pos)
	{
		// pos is 1-based, so place 1 uses Positions[0].
		bot.position = Positions[pos-1].position;
        StartCoroutine(RootMotion(bot, 0.2f));
		
	}
    IEnumerator RootMotion(Transform bot,float seconds) {
		yield return new WaitForSeconds(seconds);
        bot.GetComponent<Animator>().applyRootMotion = false;
        bot.GetComponent<Animator>().SetBool("Win", true);
    }

}
