// Stand-in for the game's withdraw server (WeChatNetwork): keeps each openId's account (user id, amount taken) in persistentDataPath/WithdrawServer.json; not the server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

        class Account
        {
            public int user_id { get; set; }
            public int taken { get; set; }
        }

        static string FilePath => Path.Combine(Application.persistentDataPath, "WithdrawServer.json");

        // Accounts by openId.
        static Dictionary<string, Account> Load() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, Account>>(File.ReadAllText(FilePath)) : new Dictionary<string, Account>();

        static void Save(Dictionary<string, Account> accounts)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(accounts));
        }

        // A new openId gets the next user id.
        public void WeChatLogin(string openId, Action<ServerInfo> callback)
        {
            Dictionary<string, Account> accounts = Load();
            Account account;
            if (!accounts.TryGetValue(openId, out account))
            {
                accounts[openId] = account = new Account { user_id = accounts.Count + 1 };
                Save(accounts);
            }
            Console.WriteLine("[server] login " + openId + ": user " + account.user_id + ", taken " + account.taken);
            callback(new ServerInfo { code = 0, msg = "ok", data = new UserData { user_id = account.user_id, total_amount = account.taken } });
        }

        public void WeChatTakeBonus(int userId, int amount, bool flag, Action<ServerInfo> callback)
        {
            Dictionary<string, Account> accounts = Load();
            Account account = accounts.Values.FirstOrDefault(a => a.user_id == userId);
            if (account == null)
            {
                Console.WriteLine("[server] no user " + userId);
                callback(new ServerInfo { code = 1, msg = "no such user" });
                return;
            }
            account.taken += amount;
            Save(accounts);
            Console.WriteLine("[server] take " + amount + " for user " + userId);
            callback(new ServerInfo { code = 0, msg = "ok", data = new UserData { user_id = userId, total_amount = account.taken } });
        }
    }
}
