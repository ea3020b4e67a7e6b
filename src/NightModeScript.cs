/*
 * Switches street props to their night look when the shared environment mode is CityNight at the
 * moment the object wakes. Poles show their light and may flicker; railings hide their own sprite
 * and show a night object instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class NightModeScript : MonoBehaviour
{
    public ObjectInfo.ObjectType _type;
    public List<GameObject> allNightObjects = new List<GameObject>();
    public Animator                         animator;

    void Awake()
    {
        if (NMA2GameState.GetInstance().currentEnvMode == NMA2GameState.EnvironmentMode.k_CityNight)
        {
            if (_type == ObjectInfo.ObjectType.Pole)
            {
                PoleNightAnimationSequence();
            }
            else if (_type == ObjectInfo.ObjectType.Railing)
            {
                RailingNight();
            }
        }
    }


    void PoleNightAnimationSequence()
    {
        allNightObjects[0].SetActive(true);


        // Range(1, 1000) gives 1 to 999, so values below 500 make 499 of 999 poles, just under
        // half, flicker.
        if (Random.Range(1, 1000)< 500)
        {
            animator.SetTrigger("flicker");
        }
    }

    void RailingNight()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        allNightObjects[0].SetActive(true);
    }
}
