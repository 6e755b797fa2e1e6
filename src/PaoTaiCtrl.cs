/*
 * Cannon: starting 0.2 seconds in and then every 3 seconds, Fire takes a PaoDan from the CreateObj
 * pool. It places the shell at firePos with the same rotation and gives it an impulse of force
 * along its forward axis.
 */
using UnityEngine;

public class PaoTaiCtrl : MonoBehaviour
{
    public float force = 20;
    public Transform firePos;
    private GameObject smokeTX;
    private Transform paodan;


    void Start()
    {
        smokeTX = transform.Find("smoke").gameObject;
        smokeTX.SetActive(false);
        InvokeRepeating("Fire", 0.2f, 3);
    }

    private void Fire()
    {
        // Switching the smoke off and then on again restarts the effect for each shot.
        smokeTX.SetActive(false);
        paodan = PathologicalGames.PoolManager.Pools["CreateObj"].Spawn("PaoDan");
        paodan.transform.position = firePos.position;
        paodan.transform.rotation = firePos.rotation;
        paodan.GetComponent<Rigidbody2D>().AddForce(paodan.transform.forward*force, ForceMode2D.Impulse);
        smokeTX.SetActive(true);
    }
}
