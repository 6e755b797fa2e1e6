/*
 * A pooled tip label that starts 400 units below its parent's centre, rises 300 units over one
 * second and then despawns itself back into "UIPool".
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PathologicalGames;
public class UITipCol : MonoBehaviour
{
    private Text txt;

    private void OnEnable()
    {
        // The Text must be the second child; TxtId and TxtString rely on this lookup, so they work
        // only after OnEnable has run.
        txt = transform.GetChild(1).GetComponent<Text>();
        transform.localPosition = Vector3.down * 400f;
        // SetUpdate(true) runs the tween on unscaled time, so the tip still moves and despawns
        // while Time.timeScale is 0.
        transform.DOLocalMoveY(transform.localPosition.y + 300f, 1).SetEase(Ease.OutCirc).SetUpdate(true).OnComplete(() =>
        {
            PoolManager.Pools["UIPool"].Despawn(transform);
        });
    }

    public void TxtId(int index)
    {
        txt.text = Const.Instance.tipList[index];
    }

    public void TxtString(string info)
    {
        txt.text = info;
    }
}
