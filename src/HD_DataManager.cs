/*
 * The reward screens' save: HD_JsonData is kept in persistentDataPath/HD_JsonData.json. Tasks have a
 * count (taskSld) and a state (taskType: 0 open, 1 done and not collected, 2 collected); a task is
 * done when its count reaches taskArray. requirements counts the steps that the cash withdrawal asks
 * for (withdrawTargets, named by withdrawTips).
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class HD_JsonData
{
    public string dayLoadDate = "";
    public string lastSignDate = "";
    public int signCount;
    public int xunBaoCount;
    public int xunBaoIndex;
    public int yaoJiangCount;
    public int moneyQuan;
    public int money_xunbao;
    public double money_yaojiang;
    public int[] taskSld = new int[13];
    public int[] taskType = new int[13];
    public int[] requirements = new int[4];
    public int req_Index = -1;
    public bool isNewPlayer = true;
    public bool isNewYaoJiang = true;
    public bool isFirestLing;
    public bool isWithdraw3;
}

public class HD_DataManager : Singleton<HD_DataManager>
{
    public HD_JsonData data;
    public int[] taskArray = { 5, 5, 5, 3, 5, 1, 5, 1, 1, 1, 1, 1, 1 };
    // 0 online envelopes, 1 sign-ins, 2 treasure hunts, 3 lottery draws.
    public int[] withdrawTargets = { 5, 3, 5, 5 };
    public string[] withdrawTips = { "领取在线红包", "签到", "寻宝", "摇奖" };
    private string path;

    public HD_DataManager()
    {
        path = Application.persistentDataPath + "/HD_JsonData.json";
        data = File.Exists(path) ? JsonUtility.FromJson<HD_JsonData>(File.ReadAllText(path)) : new HD_JsonData();
    }

    public string GetToday()
    {
        return DateTime.Now.ToString("yyyy-MM-dd");
    }

    public bool JudgeTime(string date)
    {
        return date == GetToday();
    }

    // 1: the day of the last launch.
    public void UpdateTime(int type)
    {
        if (type == 1)
        {
            data.dayLoadDate = GetToday();
        }
    }

    // Counts one step of an open task and saves (callers leave their own changes to this save); returns
    // whether the task is still open.
    public bool UpdateTask(int index)
    {
        if (data.taskType[index] == 0)
        {
            data.taskSld[index]++;
            if (data.taskSld[index] >= taskArray[index])
            {
                data.taskType[index] = 1;
            }
        }
        SaveByJson();
        return data.taskType[index] == 0;
    }

    public void UpdataTaskType()
    {
        for (int i = 0; i < taskArray.Length; i++)
        {
            if (data.taskType[i] == 0 && data.taskSld[i] >= taskArray[i])
            {
                data.taskType[i] = 1;
            }
        }
    }

    public void AddWithdrawReq(int index)
    {
        data.requirements[index]++;
    }

    public void SaveByJson()
    {
        File.WriteAllText(path, JsonUtility.ToJson(data));
    }
}
