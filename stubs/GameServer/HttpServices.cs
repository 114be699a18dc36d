// Stand-in for the game's HTTP services: the gateway api (getgameinfo, getannouncechannel, getdata1,
// account/createrole), the gift code service (activecode: refuses every code) and the cloud save service
// (archiving/*, app/config). It is reached as the client's http proxy, so a request line carries the absolute
// URI of the host the code names; the path alone picks the service. Plain HTTP/1.1 on the loopback socket, one
// request per connection. Tokens are not checked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LitJson;

namespace GameServer
{
    public class HttpServices
    {
        readonly StandInServer server;
        State State { get { return server.State; } }

        public HttpServices(StandInServer server) { this.server = server; }

        public void Serve(Socket socket)
        {
            using (NetworkStream stream = new NetworkStream(socket))
            {
                string[] requestLine = ReadLine(stream).Split(' ');
                int length = 0;
                string header;
                while ((header = ReadLine(stream)) != string.Empty)
                    if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(header.Substring(15).Trim());
                byte[] body = new byte[length];
                for (int read = 0; read < length;)
                {
                    int n = stream.Read(body, read, length - read);
                    if (n <= 0) break;
                    read += n;
                }
                Uri uri = new Uri(new Uri("http://localhost/"), requestLine[1]);
                string reply;
                lock (State) reply = Answer(uri.AbsolutePath, ParseForm(uri.Query.TrimStart('?')), ParseForm(Encoding.UTF8.GetString(body)));
                Console.WriteLine("http: " + requestLine[0] + " " + uri.AbsolutePath);
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        static string ReadLine(Stream s)
        {
            StringBuilder sb = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) >= 0 && b != '\n') if (b != '\r') sb.Append((char)b);
            return sb.ToString();
        }

        // A query or an application/x-www-form-urlencoded body: k=v&.., each value URL encoded.
        static Dictionary<string, string> ParseForm(string form)
        {
            return form.Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=', 2)).GroupBy(p => p[0]).ToDictionary(g => g.Key, g => g.First().Length > 1 ? WebUtility.UrlDecode(g.First()[1]) : string.Empty);
        }

        string Answer(string path, Dictionary<string, string> q, Dictionary<string, string> form)
        {
            switch (path)
            {
                case "/api/getgameinfo":
                    return Json(new { status = true, data = new { platform = new { loginip = "127.0.0.1", vistortype = 3, game_port = server.GatewayPort }, time = State.Now() } });
                case "/api/getannouncechannel":
                    return Json(new { status = true, data = new[] {
                        new { title = "欢迎", content = "欢迎来到本地服务器，祝冒险愉快！" },
                        new { title = "活动", content = "新角色可在邮件中领取见面礼。" } } });
                case "/api/getdata1":
                {
                    string where = q.ContainsKey("Where") ? q["Where"] : "{}";
                    string name = (string)JsonMapper.ToObject(where)["AccountName"];
                    return State.AccountIds.ContainsKey(name)
                        ? Json(new { status = 1, data = new[] { new { AccountID = State.AccountIds[name] } } })
                        : Json(new { status = 1, data = new object[0] });
                }
                case "/account/createrole":
                {
                    string name = q.ContainsKey("AccountName") ? q["AccountName"] : string.Empty;
                    if (State.AccountIds.ContainsKey(name)) return Json(new { status = -2, data = new { } });
                    State.AccountIds[name] = State.NextId().ToString();
                    return Json(new { status = 1, data = new { accountID = State.AccountIds[name] } });
                }
                case "/api/activecode":
                    return Json(new { status = false, code = 501, data = new { } });
                case "/app/config":
                    return Ok(new { TokenTimeoutSeconds = 300, MaxArchivingLength = 1048576, SameDeviceAccessTimesThreshold = 100, DifferentDeviceAccessTimesThreshold = 100, MaxGetRankCount = 50 });
            }
            if (!path.StartsWith("/archiving/")) return Json(new { status = false, data = new { } });
            string account = form.ContainsKey("account") ? form["account"] : string.Empty;
            CloudSave save = null;
            long key;
            if (form.ContainsKey("key") && long.TryParse(form["key"], out key))
                save = State.CloudSaves.FirstOrDefault(s => s.Id == key && s.Account == account);
            switch (path.Substring("/archiving/".Length))
            {
                case "add":
                    save = new CloudSave { Id = State.NextId(), Account = account, Name = Get(form, "name"), Device = Get(form, "device"), Data = Get(form, "data") };
                    save.Created = save.Written = save.Accessed = State.Now();
                    State.CloudSaves.Add(save);
                    return Ok(Record(save));
                case "list":
                    return Ok(State.CloudSaves.Where(s => s.Account == account).Select(Record).ToArray());
                case "delete":
                    if (save == null) return Fail();
                    State.CloudSaves.Remove(save);
                    return Ok(null);
            }
            if (save == null) return Fail();
            switch (path.Substring("/archiving/".Length))
            {
                case "data":
                    save.Accessed = State.Now();
                    Dictionary<string, object> r = Record(save);
                    r["data"] = save.Data;
                    return Ok(r);
                case "update":
                    save.Data = Get(form, "data");
                    save.Written = State.Now();
                    return Ok(Record(save));
                case "changeaccount":
                    save.Account = Get(form, "newaccount");
                    return Ok(Record(save));
                case "mark":
                case "refresh":
                    save.Accessed = State.Now();
                    return Ok(Record(save));
            }
            return Fail();
        }

        static string Get(Dictionary<string, string> form, string key) { return form.ContainsKey(key) ? form[key] : string.Empty; }

        static Dictionary<string, object> Record(CloudSave s)
        {
            return new Dictionary<string, object> {
                { "id", s.Id }, { "gameid", 1 }, { "account", s.Account }, { "name", s.Name }, { "device", s.Device },
                { "creation_time", s.Created }, { "last_write_time", s.Written }, { "last_access_time", s.Accessed },
                { "same_device_access_times", 0 }, { "diff_device_access_times", 0 } };
        }

        static string Ok(object data) { return Json(new { status = 0, data = data }); }

        // Cloud save status InvalidAction (5): no such save for this account.
        static string Fail() { return Json(new { status = 5, data = (object)null }); }

        static string Json(object o) { return System.Text.Json.JsonSerializer.Serialize(o); }
    }
}
