/*
 * Static wrappers over ES3 storage that keep global data in one file and each player's data in its
 * own file under the slots folder. Key maps each supported type to a fixed key, so one file holds
 * at most one value per type. Slot numbers start at 1 and appear in file names such as
 * SLOT_3.draleto. New slots fill the lowest gap first. Operations without a slot argument use
 * GlobalData.CurrentSaveSlot.
 */
using GameCreator.Runtime.Common;
using SydaNex.Managers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SydaNex.Save
{
    public class SaveManagerDRALETO : Singleton<SaveManagerDRALETO>
    {
        /// <summary>
        /// Lets remember that never save this part under the same index!
        /// </summary>
        private const string SLOT_FOLDER = "slots";
        private const string EXTENSION = ".draleto";
        private const string GLOBAL_PATH = "GLOBAL" + EXTENSION;
        private const int INVALID = -1;
        public const int FIRST_AVAILABLE_SLOT = 1;

        private const string INVALID_TYPE = "INVALID_TYPE";

        public static bool SlotExists(int slot)
        {
            return ES3.FileExists(GetSlotPath(slot));
        }

        public static string GetSlotPath(int slot)
        {
            // For example, slot 3 becomes slots/SLOT_3.draleto, with the separator chosen by
            // Path.Combine.
            return System.IO.Path.Combine(SLOT_FOLDER, SlotName(slot));
        }

        private static string SlotName(int slot)
        {
            return $"SLOT_{slot}{EXTENSION}";
        }

        /// <summary>
        /// Parses a name back to its number: "SLOT_3.draleto" splits into "" and "3.draleto", which
        /// leaves 3. A name without exactly one "SLOT_" or without a numeric rest gives INVALID.
        /// </summary>
        private static int SlotFromPath(string slotPath)
        {
            var splitString = slotPath.Split("SLOT_");

            if (splitString.Length != 2)
            {
                return INVALID;
            }

            if (int.TryParse(splitString[1].Replace(EXTENSION, ""), out var slot))
            {
                return slot;
            }

            return INVALID;
        }

        /// <summary>
        /// Creates the slots folder and returns 1 when it is missing. Otherwise it returns the
        /// lowest free number from 1 up to the highest used one, or the highest plus one. For
        /// example, 1,2,4 gives 3, 1,2 gives 3, and an empty folder gives 1.
        /// </summary>
        public static int GetFirstAvailableSlot()
        {
            var folderPath = System.IO.Path.Combine(SLOT_FOLDER, "");
            if (!ES3.DirectoryExists(folderPath))
            {
                Printer.Info("Creating a folder at " + folderPath);
                ES3Internal.ES3IO.CreateDirectory(new ES3Settings(folderPath, null).FullPath);
                return FIRST_AVAILABLE_SLOT;
            }

            var slots = GetSlotNames().Select(fp => SlotFromPath(fp))
                .OrderBy(slot => slot)
                .ToList();


            // Unparsable names contribute -1, which the loop never matches. If every name is
            // unparsable, the maximum is -1, the loop is skipped and 0 is returned.
            var maxUsedSlot = slots.Count == 0 ? 1 : slots.Max();

            for (int a = FIRST_AVAILABLE_SLOT; a <= maxUsedSlot; a++)
            {
                if (!slots.Contains(a))
                {
                    return a;
                }
            }

            return maxUsedSlot + 1;
        }

        /// <summary>
        /// Returns default both when the global file is missing and when it lacks this type's key.
        /// </summary>
        public static T LoadGlobal<T>()
        {
            var key = Key<T>();

            if (!ES3.FileExists(GLOBAL_PATH))
            {
                Printer.Info($"Cannot find global save, probably first time running");
                return default;
            }

            return ES3.Load<T>(key, GLOBAL_PATH, default);
        }

        public static void SaveGlobal<T>(T value)
        {
            ES3.Save(Key<T>(), value, GLOBAL_PATH);
        }

        public static void DeleteKeyFromGlobal<T>()
        {
            ES3.DeleteKey(Key<T>(), GLOBAL_PATH);
        }

        /// <summary>
        /// Clears the save manager's slot, then the file, then the last player. Clearing the player
        /// resets CurrentSaveSlot to the first slot and resets the session id.
        /// </summary>
        public static void DeletePlayerSlot(int slot)
        {
            var slotPath = GetSlotPath(slot);
            Singleton<SaveLoadManager>.Instance.Delete(slot);
            ES3.DeleteFile(slotPath);
            Singleton<GameManager>.Instance.GlobalData.LastCeprkanPlayer = null;
        }

        public static void DeleteKeyFromPlayerSlot<T>(int slot)
        {
            ES3.DeleteKey(Key<T>(), GetSlotPath(slot));
        }

        /// <summary>
        /// Deletes whatever slot is current; afterwards the current slot is the first slot.
        /// </summary>
        public static void DeletePlayerSlot()
        {
            DeletePlayerSlot(Singleton<GameManager>.Instance.GlobalData.CurrentSaveSlot);
        }

        public static void SavePlayerSlot<T>(T value)
        {
            var slot = Singleton<GameManager>.Instance.GlobalData.CurrentSaveSlot;
            SavePlayerSlot(value, slot);
        }

        public static void SavePlayerSlot<T>(T value, int slot)
        {
            ES3.Save(Key<T>(), value, GetSlotPath(slot));
        }

        public static T LoadPlayerSlot<T>()
        {
            return LoadPlayerSlot<T>(Singleton<GameManager>.Instance.GlobalData.CurrentSaveSlot);
        }

        public static T LoadPlayerSlot<T>(int slot)
        {
            return LoadPlayerSlot<T>(GetSlotPath(slot));
        }

        /// <summary>
        /// Use this when you absolutely sure that the slotPath is correct.
        /// </summary>
        public static T LoadPlayerSlot<T>(string slotPath)
        {
            if (!ES3.FileExists(slotPath))
            {
                Printer.Info($"File does not exist");
                return default;
            }

            var key = Key<T>();
            Printer.Info($"Loading {typeof(T)} for {slotPath}");
            return ES3.Load<T>(key, slotPath, default);
        }

        /// <summary>
        /// Treats each entry from GetSlotNames as a bare file name and prefixes the folder. Slots
        /// whose file or key is missing load as null and are left out.
        /// </summary>
        public static List<T> LoadFromAllSlots<T>()
        {
            var all = new List<T>();
            foreach (var name in GetSlotNames())
            {
                var path = GetSlotPath(name);
                Printer.Info("Loading from path: " + path + ", type: " + typeof(T));
                var loaded = LoadPlayerSlot<T>(path);
                if (loaded != null)
                {
                    all.Add(loaded);
                }
            }
            
            return all;
        }

        public static string GetSlotPath(string slotName)
        {
            return System.IO.Path.Combine(SLOT_FOLDER, slotName);
        }

        public static string[] GetSlotNames()
        {
            if (!ES3.DirectoryExists(SLOT_FOLDER))
            {
                Printer.Info($"Slot directory does not exist, probably first time running");
                return new string[0];
            }
            
            return ES3.GetFiles("slots/");
        }

        private static void Save<T>(T value)
        {
            Save<T>(Key<T>(), value);
        }

        /// <summary>
        /// Unknown types are logged and all share the INVALID_TYPE key.
        /// </summary>
        private static string Key<T>()
        {
            var type = typeof(T);

            if (type == typeof(PlayerDescriptor))
            {
                return PlayerDescriptor.SaveKey;
            }

            if (type == typeof(GlobalData))
            {
                return GlobalData.SaveKey;
            }

            if (type == typeof(SettingsData))
            {
                return SettingsData.SaveKey;
            }

            if (type == typeof(StatisticsData))
            {
                return StatisticsData.SaveKey;
            }

            Printer.Error($"Unknown type, please fix!: {typeof(T)}");
            return INVALID_TYPE;
        }

        /// <summary>
        /// Writes with no file path, so it uses ES3's default file rather than the global or a slot
        /// file.
        /// </summary>
        private static void Save<T>(string key, T value)
        {
            ES3.Save(key, value);
        }
    }
}
