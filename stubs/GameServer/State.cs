// Stand-in for the servers' storage: everything they hold lives in memory for the life of the program (game
// accounts and characters with their save entities and mails, the gateway's account ids, the cloud saves, the
// roll messages).
using System;
using System.Collections.Generic;
using CyvaTec.Games.Entity;

namespace GameServer
{
    public class Character
    {
        public CharacterData Data;
        public Dictionary<string, GameEntityData> Entities = new Dictionary<string, GameEntityData>();
        public List<MailData> Mails = new List<MailData>();
    }

    public class CloudSave
    {
        public long Id;
        public string Account, Name, Device, Data;
        public long Created, Written, Accessed;
    }

    public class State
    {
        long nextId = 1000;
        public readonly Dictionary<string, List<Character>> Accounts = new Dictionary<string, List<Character>>();
        public readonly Dictionary<string, string> AccountIds = new Dictionary<string, string>();
        public readonly List<CloudSave> CloudSaves = new List<CloudSave>();
        // The game rule's most characters an account may have (login answers it).
        public int MaxCharacterCount = 1;
        // The roll messages (scrolling announcements) pushed to a player entering the game.
        public readonly List<string> RollMessages = new List<string> { "欢迎来到本地服务器，新角色请查收邮件中的见面礼！" };

        public long NextId() { return ++nextId; }

        public static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

        public List<Character> Characters(string account)
        {
            List<Character> list;
            if (!Accounts.TryGetValue(account, out list)) Accounts[account] = list = new List<Character>();
            return list;
        }

        // Each new character finds a few mails with rewards (Type = RewardType: 1 coin, 2 diamond, 3 power).
        public Character NewCharacter(string account, string name)
        {
            Character c = new Character { Data = new CharacterData { Id = NextId(), Name = name, Totalpay = 0 } };
            Mail(c, "欢迎来到游戏", "送上见面礼，祝冒险愉快！", "[{\"Type\":1,\"Count\":5000},{\"Type\":2,\"Count\":100}]");
            Mail(c, "体力补给", "体力补给已送达。", "[{\"Type\":3,\"Count\":50}]");
            Mail(c, "系统公告", "服务器维护已完成，感谢耐心等待。", "[]");
            Characters(account).Add(c);
            return c;
        }

        void Mail(Character c, string title, string content, string awards)
        {
            c.Mails.Add(new MailData { Id = NextId(), Title = title, Content = content, AwardString = awards, Status = MailStatus.None, CreationTimestamp = Now() });
        }
    }
}
