/*
 * Runs a pooled enemy from spawn to death. OnEnable resets its physics, blood effect and spin, and
 * adds it to GameCtrl.enemyList. A fast rotating block, a spike or a snare leads to one of three
 * death paths. Each path removes the enemy from the list, disables its collider and schedules
 * PanDuan two seconds later. PanDuan ends the level with the win panel once the list is empty.
 */
using PathologicalGames;
using proCarMaker;
using System.Collections.Generic;
using UnityEngine;

public class EnemyCtrl : MonoBehaviour
{
    Animator animator;
    Rigidbody2D rigid2D;
    Collider2D collider2D;
    GameObject blood;
    #region 被转块打之后
    private Transform zhongXin;
    private bool isZhuan;
    #endregion

    void OnEnable()
    {
        // Clears any PanDuan still pending from this pooled object's previous life.
        CancelInvoke();
        blood = transform.Find("blood").gameObject;
        blood.SetActive(false);

        rigid2D = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        collider2D = GetComponent<Collider2D>();

        // Evaluates the animator at once so the reused object starts from its default pose.
        animator.Update(0);
        rigid2D.velocity = Vector3.zero;
        rigid2D.bodyType = RigidbodyType2D.Dynamic;

        GameCtrl.Instance.enemyList.Add(this);
        transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        collider2D.enabled = true;
        zhongXin = transform.Find("Bip001");
        isZhuan = false;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag == "ZhuanKuai")//转块
        {
            // A rotating block kills only when it moves faster than 5 units per second; slower
            // contact is ignored.
            if (collision.rigidbody.velocity.magnitude > 5)//速度大于5
            {
                EnemyDie();
            }
        }
        // A spike kills on any contact.
        if (collision.transform.tag == "DiCi")//地刺
        {
            EnemyDie();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.transform.tag== "QuanTao")//圈套
        {
            QuanDie(collision.transform.position);
        }
    }

    #region 同一个函数

    public void EnemyDie()
    {
        ToolsManager.Instance.PlayAudio((int)AUDIONAME.击中小怪, false);
        blood.SetActive(true);
        GameCtrl.Instance.enemyList.Remove(this);
        animator.SetTrigger("die");
        // Kinematic freezes the body where it died; this path does not spin it.
        rigid2D.bodyType = RigidbodyType2D.Kinematic;
        collider2D.enabled = false;
        Invoke("PanDuan", 2f);
    }

    public void BoomDie(Vector3 zhaPos)
    {
        ToolsManager.Instance.PlayAudio((int)AUDIONAME.击中小怪, false);
        animator.SetTrigger("die");
        GameCtrl.Instance.enemyList.Remove(this);
        collider2D.enabled = false;
        // The body stays dynamic, so the push of 1000 along the line from the blast centre sends
        // it flying while Update spins it.
        rigid2D.AddForce((transform.position - zhaPos).normalized * 1000);//爆炸击飞
        isZhuan = true;
        Invoke("PanDuan", 2f);
    }

    public void QuanDie(Vector3 quanPos)
    {
        ToolsManager.Instance.PlayAudio((int)AUDIONAME.击中小怪, false);
        animator.SetTrigger("die");
        GameCtrl.Instance.enemyList.Remove(this);
        collider2D.enabled = false;

        // The enemy is knocked horizontally away from the snare's side, and the upward push of 1200
        // makes it arc.
        if (quanPos.x < transform.position.x)
        {
            rigid2D.AddForce(Vector3.right * 1000);
        }
        else
        {
            rigid2D.AddForce(Vector3.left * 1000);
        }
        
        rigid2D.AddForce(Vector3.up * 1200);
        isZhuan = true;
        Invoke("PanDuan", 2f);
    }
    #endregion
    void Update()
    {
        if (isZhuan)
        {
            // Spins at 720 degrees per second around the "Bip001" child rather than around the
            // object's own origin.
            transform.RotateAround(zhongXin.position, Vector3.forward, 720 * Time.deltaTime);
        }
    }


    void PanDuan()
    {
        // Every death schedules this check; setting IsPlaying to false makes only the first check
        // that finds an empty list open the panel.
        if (GameCtrl.Instance.enemyList.Count == 0 && GameCtrl.Instance.IsPlaying)
        {
            print("敌人死完了 过关");
            GameCtrl.Instance.IsPlaying = false;
            UIManager.Instance.ShowPanel<Panel_HD>(panelLevel.Normal);
            UIManager.Instance.GetPanel<Panel_HD>().NextPanelType = 1;
        }
    }
}
