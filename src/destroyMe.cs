/*
 * Destroys its own GameObject once deathtimer seconds of frame time have accumulated.
 */
using UnityEngine;
public class destroyMe : MonoBehaviour
{
    public float deathtimer = 10f;
    float timer = 0;
	void Start()
    {
    }
	void Update()
    {
        timer += Time.deltaTime;
        if(timer >= deathtimer)
		{
            Destroy(gameObject);
		}
    }
}
