/*
 * A pooled reward icon that flies from one place to another in 0.8 seconds and then goes back into
 * the "UIPool" pool.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

namespace proCarMaker
{
    public class HD_FlyCtrl : MonoBehaviour
    {
        public void Fly(Vector3 from, Vector3 to)
        {
            transform.position = from;
            transform.DOMove(to, 0.8f).OnComplete(() =>
            {
                PoolManager.Pools["UIPool"].Despawn(transform);
            });
        }
    }
}
