// Stand-in for the game's own server: on this machine's loopback, checks X-API-Key, serves the analytics settings and feedback list from its data files, records analytics events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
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
    private const string DEFAULT_EVENTS_FILE = "game-server-events.jsonl";

    private static readonly object _lock = new object();
    private static HttpListener _listener;
    private static Task _loop;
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
                var root = settings.RootElement;
                _apiKey = root.GetProperty("api_key").GetString();
                var eventsFile = root.TryGetProperty("events_file", out var events) ? events.GetString() : null;
                EventsPath = string.IsNullOrEmpty(eventsFile)
                    ? Path.Combine(Path.GetTempPath(), DEFAULT_EVENTS_FILE)
                    : Path.GetFullPath(eventsFile);
            }

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            _listener = listener;
            _loop = Task.Run(() => Listen(listener));
            Console.WriteLine($"[server] listening on http://127.0.0.1:{port}/ (data {_dataDir}, events {EventsPath})");
        }
    }

    public static void Stop()
    {
        HttpListener listener;
        Task loop;
        lock (_lock)
        {
            listener = _listener;
            loop = _loop;
            _listener = null;
            _loop = null;
        }

        if (listener == null)
        {
            return;
        }

        listener.Close();
        try
        {
            loop?.Wait(TimeSpan.FromSeconds(5));
        }
        catch (AggregateException)
        {
        }

        Console.WriteLine("[server] stopped");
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
                catch (JsonException e)
                {
                    Console.WriteLine($"[server] POST {path}: 400 ({e.Message})");
                    TryRespond(response, 400, "{\"error\":\"body is not JSON\"}");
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

    /// <summary>
    /// The body is a JSON array of events, an object holding them under "events", or one event object.
    /// </summary>
    private static int Record(string body)
    {
        using (var document = JsonDocument.Parse(body))
        {
            var root = document.RootElement;
            var events = new List<JsonElement>();
            if (root.ValueKind == JsonValueKind.Array)
            {
                events.AddRange(root.EnumerateArray());
            }
            else if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("events", out var list) &&
                     list.ValueKind == JsonValueKind.Array)
            {
                events.AddRange(list.EnumerateArray());
            }
            else if (root.ValueKind == JsonValueKind.Object)
            {
                events.Add(root);
            }
            else
            {
                throw new JsonException("expected an event object or a list of them");
            }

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
    public const int DEFAULT_PORT = 5080;

    /// <summary>
    /// Server [port] [--data dir]. Port: first argument, else env GAME_SERVER_PORT, else 5080.
    /// Data: --data, else env GAME_SERVER_DATA, else the first of ./stubs/server/data, ./data, the copy beside the program.
    /// Runs until Ctrl+C or SIGTERM.
    /// </summary>
    public static int Main(string[] args)
    {
        int port = DEFAULT_PORT;
        string dataDir = null;
        string portText = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");

        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
            {
                dataDir = args[++i];
            }
            else if (args[i] == "--port" && i + 1 < args.Length)
            {
                portText = args[++i];
            }
            else
            {
                portText = args[i];
            }
        }

        if (!string.IsNullOrEmpty(portText) && !int.TryParse(portText, out port))
        {
            Console.Error.WriteLine($"[server] not a port: {portText}");
            return 2;
        }

        dataDir ??= FindDataDir();
        if (dataDir == null)
        {
            Console.Error.WriteLine("[server] no data folder found, pass --data <dir>");
            return 2;
        }

        var stopped = new ManualResetEventSlim();
        Console.CancelKeyPress += (_, e) =>
        {
            e.Cancel = true;
            stopped.Set();
        };
        using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context =>
        {
            context.Cancel = true;
            stopped.Set();
        });

        GameServer.Start(port, dataDir);
        stopped.Wait();
        GameServer.Stop();
        return 0;
    }

    private static string FindDataDir()
    {
        var candidates = new[]
        {
            Environment.GetEnvironmentVariable("GAME_SERVER_DATA"),
            Path.Combine("stubs", "server", "data"),
            "data",
            Path.Combine(AppContext.BaseDirectory, "data"),
        };

        foreach (var candidate in candidates)
        {
            if (!string.IsNullOrEmpty(candidate) && File.Exists(Path.Combine(candidate, "settings.json")))
            {
                return candidate;
            }
        }

        return null;
    }
}
