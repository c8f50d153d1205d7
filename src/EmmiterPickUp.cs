/*
 * On player contact, adds an emmiter, plays the pickup sound and destroys itself, with no
 * cooldown.
 */
using UnityEngine;

public class EmmiterPickUp : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Player.instance.emmiters++;
            SoundManager.PlaySound(global.GetSound("Entity/Sounds/EmiterPickUp"), transform.position, 0.8f, 0.8f);
            Destroy(gameObject);
        }
    }
}
