// Stand-in for GameCreator's save system: Remember components with Memories giving Tokens, SaveLoadManager keeping them (and the journal) per slot on disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using GameCreator.Runtime.Quests;
using Task = System.Threading.Tasks.Task;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameCreator.Runtime.Common
{
    // What a Memory stores of its object; the project's subclasses carry their fields.
    [Serializable]
    public abstract class Token
    {
    }

    // Turns an object's state into a Token on save and gives it back on load.
    [Serializable]
    public abstract class Memory
    {
        public virtual string Title => GetType().Name;

        public abstract Token GetToken(GameObject target);

        public abstract void OnRemember(GameObject target, Token token);
    }

    [Serializable]
    public class MemoryList
    {
        [SerializeReference] private Memory[] m_Memories = new Memory[0];

        public MemoryList()
        {
        }

        public MemoryList(params Memory[] memories)
        {
            m_Memories = memories ?? new Memory[0];
        }

        public int Length => m_Memories?.Length ?? 0;

        public Memory Get(int index) => m_Memories[index];
    }

    // Marks an object whose memories are saved; its id is m_ID or else its scene and hierarchy path.
    public class Remember : MonoBehaviour
    {
        [SerializeField] private string m_ID;
        [SerializeField] private MemoryList m_Memories = new MemoryList();

        public string ID
        {
            get
            {
                if (!string.IsNullOrEmpty(m_ID))
                {
                    return m_ID;
                }
                string path = gameObject.name;
                for (Transform parent = transform.parent; parent != null; parent = parent.parent)
                {
                    path = parent.name + "/" + path;
                }
                return gameObject.scene.name + ":" + path;
            }
        }

        public List<Token> Capture()
        {
            List<Token> tokens = new List<Token>();
            for (int i = 0; i < m_Memories.Length; i++)
            {
                Memory memory = m_Memories.Get(i);
                tokens.Add(memory?.GetToken(gameObject));
            }
            return tokens;
        }

        public void Restore(List<Token> tokens)
        {
            if (tokens == null)
            {
                return;
            }
            for (int i = 0; i < m_Memories.Length && i < tokens.Count; i++)
            {
                Memory memory = m_Memories.Get(i);
                if (memory != null && tokens[i] != null)
                {
                    memory.OnRemember(gameObject, tokens[i]);
                }
            }
        }

        private void Start()
        {
            // Objects that appear after a load (spawned props) get their memories back too.
            SaveLoadManager.Instance.RestoreLate(this);
        }
    }

    // Slots are JSON files <persistentDataPath>/gamecreator/slot_<n>.json holding every Remember's tokens (by id) and the journal.
    public class SaveLoadManager : Singleton<SaveLoadManager>
    {
        [Serializable]
        public class RememberData
        {
            public string id;
            public List<Token> tokens = new List<Token>();
        }

        [Serializable]
        public class SlotData
        {
            public int slot;
            public string scene;
            public string date;
            public List<RememberData> remembers = new List<RememberData>();
            public JournalData journal;
        }

        private SlotData _loaded;
        private readonly HashSet<string> _restored = new HashSet<string>();

        public bool IsSaving { get; private set; }
        public bool IsLoading { get; private set; }
        public bool IsDeleting { get; private set; }

        // The slot last loaded or saved (-1: a new game).
        public int SlotLoaded { get; private set; } = -1;

        public event Action<int> EventBeforeSave;
        public event Action<int> EventAfterLoad;

        public static string SlotPath(int slot)
        {
            return Path.Combine(Application.persistentDataPath ?? ".", "gamecreator", $"slot_{slot}.json");
        }

        public bool HasSaveAt(int slot) => File.Exists(SlotPath(slot));

        public async Task Save(int slot)
        {
            IsSaving = true;
            try
            {
                EventBeforeSave?.Invoke(slot);
                SlotData data = ReadSlot(slot) ?? new SlotData();
                data.slot = slot;
                data.scene = SceneManager.GetActiveScene().name;
                data.date = DateTime.UtcNow.ToString("o");

                Dictionary<string, RememberData> byId = new Dictionary<string, RememberData>();
                foreach (RememberData entry in data.remembers)
                {
                    byId[entry.id] = entry;
                }
                foreach (Remember remember in FindObjectsOfType<Remember>(true))
                {
                    byId[remember.ID] = new RememberData { id = remember.ID, tokens = remember.Capture() };
                }
                data.remembers = new List<RememberData>(byId.Values);

                Journal journal = ShortcutPlayer.Get<Journal>();
                if (journal != null)
                {
                    data.journal = journal.Export();
                }

                string path = SlotPath(slot);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, StandInSerializer.Write(data, true));
                _loaded = data;
                SlotLoaded = slot;

                // the write is done; the busy flag lasts until the next frame, as a save does
                await Task.Yield();
            }
            finally
            {
                IsSaving = false;
            }
        }

        // Gives every Remember present (active or not) its tokens back through OnRemember, and the journal its state.
        public Task Load(int slot)
        {
            SlotData data = ReadSlot(slot);
            if (data == null)
            {
                Debug.LogWarning($"No save at slot {slot}");
                return Task.CompletedTask;
            }

            IsLoading = true;
            try
            {
                _loaded = data;
                _restored.Clear();
                SlotLoaded = slot;

                foreach (Remember remember in FindObjectsOfType<Remember>(true))
                {
                    RestoreLate(remember);
                }

                Journal journal = ShortcutPlayer.Get<Journal>();
                if (journal != null && data.journal != null)
                {
                    journal.Import(data.journal);
                }
            }
            finally
            {
                IsLoading = false;
            }
            EventAfterLoad?.Invoke(slot);
            return Task.CompletedTask;
        }

        public Task Delete(int slot)
        {
            IsDeleting = true;
            try
            {
                string path = SlotPath(slot);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                if (SlotLoaded == slot)
                {
                    _loaded = null;
                    _restored.Clear();
                    SlotLoaded = -1;
                }
            }
            finally
            {
                IsDeleting = false;
            }
            return Task.CompletedTask;
        }

        // A new game: nothing restored; the scene is loaded unless it is already the active one.
        public async Task Restart(int sceneIndex)
        {
            IsLoading = true;
            try
            {
                _loaded = null;
                _restored.Clear();
                SlotLoaded = -1;
                if (SceneManager.GetActiveScene().buildIndex != sceneIndex)
                {
                    SceneManager.LoadScene(sceneIndex);
                    while (SceneManager.GetActiveScene().buildIndex != sceneIndex)
                    {
                        await Task.Yield();
                    }
                }
            }
            finally
            {
                IsLoading = false;
            }
        }

        internal void RestoreLate(Remember remember)
        {
            if (_loaded == null || remember == null)
            {
                return;
            }
            string id = remember.ID;
            if (_restored.Contains(id))
            {
                return;
            }
            foreach (RememberData entry in _loaded.remembers)
            {
                if (entry.id == id)
                {
                    _restored.Add(id);
                    remember.Restore(entry.tokens);
                    return;
                }
            }
        }

        private static SlotData ReadSlot(int slot)
        {
            string path = SlotPath(slot);
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                return (SlotData)StandInSerializer.Read(File.ReadAllText(path), typeof(SlotData));
            }
            catch (Exception e)
            {
                Debug.LogWarning($"Save at slot {slot} cannot be read: {e.Message}");
                return null;
            }
        }
    }
}
