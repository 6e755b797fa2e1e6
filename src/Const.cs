/*
 * Fixed values: the leaderboard mode, the ad positions (0 banner, 1 interstitial, 2 rewarded video),
 * the level that unlocks each laser and the tip texts that UITipCol.TxtId shows.
 */
using System.Collections.Generic;

public class Const : Singleton<Const>
{
    public string modeId = "1";
    public List<string> AdList = new List<string> { "banner", "insert", "video" };
    public List<int> jgSkinLvList = new List<int> { 0, 10, 20, 30, 40, 50 };
    public List<string> tipList = new List<string>
    {
        "", "", "", "获得新激光", "", "", "每次最多选择五个数字", "正在进行中", "请先选择数字", "现金满30元可提现", "寻宝次数+1"
    };
}
