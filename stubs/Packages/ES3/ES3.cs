// Stand-in for Easy Save 3 (ES3): a key/value store per file under Application.persistentDataPath, values serialized like Unity (Newtonsoft.Json), HashSet and Dictionary fields included.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES3
{
    public const string DEFAULT_FILE = "SaveFile.es3";

    private static JsonSerializer _serializer;

    public static void Save<T>(string key, T value)
    {
        Save(key, value, DEFAULT_FILE);
    }

    public static void Save<T>(string key, T value, string filePath)
    {
        var fullPath = new ES3Settings(filePath, null).FullPath;
        var file = ReadFile(fullPath) ?? new JObject();
        var writer = new JTokenWriter();
        // Easy Save writes each key as an object holding the value's type name beside the value,
        // in its own serializer's format; this stub stores only the bare JSON that Newtonsoft.Json
        // makes of the value, with no type entry.
        Serializer().Serialize(writer, value, typeof(T));
        file[key] = writer.Token ?? JValue.CreateNull();
        ES3Internal.ES3IO.CreateDirectory(Path.GetDirectoryName(fullPath));
        File.WriteAllText(fullPath, file.ToString(Formatting.Indented));
    }

    public static T Load<T>(string key, string filePath, T defaultValue)
    {
        var file = ReadFile(new ES3Settings(filePath, null).FullPath);
        if (file == null || !file.TryGetValue(key, out var token))
        {
            return defaultValue;
        }

        return token.ToObject<T>(Serializer());
    }

    public static void DeleteKey(string key, string filePath)
    {
        var fullPath = new ES3Settings(filePath, null).FullPath;
        var file = ReadFile(fullPath);
        if (file != null && file.Remove(key))
        {
            File.WriteAllText(fullPath, file.ToString(Formatting.Indented));
        }
    }

    public static void DeleteFile(string filePath)
    {
        var fullPath = new ES3Settings(filePath, null).FullPath;
        if (File.Exists(fullPath))
        {
            File.Delete(fullPath);
        }
    }

    public static bool FileExists(string filePath)
    {
        return File.Exists(new ES3Settings(filePath, null).FullPath);
    }

    public static bool DirectoryExists(string folderPath)
    {
        return Directory.Exists(new ES3Settings(folderPath, null).FullPath);
    }

    /// <summary>The names (not paths) of the files in the folder, as Easy Save gives them.</summary>
    public static string[] GetFiles(string directoryPath)
    {
        var fullPath = new ES3Settings(directoryPath, null).FullPath;
        if (!Directory.Exists(fullPath))
        {
            return new string[0];
        }

        return Directory.GetFiles(fullPath).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
    }

    private static JObject ReadFile(string fullPath)
    {
        if (!File.Exists(fullPath))
        {
            return null;
        }

        var text = File.ReadAllText(fullPath);
        return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
    }

    private static JsonSerializer Serializer()
    {
        return _serializer ??= JsonSerializer.Create(StandInSerializer.Settings);
    }
}

public class ES3Settings
{
    private readonly string _path;

    public ES3Settings(string path, ES3Settings settings)
    {
        // Only the path is taken over from the given settings, and only when path is null; Easy
        // Save copies all of that object's settings (location, encryption and the rest) and then
        // applies the path.
        _path = path ?? settings?._path ?? ES3.DEFAULT_FILE;
    }

    /// <summary>Relative paths are under Application.persistentDataPath, absolute ones are kept.</summary>
    public string FullPath
    {
        get
        {
            return Path.IsPathRooted(_path)
                ? _path
                : Path.GetFullPath(Path.Combine(Application.persistentDataPath ?? "", _path));
        }
    }
}

namespace ES3Internal
{
    public static class ES3IO
    {
        public static void CreateDirectory(string directoryPath)
        {
            if (!string.IsNullOrEmpty(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
        }
    }
}
