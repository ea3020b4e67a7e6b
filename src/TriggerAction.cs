/*
 * Tells any Bot entering the trigger to perform the configured Jump or Duck through its
 * PlayerControl; players pass through unaffected.
 */
using UnityEngine;


public class TriggerAction : MonoBehaviour
{
    
    [System.Serializable]
    public enum ActionToPerform
    {
        Jump,
        Duck,
    }
    public ActionToPerform _actionToPerform;

    void OnTriggerEnter2D(Collider2D col)

    {
            if (col.gameObject.tag == "Bot")
        {
            col.gameObject.GetComponent<PlayerControl>().PerformAction(_actionToPerform);
        }
    }
}
