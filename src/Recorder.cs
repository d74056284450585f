/*
 * Destroys its own GameObject in Awake, removing any object that carries it.
 */
using UnityEngine;

public class Recorder : MonoBehaviour
{
	void Awake()
	{
        Destroy(gameObject);
	}
}
