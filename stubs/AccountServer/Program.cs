// A stand-in for the game's account server, which is not part of this project. The game
// (src/AccountManager.cs) posts url-encoded forms to its sign controller (field requestID: 1 sign up,
// 2 sign in, 3 score update, 4 scoreboard) and to its forgot-password page (field email). This
// program answers them from users kept in memory while it runs. The game reaches it as an HTTP
// proxy (http_proxy=http://127.0.0.1:PORT), so whatever host name the request's URL carries is
// answered.
//
// Usage: dotnet run --project stubs/AccountServer -- PORT
//   Listens on 127.0.0.1:PORT only (0 picks a free port), prints one line
//   "AccountServer listening on 127.0.0.1:PORT" once ready, logs one line a request to stderr
//   (without passwords) and runs until killed. One request a connection, answered with
//   "Connection: close"; the body is read by Content-Length.
//
// Answers (HTTP 200 unless said otherwise):
//   1 sign up (username, password, email): the new user's id (1, 2, ... in sign-up order), or the
//     first failing of: -3 name not 3 to 22 characters, -4 password not 4 to 22 characters,
//     -5 email not something@something.something, -1 name taken, -2 email taken (any case).
//   2 sign in (username, password): the user's id, or 0 for a wrong name or password.
//   3 score update (username, password, score): when name and password match, keeps the higher of
//     the user's best (0 at first) and score and answers 1; otherwise 0.
//   4 scoreboard: "Fdorws" then ",rank,name,score" for each user, best first (on a tie the earlier
//     sign-up first), e.g. "Fdorws,1,ann,120,2,bob,40".
//   forgot password (email): an empty answer for an email a user has (any case), else 404. No
//     mail is sent.
//   Anything else: 404.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace AccountServer
{
    public static class Program
    {
        sealed class User
        {
            public int Id, Best;
            public string Name = "", Password = "", Email = "";
        }

        static readonly List<User> Users = new List<User>(); // in sign-up order; locked while used
        static readonly Regex Email = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+\z");

        public static async Task<int> Main(string[] args)
        {
            if (args.Length != 1 || !int.TryParse(args[0], out int port) || port < 0 || port > 65535)
            {
                Console.Error.WriteLine("usage: AccountServer PORT   (0 picks a free port)");
                return 2;
            }
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine($"AccountServer listening on 127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}");
            Console.Out.Flush();
            while (true)
            {
                TcpClient client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Serve(client));
            }
        }

        static async Task Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    // A url-encoded form is plain ASCII, so its Content-Length counts characters too.
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string[] requestLine = (await reader.ReadLineAsync() ?? "").Split(' ');
                    int length = 0;
                    for (string? line; !string.IsNullOrEmpty(line = await reader.ReadLineAsync());)
                        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                            length = int.Parse(line.Substring(15).Trim());
                    var body = new char[length];
                    if (length > 0)
                        await reader.ReadBlockAsync(body, 0, length);

                    string target = requestLine.Length > 1 ? requestLine[1] : "";
                    var form = new Dictionary<string, string>();
                    foreach (string pair in new string(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] kv = pair.Split('=', 2);
                        form[WebUtility.UrlDecode(kv[0])] = WebUtility.UrlDecode(kv.Length > 1 ? kv[1] : "");
                    }
                    string Field(string name) => form.TryGetValue(name, out string? v) ? v : "";

                    (int status, string text) = Answer(target, Field);
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    byte[] head = Encoding.ASCII.GetBytes($"HTTP/1.1 {status} {(status == 200 ? "OK" : "Not Found")}\r\n" +
                        $"Content-Type: text/plain; charset=utf-8\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n");
                    await stream.WriteAsync(head.Concat(bytes).ToArray());
                    Console.Error.WriteLine($"{string.Join(' ', requestLine.Take(2))} requestID={Field("requestID")} -> {status} {text}");
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("AccountServer: " + e.Message);
                }
            }
        }

        static (int, string) Answer(string target, Func<string, string> field)
        {
            lock (Users)
            {
                if (target.Contains("forgotPassword", StringComparison.OrdinalIgnoreCase))
                    return Users.Any(u => u.Email.Equals(field("email"), StringComparison.OrdinalIgnoreCase)) ? (200, "") : (404, "unknown email");
                if (!target.Contains("SignController", StringComparison.OrdinalIgnoreCase))
                    return (404, "not found");
                string name = field("username"), password = field("password");
                User? user = Users.FirstOrDefault(u => u.Name == name && u.Password == password);
                switch (field("requestID"))
                {
                    case "1": return (200, SignUp(name, password, field("email")).ToString());
                    case "2": return (200, (user?.Id ?? 0).ToString());
                    case "3":
                        if (user == null || !int.TryParse(field("score"), out int score))
                            return (200, "0");
                        user.Best = Math.Max(user.Best, score);
                        return (200, "1");
                    case "4":
                        int rank = 0;
                        return (200, "Fdorws" + string.Concat(Users.OrderByDescending(u => u.Best).ThenBy(u => u.Id)
                            .Select(u => $",{++rank},{u.Name},{u.Best}")));
                    default: return (404, "unknown requestID");
                }
            }
        }

        static int SignUp(string name, string password, string email)
        {
            if (name.Length < 3 || name.Length > 22) return -3;
            if (password.Length < 4 || password.Length > 22) return -4;
            if (!Email.IsMatch(email)) return -5;
            if (Users.Any(u => u.Name == name)) return -1;
            if (Users.Any(u => u.Email.Equals(email, StringComparison.OrdinalIgnoreCase))) return -2;
            Users.Add(new User { Id = Users.Count + 1, Name = name, Password = password, Email = email });
            return Users.Count;
        }
    }
}
