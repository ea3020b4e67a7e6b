/*
 * Each time this object is enabled, it spawns a flock of ten copies of the Birds resource along
 * the top edge of this sprite. On request it launches every bird and removes them all.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class BirdGenerator : MonoBehaviour
{
    /// <summary>
    /// Birds added on every enable are kept here, and FlyAll walks all of them.
    /// </summary>
    public ArrayList allBirds = new ArrayList();

    private void OnEnable()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        int birdDepth = 0;
        for(int i = 0, n = 10;i < n;i++)
        {
            var bird = Instantiate(Resources.Load("Birds")) as GameObject;

            // The x spread is the sum of two random offsets, giving -3 to +5 around this object.
            // The y value sits half the sprite's height above its centre. Each bird's z is one
            // lower than the last: 0, -1, -2 and so on.
            bird.transform.position = new Vector3(gameObject.transform.position.x + Random.Range(-1f, 2f) + Random.Range(-2f, 3f), gameObject.transform.position.y + sr.size.y / 2 + Random.Range(-0.3f, 0.1f), birdDepth--);

            SpriteRenderer birdsr = bird.GetComponent<SpriteRenderer>();
            birdsr.sortingOrder = 10;

            // With integer arguments Range returns 1 to 99, so values 1 to 49 flip the bird, which
            // is roughly half of them.
            if (Random.Range(1, 100) < 50)
            {
                birdsr.flipX = true;
            }

            bird.transform.SetParent(gameObject.transform);

            float randomScale = Random.Range(0.5f, 1);

            bird.transform.localScale = new Vector2(randomScale, randomScale);

            Bird birdScript = bird.GetComponent<Bird>();

            // Only the first bird gets the 15-unit-wide trigger and a link back to this generator,
            // so it alone starts the flight.
            if (i == 0)
            {
                BoxCollider2D bc = bird.AddComponent<BoxCollider2D>();
                bc.isTrigger = true;
                bc.size = new Vector2(15f, bc.size.y + 1f);
                birdScript._parent = this;
            }


            allBirds.Add(birdScript);
        }
    }

    public void FlyAll()
    {
        foreach(Bird bird in allBirds)
        {
            bird.Fly();
            // The bird is destroyed 4 seconds after launch, which matches the longest possible
            // flight tween.
            Destroy(bird.gameObject , 4);
        }
    }
}
