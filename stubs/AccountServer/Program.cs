// A stand-in for the game's account server, which is not part of this checkout. The game
// (src/AccountManager.cs) posts url-encoded forms to
//   http://game-server.example//ServerFiles//PHPController//SignController.php  (field requestID:
//       1 sign up, 2 sign in, 3 score update, 4 scoreboard)
//   http://game-server.example/ServerFiles/forgotPassword.php                  (field email)
// This program answers those requests from users kept in memory while it runs. It is reached as
// an HTTP proxy (http_proxy=http://127.0.0.1:PORT), so requests usually carry an absolute URI in
// the request line; any host name is answered, and a plain origin-form path ("/...") works too.
//
// Usage: dotnet run --project stubs/AccountServer -- PORT
//   Binds 127.0.0.1:PORT only (PORT 0 picks a free port), prints one line
//   "AccountServer listening on 127.0.0.1:PORT" on stdout once ready, and runs until killed.
//   One line per request is logged to stderr (passwords are not logged).
//
// HTTP: a minimal HTTP/1.1 server on a TcpListener, one task per connection, one request per
// connection. The body is read by Content-Length (chunked bodies are also accepted); every answer
// has Content-Type text/plain; charset=utf-8, Content-Length and "Connection: close", and the body
// has no trailing newline. Only POST is answered (others: 405). Requests are dispatched on the last
// non-empty path segment, compared case-insensitively, so doubled slashes do not matter:
//   SignController.php  -> by the form's requestID (missing or unknown: 400 "unknown requestID")
//   forgotPassword.php  -> forgot password
//   anything else       -> 404 "not found"
// Form values are url-decoded as a form is: split on '&', then on the first '=', then
// WebUtility.UrlDecode ('+' is a space, %XX is UTF-8). A missing field counts as empty; when a
// field repeats, the last one wins.
//
// Answers (HTTP 200 unless said otherwise):
//   1 sign up (username, password, email): the new user's id (1, 2, 3, ... in sign-up order), or,
//     checked in this order, the first failing of
//       -3 username is not 3 to 22 characters (string length, UTF-16 units)
//       -4 password is not 4 to 22 characters
//       -5 email is not something@something.something (one '@', no whitespace, a '.' with text on
//          both sides after the '@')
//       -1 username is taken (exact, case-sensitive comparison)
//       -2 email is taken (case-insensitive comparison)
//   2 sign in (username, password): the user's id, or 0 for a wrong name or password (both
//     compared exactly).
//   3 score update (username, password, score): when name and password match and score is an
//     integer, keeps the higher of the old best and score and answers 1; otherwise 0. A new user's
//     best score is 0.
//   4 scoreboard (username, not used): "Fdorws" then, for every user, best score first and on a
//     tie the earlier sign-up first, ",rank,name,score" (rank counts from 1), e.g.
//     "Fdorws,1,ann,120,2,bob,40"; with no users just "Fdorws".
//   forgot password (email): an empty 200 answer when a user has that email (case-insensitive),
//     otherwise 404 "unknown email". No mail is sent.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace AccountServer
{
    public static class Program
    {
        const int MaxLineBytes = 8192;
        const int MaxHeaderLines = 100;
        const int MaxBodyBytes = 1 << 20;
        static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(30);

        public static async Task<int> Main(string[] args)
        {
            if (args.Length != 1 || !int.TryParse(args[0], NumberStyles.None, CultureInfo.InvariantCulture, out int port)
                || port > IPEndPoint.MaxPort)
            {
                Console.Error.WriteLine("usage: AccountServer PORT   (0 to 65535; 0 picks a free port)");
                return 2;
            }

            var listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
            }
            catch (SocketException e)
            {
                Console.Error.WriteLine($"AccountServer: cannot listen on 127.0.0.1:{port}: {e.Message}");
                return 1;
            }

            int actualPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            Console.WriteLine($"AccountServer listening on 127.0.0.1:{actualPort}");
            Console.Out.Flush();

            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (SocketException e)
                {
                    Console.Error.WriteLine($"AccountServer: accept failed: {e.Message}");
                    continue;
                }
                _ = Task.Run(() => HandleConnectionAsync(client));
            }
        }

        // ---- HTTP ----

        sealed class HttpError : Exception
        {
            public readonly int Status;
            public HttpError(int status, string message) : base(message) { Status = status; }
        }

        readonly struct Answer
        {
            public readonly int Status;
            public readonly string Body;
            public Answer(int status, string body) { Status = status; Body = body; }
        }

        static async Task HandleConnectionAsync(TcpClient client)
        {
            using (client)
            using (var cts = new CancellationTokenSource(RequestTimeout))
            {
                try
                {
                    client.NoDelay = true;
                    NetworkStream stream = client.GetStream();
                    var input = new Input(stream, cts.Token);
                    Answer? answer;
                    try
                    {
                        answer = await ReadAndAnswerAsync(input, stream);
                    }
                    catch (HttpError e)
                    {
                        answer = new Answer(e.Status, e.Message);
                    }

                    if (answer == null)
                        return; // connection closed before a request line arrived
                    await WriteAnswerAsync(stream, answer.Value, cts.Token);
                    Console.Error.WriteLine($"{input.What} -> {answer.Value.Status} {answer.Value.Body}");

                    // Close gently: stop sending, then drain briefly so unread bytes do not turn
                    // the close into a reset that could lose the answer.
                    client.Client.Shutdown(SocketShutdown.Send);
                    using var drain = new CancellationTokenSource(TimeSpan.FromSeconds(1));
                    var scratch = new byte[4096];
                    int total = 0;
                    while (total < 65536)
                    {
                        int n = await stream.ReadAsync(scratch, drain.Token);
                        if (n <= 0) break;
                        total += n;
                    }
                }
                catch (OperationCanceledException) { }
                catch (IOException) { }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"AccountServer: connection failed: {e}");
                }
            }
        }

        // Reads one request and answers it (null: the connection closed before any request).
        // input.What is set to a short description of the request for the log.
        static async Task<Answer?> ReadAndAnswerAsync(Input input, Stream stream)
        {
            string? requestLine;
            do
            {
                requestLine = await input.ReadLineAsync();
                if (requestLine == null)
                    return null;
            } while (requestLine.Length == 0); // tolerate empty lines before the request line

            input.What = requestLine.Length > 200 ? requestLine.Substring(0, 200) + "..." : requestLine;
            string[] parts = requestLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || !parts[2].StartsWith("HTTP/", StringComparison.Ordinal))
                throw new HttpError(400, "bad request line");
            string method = parts[0];
            string target = parts[1];
            input.What = $"{method} {target}";

            long contentLength = -1;
            bool chunked = false;
            bool expectContinue = false;
            for (int lines = 0; ; lines++)
            {
                if (lines > MaxHeaderLines)
                    throw new HttpError(400, "too many header lines");
                string? line = await input.ReadLineAsync();
                if (line == null)
                    throw new HttpError(400, "incomplete headers");
                if (line.Length == 0)
                    break;
                int colon = line.IndexOf(':');
                if (colon <= 0)
                    throw new HttpError(400, "bad header line");
                string name = line.Substring(0, colon).Trim();
                string value = line.Substring(colon + 1).Trim();
                if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                {
                    if (!long.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out long n)
                        || (contentLength >= 0 && contentLength != n))
                        throw new HttpError(400, "bad Content-Length");
                    contentLength = n;
                }
                else if (name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                {
                    chunked = value.EndsWith("chunked", StringComparison.OrdinalIgnoreCase);
                    if (!chunked)
                        throw new HttpError(400, "unsupported Transfer-Encoding");
                }
                else if (name.Equals("Expect", StringComparison.OrdinalIgnoreCase))
                {
                    expectContinue = value.Equals("100-continue", StringComparison.OrdinalIgnoreCase);
                }
            }

            if (!method.Equals("POST", StringComparison.Ordinal))
                return new Answer(405, "only POST is answered");
            if (contentLength > MaxBodyBytes)
                throw new HttpError(413, "body too large");

            if (expectContinue && (chunked || contentLength > 0))
            {
                byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                await stream.WriteAsync(cont, input.Token);
            }

            byte[] body = chunked ? await input.ReadChunkedAsync(MaxBodyBytes)
                : contentLength > 0 ? await input.ReadExactAsync((int)contentLength)
                : Array.Empty<byte>();

            Dictionary<string, string> form = ParseForm(Encoding.UTF8.GetString(body));
            string endpoint = LastPathSegment(target);
            Answer answer;
            if (endpoint.Equals("SignController.php", StringComparison.OrdinalIgnoreCase))
            {
                string requestId = Field(form, "requestID");
                input.What = $"{method} {target} requestID={requestId}";
                answer = SignController(requestId, form);
            }
            else if (endpoint.Equals("forgotPassword.php", StringComparison.OrdinalIgnoreCase))
            {
                answer = ForgotPassword(Field(form, "email"));
            }
            else
            {
                answer = new Answer(404, "not found");
            }
            return answer;
        }

        static async Task WriteAnswerAsync(Stream stream, Answer answer, CancellationToken ct)
        {
            byte[] body = Encoding.UTF8.GetBytes(answer.Body);
            string head =
                $"HTTP/1.1 {answer.Status} {Reason(answer.Status)}\r\n" +
                "Content-Type: text/plain; charset=utf-8\r\n" +
                $"Content-Length: {body.Length.ToString(CultureInfo.InvariantCulture)}\r\n" +
                "Connection: close\r\n" +
                "\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            byte[] all = new byte[headBytes.Length + body.Length];
            headBytes.CopyTo(all, 0);
            body.CopyTo(all, headBytes.Length);
            await stream.WriteAsync(all, ct);
            await stream.FlushAsync(ct);
        }

        static string Reason(int status) => status switch
        {
            200 => "OK",
            400 => "Bad Request",
            404 => "Not Found",
            405 => "Method Not Allowed",
            413 => "Content Too Large",
            _ => "Error",
        };

        // "http://host//a//b.php?x" or "//a//b.php" -> "b.php" (percent-decoded).
        static string LastPathSegment(string target)
        {
            string path = target;
            int scheme = path.IndexOf("://", StringComparison.Ordinal);
            if (scheme > 0 && path.IndexOf('/') > scheme)
            {
                int pathStart = path.IndexOf('/', scheme + 3);
                path = pathStart < 0 ? "/" : path.Substring(pathStart);
            }
            int end = path.IndexOfAny(new[] { '?', '#' });
            if (end >= 0)
                path = path.Substring(0, end);
            string last = path.Split('/', StringSplitOptions.RemoveEmptyEntries).LastOrDefault() ?? "";
            try { return Uri.UnescapeDataString(last); }
            catch (UriFormatException) { return last; }
        }

        static Dictionary<string, string> ParseForm(string text)
        {
            var form = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                form[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
            }
            return form;
        }

        static string Field(Dictionary<string, string> form, string name) =>
            form.TryGetValue(name, out string? value) ? value : "";

        // Buffered reading of lines and bodies from the connection.
        sealed class Input
        {
            readonly Stream stream;
            public readonly CancellationToken Token;
            public string What = "(no request line)";
            readonly byte[] buffer = new byte[8192];
            int pos, len;

            public Input(Stream stream, CancellationToken token) { this.stream = stream; Token = token; }

            async ValueTask<bool> FillAsync()
            {
                if (pos < len)
                    return true;
                pos = 0;
                len = await stream.ReadAsync(buffer, Token);
                return len > 0;
            }

            // A line without its CRLF (or bare LF), as Latin-1; null at end of stream before any byte.
            public async Task<string?> ReadLineAsync()
            {
                var bytes = new List<byte>();
                while (true)
                {
                    if (!await FillAsync())
                    {
                        if (bytes.Count == 0)
                            return null;
                        throw new HttpError(400, "incomplete line");
                    }
                    byte b = buffer[pos++];
                    if (b == (byte)'\n')
                        break;
                    if (bytes.Count >= MaxLineBytes)
                        throw new HttpError(400, "line too long");
                    bytes.Add(b);
                }
                if (bytes.Count > 0 && bytes[bytes.Count - 1] == (byte)'\r')
                    bytes.RemoveAt(bytes.Count - 1);
                return Encoding.Latin1.GetString(bytes.ToArray());
            }

            public async Task<byte[]> ReadExactAsync(int count)
            {
                byte[] result = new byte[count];
                int done = 0;
                while (done < count)
                {
                    if (!await FillAsync())
                        throw new HttpError(400, "incomplete body");
                    int n = Math.Min(count - done, len - pos);
                    Buffer.BlockCopy(buffer, pos, result, done, n);
                    pos += n;
                    done += n;
                }
                return result;
            }

            public async Task<byte[]> ReadChunkedAsync(int max)
            {
                var body = new MemoryStream();
                while (true)
                {
                    string? sizeLine = await ReadLineAsync() ?? throw new HttpError(400, "incomplete body");
                    int semi = sizeLine.IndexOf(';');
                    string hex = (semi >= 0 ? sizeLine.Substring(0, semi) : sizeLine).Trim();
                    if (!int.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out int size)
                        || size < 0)
                        throw new HttpError(400, "bad chunk size");
                    if (size == 0)
                        break;
                    if (body.Length + size > max)
                        throw new HttpError(413, "body too large");
                    body.Write(await ReadExactAsync(size));
                    if (await ReadLineAsync() != "")
                        throw new HttpError(400, "bad chunk end");
                }
                // Trailer fields up to the empty line.
                for (int lines = 0; ; lines++)
                {
                    string? line = await ReadLineAsync();
                    if (line == null || line.Length == 0)
                        break;
                    if (lines > MaxHeaderLines)
                        throw new HttpError(400, "too many trailer lines");
                }
                return body.ToArray();
            }
        }

        // ---- Accounts ----

        sealed class User
        {
            public int Id;
            public string Name = "";
            public string Password = "";
            public string Email = "";
            public int Best;
        }

        static readonly object Gate = new object();
        static readonly List<User> Users = new List<User>(); // in sign-up order; Id = index + 1

        static Answer Ok(int value) => new Answer(200, value.ToString(CultureInfo.InvariantCulture));

        static Answer SignController(string requestId, Dictionary<string, string> form)
        {
            switch (requestId.Trim())
            {
                case "1": return Ok(SignUp(Field(form, "username"), Field(form, "password"), Field(form, "email")));
                case "2": return Ok(SignIn(Field(form, "username"), Field(form, "password")));
                case "3": return Ok(UpdateScore(Field(form, "username"), Field(form, "password"), Field(form, "score")));
                case "4": return new Answer(200, ScoreBoard());
                default: return new Answer(400, "unknown requestID");
            }
        }

        static int SignUp(string name, string password, string email)
        {
            if (name.Length < 3 || name.Length > 22)
                return -3;
            if (password.Length < 4 || password.Length > 22)
                return -4;
            if (!IsEmail(email))
                return -5;
            lock (Gate)
            {
                if (Users.Any(u => u.Name.Equals(name, StringComparison.Ordinal)))
                    return -1;
                if (Users.Any(u => u.Email.Equals(email, StringComparison.OrdinalIgnoreCase)))
                    return -2;
                var user = new User { Id = Users.Count + 1, Name = name, Password = password, Email = email };
                Users.Add(user);
                return user.Id;
            }
        }

        // something@something.something: one '@', no whitespace, and after the '@' a '.' with at
        // least one character on each side.
        static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+\z", RegexOptions.CultureInvariant);

        static bool IsEmail(string email) => EmailPattern.IsMatch(email);

        static User? Find(string name, string password) =>
            Users.FirstOrDefault(u => u.Name.Equals(name, StringComparison.Ordinal)
                                      && u.Password.Equals(password, StringComparison.Ordinal));

        static int SignIn(string name, string password)
        {
            lock (Gate)
                return Find(name, password)?.Id ?? 0;
        }

        static int UpdateScore(string name, string password, string score)
        {
            if (!int.TryParse(score.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int value))
                return 0;
            lock (Gate)
            {
                User? user = Find(name, password);
                if (user == null)
                    return 0;
                user.Best = Math.Max(user.Best, value);
                return 1;
            }
        }

        static string ScoreBoard()
        {
            var text = new StringBuilder("Fdorws");
            lock (Gate)
            {
                int rank = 0;
                foreach (User u in Users.OrderByDescending(u => u.Best).ThenBy(u => u.Id))
                {
                    rank++;
                    text.Append(',').Append(rank.ToString(CultureInfo.InvariantCulture))
                        .Append(',').Append(u.Name)
                        .Append(',').Append(u.Best.ToString(CultureInfo.InvariantCulture));
                }
            }
            return text.ToString();
        }

        static Answer ForgotPassword(string email)
        {
            lock (Gate)
            {
                return Users.Any(u => u.Email.Equals(email, StringComparison.OrdinalIgnoreCase))
                    ? new Answer(200, "")
                    : new Answer(404, "unknown email");
            }
        }
    }
}
