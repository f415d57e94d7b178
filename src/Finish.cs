/*
 * Raises Player.de_Finish when a collider tagged Player enters this trigger.
 */
using UnityEngine;

public class Finish : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
            Player.de_Finish?.Invoke();
        }
	}
}
