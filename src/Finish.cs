/*
 * Raises Player.de_Finish when an object tagged Player enters.
 */
using UnityEngine;

public class Finish : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Player.de_Finish?.Invoke();
        }
    }
}
