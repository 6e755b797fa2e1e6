// Stand-in for the game's withdraw server (WeChatNetwork): keeps what each user has taken in persistentDataPath/WithdrawServer.json; not the server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace WeChatNetwork
{
    public class UserData
    {
        public int user_id;
        public int total_amount;
    }

    public class ServerInfo
    {
        public int code;
        public string msg;
        public UserData data;
    }

    public class WeChatSingleton
    {
        public static readonly WeChatSingleton Instance = new WeChatSingleton();

        static string FilePath => Path.Combine(Application.persistentDataPath, "WithdrawServer.json");

        // Amount taken so far by user id.
        static Dictionary<int, int> Load() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<int, int>>(File.ReadAllText(FilePath)) : new Dictionary<int, int>();

        // The user id is the numeric openId.
        public void WeChatLogin(string openId, Action<ServerInfo> callback)
        {
            int id;
            int.TryParse(openId, out id);
            int total;
            Load().TryGetValue(id, out total);
            Console.WriteLine("[server] login " + openId + ": taken " + total);
            callback(new ServerInfo { code = 0, msg = "ok", data = new UserData { user_id = id, total_amount = total } });
        }

        public void WeChatTakeBonus(int userId, int amount, bool flag, Action<ServerInfo> callback)
        {
            Dictionary<int, int> totals = Load();
            int total;
            totals.TryGetValue(userId, out total);
            totals[userId] = total + amount;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(totals));
            Console.WriteLine("[server] take " + amount + " for user " + userId);
            callback(new ServerInfo { code = 0, msg = "ok", data = new UserData { user_id = userId, total_amount = total + amount } });
        }
    }
}
