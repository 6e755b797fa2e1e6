/*
 * Cannon shell: any trigger contact kills an enemy or player it touches. It then spawns a Boom
 * effect at its own position from the CreateObj pool and despawns itself back into that pool.
 */
using PathologicalGames;
using UnityEngine;

public class PaoDanCtrl : MonoBehaviour
{
    private Rigidbody2D rigi2D;
    private Transform Boom;

    private void OnEnable()
    {
        rigi2D = GetComponent<Rigidbody2D>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform.tag == "enemy")
        {
            collision.transform.GetComponent<EnemyCtrl>().EnemyDie();
        }else if (collision.transform.tag == "Player")
        {
            collision.transform.GetComponent<PlayerCtrl>().PlayerDie();
        }
        Boom = PoolManager.Pools["CreateObj"].Spawn("Boom");
        Boom.position = transform.position;
        PoolManager.Pools["CreateObj"].Despawn(transform);
    }
    
    private void OnDisable()
    {
        // Stops the body on despawn, so a reused shell starts at rest before the cannon's next
        // impulse.
        rigi2D.Sleep();
        rigi2D.velocity = Vector3.zero;
    }
}
