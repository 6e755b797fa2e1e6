/*
 * Exploding barrel: a block entering its trigger shakes the camera and calls Boom. Boom spawns a
 * tongBoom effect, removes the barrel and hits everything within boom_R. Players in range die
 * through BoomDie, and enemies die and are flung away spinning. Other barrels in range explode in
 * turn, so barrels set each other off in a chain.
 */
using UnityEngine;
using proCarMaker;
using PathologicalGames;
using DG.Tweening;

public class TongCtrl : MonoBehaviour
{
    float boom_R = 6.5f;
    bool isZha;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag=="ZhuanKuai"&&!isZha)
        {
            Camera.main.DOShakePosition(0.7f, 0.5f, 10);
            Boom();
            
        }
    }

    public void Boom()
    {
        if (isZha)
        {
            return;
        }
        // This is set before the chain calls, so a barrel that is reached again through another
        // barrel returns at once instead of recursing forever.
        isZha = true;
        ToolsManager.Instance.PlayAudio(12);
        Transform tongBoom=PoolManager.Pools["CreateObj"].Spawn("tongBoom");
        tongBoom.position=transform.position+Vector3.up * 0.3f;
        // Destroy takes effect at the end of the frame, so the overlap query and the GetChild
        // calls below still see this barrel.
        Destroy(gameObject);

        Collider2D[] colls = Physics2D.OverlapCircleAll(transform.position, boom_R);//获取碰撞体的个数并且保存到colls数组里面；
        for (int i = 0; i < colls.Length; i++)
        {
            if (colls[i].tag == "Player")
            {
                colls[i].GetComponent<PlayerCtrl>().BoomDie(transform.GetChild(0).position);
            }
        }
        for (int i = 0; i < colls.Length; i++)
        {
            if (colls[i].tag == "enemy")
            {
                colls[i].GetComponent<EnemyCtrl>().BoomDie(transform.GetChild(0).position);
                // The push points from the blast centre, which is the first child, out to the
                // enemy.
                colls[i].transform.GetComponent<Rigidbody2D>().AddForce((colls[i].transform.position - transform.GetChild(0).position).normalized * 1000);
                colls[i].transform.GetComponent<Rigidbody2D>().angularVelocity = 360;
            }
            else if (colls[i].tag == "Tong")
            {
                colls[i].transform.GetComponent<TongCtrl>().Boom();
            }
        }
    }
}
