// Stand-in for the game's own server: on this machine's loopback, checks X-API-Key, serves the analytics settings and feedback list from its data files, records analytics events.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public static class GameServer
{
    public const string AnalyticsPath = "/analytics";
    public const string AnalyticsSettingsPath = "/analytics/settings";
    public const string FeedbackPath = "/feedback";

    private const string SETTINGS_FILE = "settings.json";
    private const string ANALYTICS_SETTINGS_FILE = "analytics-settings.json";
    private const string FEEDBACK_FILE = "feedback.json";
    private const string EVENTS_FILE = "game-server-events.jsonl";

    private static readonly object _lock = new object();
    private static HttpListener _listener;
    private static string _dataDir;
    private static string _apiKey;

    /// <summary>Where the received analytics events are appended, one JSON object a line.</summary>
    public static string EventsPath { get; private set; }

    public static void Start(int port, string dataDir)
    {
        lock (_lock)
        {
            if (_listener != null)
            {
                throw new InvalidOperationException("The game server is already running");
            }

            _dataDir = Path.GetFullPath(dataDir);
            using (var settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(_dataDir, SETTINGS_FILE))))
            {
                _apiKey = settings.RootElement.GetProperty("api_key").GetString();
                EventsPath = Path.Combine(Path.GetTempPath(), EVENTS_FILE);
            }

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            _listener = listener;
            Task.Run(() => Listen(listener));
            Console.WriteLine($"[server] listening on http://127.0.0.1:{port}/ (data {_dataDir}, events {EventsPath})");
        }
    }

    private static async Task Listen(HttpListener listener)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception) when (!listener.IsListening)
            {
                return;
            }
            catch (HttpListenerException)
            {
                return;
            }
            catch (ObjectDisposedException)
            {
                return;
            }

            try
            {
                Handle(context);
            }
            catch (Exception e)
            {
                Console.WriteLine($"[server] error: {e.Message}");
                TryRespond(context.Response, 500, "{\"error\":\"internal error\"}");
            }
        }
    }

    private static void Handle(HttpListenerContext context)
    {
        var request = context.Request;
        var response = context.Response;
        var path = request.Url.AbsolutePath.TrimEnd('/');

        if (request.Headers["X-API-Key"] != _apiKey)
        {
            Console.WriteLine($"[server] {request.HttpMethod} {path}: 401 (bad or missing X-API-Key)");
            TryRespond(response, 401, "{\"error\":\"invalid api key\"}");
            return;
        }

        switch (path)
        {
            case AnalyticsSettingsPath:
                RespondFile(request, response, ANALYTICS_SETTINGS_FILE);
                return;
            case FeedbackPath:
                RespondFile(request, response, FEEDBACK_FILE);
                return;
            case AnalyticsPath:
                if (request.HttpMethod != "POST")
                {
                    TryRespond(response, 405, "{\"error\":\"use POST\"}");
                    return;
                }

                string body;
                using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                int count;
                try
                {
                    count = Record(body);
                }
                catch (Exception e) when (e is JsonException || e is InvalidOperationException)
                {
                    Console.WriteLine($"[server] POST {path}: 400 ({e.Message})");
                    TryRespond(response, 400, "{\"error\":\"body is not a JSON array\"}");
                    return;
                }

                TryRespond(response, 200, $"{{\"received\":{count}}}");
                return;
            default:
                Console.WriteLine($"[server] {request.HttpMethod} {path}: 404");
                TryRespond(response, 404, "{\"error\":\"not found\"}");
                return;
        }
    }

    private static void RespondFile(HttpListenerRequest request, HttpListenerResponse response, string file)
    {
        if (request.HttpMethod != "GET")
        {
            TryRespond(response, 405, "{\"error\":\"use GET\"}");
            return;
        }

        var json = File.ReadAllText(Path.Combine(_dataDir, file));
        Console.WriteLine($"[server] GET {request.Url.AbsolutePath}: 200 ({file})");
        TryRespond(response, 200, json);
    }

    /// <summary>The body is the Dispatcher's JSON array of events.</summary>
    private static int Record(string body)
    {
        using (var document = JsonDocument.Parse(body))
        {
            var events = document.RootElement.EnumerateArray().ToList();
            var received = DateTime.UtcNow.ToString("o");
            var lines = new StringBuilder();
            foreach (var e in events)
            {
                lines.Append("{\"received\":").Append(JsonSerializer.Serialize(received))
                    .Append(",\"event\":").Append(e.GetRawText()).Append("}\n");
                Console.WriteLine($"[server] event {Text(e, "eventName")} session={Text(e, "sessionId")} at {Text(e, "timestamp")}: {e.GetRawText()}");
            }

            lock (_lock)
            {
                File.AppendAllText(EventsPath, lines.ToString());
            }

            return events.Count;
        }
    }

    private static string Text(JsonElement e, string property)
    {
        if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(property, out var value))
        {
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }

        return "?";
    }

    private static void TryRespond(HttpListenerResponse response, int status, string json)
    {
        try
        {
            var bytes = Encoding.UTF8.GetBytes(json);
            response.StatusCode = status;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
        catch (Exception)
        {
        }
    }
}

public static class Program
{
    /// <summary>Server: port from env GAME_SERVER_PORT, else 5080; data from the copy beside the program. Runs until stopped.</summary>
    public static void Main()
    {
        string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        GameServer.Start(string.IsNullOrEmpty(port) ? 5080 : int.Parse(port), Path.Combine(AppContext.BaseDirectory, "data"));
        Thread.Sleep(Timeout.Infinite);
    }
}
