/*
 * Describes one player's save slot, name and id, and lazily loads that player's statistics and
 * settings from the slot through SaveManagerDRALETO. The constructor and every Name assignment
 * write the descriptor back to storage. Each data property loads once and caches the result. On a
 * first access with nothing stored, it creates, saves and caches default data tied to this
 * descriptor's id. ResetSettingsData removes the stored settings so that the next access recreates
 * defaults.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using Text = System.Text.Encoding;
using SydaNex.Save;
using SydaNex.Settings;

[Serializable]
public class PlayerDescriptor
{
    [SerializeField]
    int _saveSlot;
    [SerializeField]
    string _name;
    [SerializeField]
    string _id;

    public const string SaveKey = "PLAYER_DESCRIPTOR";
    public int SaveSlot => _saveSlot;
    public string Name
    {
        get { return _name; }
        set
        {
            _name = value;
            SaveManagerDRALETO.SavePlayerSlot(this);
        }
    }
    public string ID => _id;

    /// <summary>
    /// Not serialized, so a copy rebuilt from serialized data loads these again on first access.
    /// </summary>
    StatisticsData _statisticsData;
    SettingsData _settingsData;

    public PlayerDescriptor(string name, int saveSlot)
    {
        this._saveSlot = saveSlot;
        this._name = name;
        // Each construction gets a new random id, even for a slot that already has stored data.
        this._id = GenerateShortUniqueString();
        SaveManagerDRALETO.SavePlayerSlot(this, saveSlot);
    }

    public StatisticsData StatisticsData
    {
        get
        {
            if (_statisticsData != null)
            {
                return _statisticsData;
            }

            _statisticsData = SaveManagerDRALETO.LoadPlayerSlot<StatisticsData>(SaveSlot);
            if(_statisticsData == null)
            {
                Printer.Info("First time access for statistics data, we will save it!");
                StatisticsData data = new StatisticsData(ID);
                SaveManagerDRALETO.SavePlayerSlot(data, SaveSlot);
                _statisticsData = data;
            }

            return _statisticsData;
        }
    }

    public SettingsData SettingsData
    {
        get
        {
            if(_settingsData != null)
            {
                return _settingsData;
            }

            _settingsData = SaveManagerDRALETO.LoadPlayerSlot<SettingsData>(SaveSlot);
            if(_settingsData == null)
            {
                Printer.Info("First time access of player settings, we will save it!");
                SettingsData data = new SettingsData(SettingsManager.Level.Player, ID);
                SaveManagerDRALETO.SavePlayerSlot(data, SaveSlot);
                _settingsData = data;
            }

            return _settingsData;
        }
    }

    public void ResetSettingsData()
    {
        SaveManagerDRALETO.DeleteKeyFromPlayerSlot<SettingsData>(SaveSlot);
        // Clearing the cache makes the next SettingsData access store fresh defaults.
        this._settingsData = null;
    }

    public override string ToString()
    {
        // Reading StatisticsData here can load it, or create and save defaults, as a side effect.
        return $"Player name:{this._name}, slot: {SaveSlot}, id: {_id}, story: {StatisticsData.StoryProgress}, quiz: {StatisticsData.QuizProgress}";
    }

    public static string GenerateShortUniqueString()
    {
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
}
