/*
 * Keeps a list of players in PlayerPrefs. Each player's name is stored under a key of the form
 * PLAYER_slot_id, all such keys are kept as one comma-separated string under PLAYERS, and the key
 * of the most recently created player is kept under LAST_CEPRKAN_PLAYER. CreatePlayer checks the
 * name against the given descriptors, picks the lowest free slot, writes the three entries and
 * flushes PlayerPrefs. GetPlayerDescriptor reads a key back by parsing the slot out of it. Every
 * member is static except RemovePlayerName and Update.
 */
using static System.Net.Mime.MediaTypeNames;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Text = System.Text.Encoding;
using System;
using System.Security.Cryptography;
using SydaNex.Save;
using SydaNex.Settings;

public class PlayerDBManagerCopy : MonoBehaviour
{

    const string DATABASE_PLAYER_KEY = "PLAYER";
    const string PLAYERS_KEY = "PLAYERS";
    const int FIRST_PLAYER_SLOT = 1;
    const int INVALID_ID = -1;
    const string LAST_CEPRKAN_PLAYER = "LAST_CEPRKAN_PLAYER";
    public const string LAST_LOADED_SCENE = "LAST_LOADED_SCENE";

    /// <summary>
    /// Generate the savekey for a specific save slot & ID
    /// </summary>
    public static string PlayerKey(int slot, string id)
    {
        // Example: slot 2 with id "Xy3k" gives "PLAYER_2_Xy3k". The two extractors below depend on
        // this three-part layout.
        return string.Format("{0}_{1}_{2}", DATABASE_PLAYER_KEY, slot, id);
    }

    public static int ExtractPlayerSlotFromPlayerKey(string playerKey)
    {
        string[] parts = playerKey.Split("_");
        // Any key that does not split into exactly three parts is rejected. Generated ids never
        // add a part, since base64 has no underscore.
        if (parts.Length != 3)
        {
            Printer.Warning("Malformed player key, should not happen: " + playerKey);
            return INVALID_ID;
        }

        int slot;
        // A non-numeric slot part also yields INVALID_ID, which IsValidPlayerSlot rejects.
        if(int.TryParse(parts[1], out slot))
        {
            return slot;
        }

        return INVALID_ID;
    }

    static string ExtractIDFromPlayerKey(string playerKey)
    {
        string[] parts = playerKey.Split("_");
        if (parts.Length != 3)
        {
            Printer.Warning("Malformed player key, should not happen: " + playerKey);
            return null;
        }

        return parts[2];
    }

    /// <summary>
    /// Create a new player with supplied name at the first available
    /// save slot. Returns false if a player with the name already exists.
    /// </summary>
    public static bool CreatePlayer(string name, List<PlayerDescriptor> _playerDescriptors)
    {
        if (string.IsNullOrEmpty(name))
        {
            Printer.Warning($"The name {name} cannot be empty or null.");
            return false;
        }

        // Name comparison is exact and case-sensitive, so "Test" and "test" can coexist.
        if (_playerDescriptors.Exists(pd => pd.Name.Equals(name)))
        {
            Printer.Warning($"The name {name} already exists.");
            return false;
        }

        // Picks the lowest unused slot from 1. With slots {1,2,4} the loop stops at 3. With
        // {1,2,3} it runs past max and returns 4. With no slots it returns 1.
        var slots = _playerDescriptors.Select(pd => pd.SaveSlot).OrderBy(slot => slot).ToList();
        int max = slots.Count == 0 ? FIRST_PLAYER_SLOT : slots.Max();
        int index = FIRST_PLAYER_SLOT;
        for (; index <= max; index++)
        {
            if (!slots.Contains(index))
            {
                break;
            }
        }

        PersistNewPlayer(index, name);
        // Flushes to disk the name, player list and last-player entries written by
        // PersistNewPlayer.
        Save();
        return true;
    }

    /// <summary>
    /// Writes the name under the new key, appends the key to the PLAYERS list and marks it as the
    /// last player. It does not flush; the caller calls Save.
    /// </summary>
    static PlayerDescriptor PersistNewPlayer(int slot, string name)
    {
        string id = GenerateShortUniqueString();
        string playerKey = PlayerKey(slot, id);
        SetPlayerName(playerKey, name);
        AddPlayerKeyToCommaSeparatedPlayers(playerKey);
        PersistLastCeprkanPlayer(playerKey);
        return GetPlayerDescriptor(playerKey);
    }

    public static string GenerateShortUniqueString()
    {
        // Hashes a fresh GUID with MD5, then strips the base64 padding and any '+' and '/'. The
        // 16-byte hash therefore yields at most 22 characters, none of them an underscore.
        string input = Guid.NewGuid().ToString();
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Text.UTF8.GetBytes(input));
            string base64 = Convert.ToBase64String(hash);
            return base64
                .Replace("=", "")
                .Replace("+", "")
                .Replace("/", "");
        }
    }

    public static PlayerDescriptor GetLastCeprkanPlayer()
    {
        // Returns null when no last player was recorded, because an empty key makes
        // GetPlayerDescriptor return null.
        return GetPlayerDescriptor(PlayerPrefs.GetString(LAST_CEPRKAN_PLAYER));
    }

    public static void CreateTestPlayer()
    {
        if (GetLastCeprkanPlayer() != null)
        {
            Printer.Error("Creation of a test player is supported only when there is no last ceprkan player, for dev mode");
            return;
        }

        // An empty descriptor list makes CreatePlayer pick slot 1.
        CreatePlayer("Test", new List<PlayerDescriptor>());
    }

    public static PlayerDescriptor GetPlayerDescriptor(string playerKey)
    {
        if(string.IsNullOrEmpty(playerKey))
        {
            return null;
        }
        // The name is read as stored. A key absent from PlayerPrefs gives an empty name rather
        // than failing.
        string name = GetPlayerName(playerKey);
        int slot = ExtractPlayerSlotFromPlayerKey(playerKey);
        string id = ExtractIDFromPlayerKey(playerKey);

        // Slots of 0 or less yield null, including INVALID_ID from a malformed key.
        if(!IsValidPlayerSlot(slot))
        {
            Printer.Warning($"Player {name} does not have a valid slot {slot}, should not happen!");
            return null;
        }

        return new PlayerDescriptor(name, slot);
    }

    public static void PersistLastCeprkanPlayer(string playerKey)
    {
        PlayerPrefs.SetString(LAST_CEPRKAN_PLAYER, playerKey);
    }

    public static void RemovePlayerKeyFromCommaSeparatedPlayers(string playerKey)
    {
        var playerKeys = GetCommaSeparatedPlayerKeys().Split(",").ToList();
        // List.Remove drops only the first matching key.
        playerKeys.Remove(playerKey);
        SetCommaSeparatedPlayerKeys(playerKeys.ToArray());
    }

    public static void AddPlayerKeyToCommaSeparatedPlayers(string playerKey)
    {
        // The existing comma-joined string is passed as one element, so the new key is appended
        // after it. Empty entries are filtered out, so the first player gives "PLAYER_1_id" with
        // no leading comma. Duplicates are not checked.
        SetCommaSeparatedPlayerKeys(new[] { GetCommaSeparatedPlayerKeys(), playerKey });
    }

    public static void SetCommaSeparatedPlayerKeys(string[] playerKeys)
    {
        string csvKeys = string.Join(",", playerKeys.Where(s => !string.IsNullOrEmpty(s)));
        PlayerPrefs.SetString(PLAYERS_KEY, csvKeys);
    }

    public static void SetPlayerName(string playerKey, string name)
    {
        Printer.Info("Setting player name " + playerKey + "=" + name);
        PlayerPrefs.SetString(playerKey, name);
    }

    public static string GetCommaSeparatedPlayerKeys() => PlayerPrefs.GetString(PLAYERS_KEY);

    public void RemovePlayerName(string playerKey) => PlayerPrefs.DeleteKey(playerKey);


    public static void Save() => PlayerPrefs.Save();

    public static bool IsValidPlayerSlot(int slot) => slot > 0;

    public static string GetPlayerName(string playerKey) => PlayerPrefs.GetString(playerKey);

    public static bool IsValidPlayerName(string playerName) => !string.IsNullOrEmpty(playerName);

    // Update is called once per frame

    void Update()
    {

    }
}

public class PlayerDBManager
{
}
