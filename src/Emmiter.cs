/*
 * Collectible whose particle system is held at world-aligned rotation. A cooldown that counts down
 * only while playing must pass before player contact adds an emmiter, plays a sound and destroys
 * the object.
 */
using UnityEngine;

public class Emmiter : MonoBehaviour
{
    [Header("Debug")]
    [SerializeField] float pickUpCD = 1f;

    [SerializeField] private Transform ps;

    void Update()
    {
        ps.rotation = Quaternion.identity;

        if (Stats.instance.gameState == GameStates.Playing)
            pickUpCD -= Time.deltaTime;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && pickUpCD <= 0)
        {
            Player.instance.emmiters++;
            SoundManager.PlaySound(global.GetSound("Entity/Sounds/EmiterPickUp"), transform.position, 0.7f, 0.8f);
            
            // Emission stops and the particles move to a holder destroyed after 2 seconds, letting
            // the trail fade after this object is gone.
            var emission = gameObject.GetComponentInChildren<ParticleSystem>().emission;
            emission.enabled = false;

            GameObject trail = new GameObject();
            Destroy(trail, 2f);
            gameObject.GetComponentInChildren<ParticleSystem>().transform.parent = trail.transform;
            
            Destroy(gameObject);
        }
    }
}
