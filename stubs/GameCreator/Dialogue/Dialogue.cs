// Stand-in for GameCreator's Dialogue: a Story of nodes (lines with actor and audio) played in order over frames, with the events the project listens to.
using System;
using System.Threading.Tasks;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;

namespace GameCreator.Runtime.Dialogue
{
    public class Actor : ScriptableObject
    {
        [SerializeField] private string m_Name;

        public string GetName() => !string.IsNullOrEmpty(m_Name) ? m_Name : name;
    }

    // Who plays an actor in this dialogue.
    [Serializable]
    public class Role
    {
        [SerializeField] private Actor m_Actor;
        [SerializeField] private PropertyGetGameObject m_Target = GetGameObjectInstance.Create(null);

        public Actor Actor => m_Actor;
        public PropertyGetGameObject Target => m_Target;
    }

    // A line: its text, who says it and its audio; it lasts its audio's length, else m_Duration, else a second.
    [Serializable]
    public class Node
    {
        public const float DEFAULT_DURATION = 1f;

        [SerializeField] private string m_Text;
        [SerializeField] private Actor m_Actor;
        [SerializeField] private PropertyGetAudio m_Audio = new PropertyGetAudio();
        [SerializeField] private float m_Duration;

        public Node()
        {
        }

        public Node(string text)
        {
            m_Text = text;
        }

        public Actor Actor => m_Actor;

        // Raised when the node has done its start and is about to speak.
        public event Action<int> EventFinishOnStart;

        public AudioClip GetAudio(Args args) => m_Audio != null ? m_Audio.Get(args) : null;

        public float Duration(Args args)
        {
            AudioClip clip = GetAudio(args);
            if (clip != null && clip.length > 0f)
            {
                return clip.length;
            }
            return m_Duration > 0f ? m_Duration : DEFAULT_DURATION;
        }

        internal void FinishOnStart(int nodeId) => EventFinishOnStart?.Invoke(nodeId);

        public override string ToString() => m_Text ?? "";
    }

    [Serializable]
    public class Content
    {
        [SerializeField] private Role[] m_Roles = new Role[0];
        [SerializeReference] private Node[] m_Nodes = new Node[0];

        public int Count => m_Nodes?.Length ?? 0;

        // Nodes are identified by their position.
        public Node Get(int nodeId) => m_Nodes != null && nodeId >= 0 && nodeId < m_Nodes.Length ? m_Nodes[nodeId] : null;
    }

    public class Visits
    {
        public bool IsVisited { get; internal set; }
    }

    [Serializable]
    public class Story
    {
        [SerializeField] private Content m_Content = new Content();

        [NonSerialized] private Visits _visits;

        public Content Content => m_Content ??= new Content();

        public Visits Visits => _visits ??= new Visits();
    }

    public class Dialogue : MonoBehaviour
    {
        [SerializeField] private Story m_Story = new Story();

        private bool _stop;

        public Story Story => m_Story ??= new Story();

        public static Dialogue Current { get; private set; }

        public static event Action<Dialogue> EventStartLine;

        public event Action EventStart;
        public event Action EventFinish;
        public event Action<int> EventStartNext;
        public event Action<int> EventFinishNext;

        public bool IsPlaying { get; private set; }

        public int CurrentNodeId { get; private set; } = -1;

        public Node CurrentNode => IsPlaying ? Story.Content.Get(CurrentNodeId) : null;

        public async Task Play(Args args)
        {
            if (IsPlaying)
            {
                return;
            }
            args ??= new Args(gameObject);
            IsPlaying = true;
            _stop = false;
            Current = this;
            Raise(EventStart);

            // Nodes play in array order with no choices or jumps, and no text is shown on screen;
            // in GameCreator the dialogue follows its node tree and displays its lines through a
            // dialogue UI.
            for (int nodeId = 0; nodeId < Story.Content.Count && !_stop && this != null; nodeId++)
            {
                Node node = Story.Content.Get(nodeId);
                if (node == null)
                {
                    continue;
                }
                CurrentNodeId = nodeId;
                Raise(EventStartNext, nodeId);
                Raise(EventStartLine, this);
                Guard(() => node.FinishOnStart(nodeId));

                AudioClip clip = node.GetAudio(args);
                if (clip != null)
                {
                    AudioManager.Instance.Speech.Play(clip);
                }
                float end = Time.time + node.Duration(args);
                while (Time.time < end && !_stop && this != null)
                {
                    await Task.Yield();
                }
                Raise(EventFinishNext, nodeId);
            }

            CurrentNodeId = -1;
            Story.Visits.IsVisited = true;
            IsPlaying = false;
            if (Current == this)
            {
                Current = null;
            }
            Raise(EventFinish);
        }

        // Ends the line that is playing and the dialogue.
        public void Stop()
        {
            if (IsPlaying)
            {
                _stop = true;
            }
        }

        private static void Raise(Action action) => Guard(() => action?.Invoke());

        private static void Raise<T>(Action<T> action, T value) => Guard(() => action?.Invoke(value));

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    [Serializable]
    public class InstructionDialoguePlay : Instruction
    {
        [SerializeField] private PropertyGetGameObject m_Dialogue = GetGameObjectSelf.Create();
        [SerializeField] private bool m_WaitToComplete = true;

        public override string Title => $"Play dialogue {m_Dialogue}";

        protected override async Task Run(Args args)
        {
            Dialogue dialogue = m_Dialogue.Get<Dialogue>(args);
            if (dialogue == null)
            {
                return;
            }
            if (m_WaitToComplete)
            {
                await dialogue.Play(args);
            }
            else
            {
                _ = dialogue.Play(args);
            }
        }
    }
}
