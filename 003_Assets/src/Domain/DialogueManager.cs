/*
 * Runs one conversation placed on a character. It decides when that conversation can be started,
 * reacts to the player's journal quest and task events, and drives the camera and speaker acting
 * while lines play. Awake caches the sibling components, OnEnable subscribes to journal, dialogue
 * and static any-dialogue events, and Start builds the actor-to-object map that the per-line
 * camera and emotion code reads. All managers share static events and a static registry of the
 * managers that are currently interactable. When any dialogue starts, every enabled manager saves
 * and drops its interactability, and restores it when that dialogue finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameCreator.Runtime.Cameras;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Dialogue;
using GameCreator.Runtime.Quests;
using GameCreator.Runtime.VisualScripting;
using SydaNex.Audio;
using SydaNex.Behavior;
using SydaNex.Dialogues;
using SydaNex.Managers;
using SydaNex.POI;
using SydaNex.Runtime.Common;
using SydaNex.Tasks;
using SydaNex.Util;
using TordeLix.Domain;
using UnityEngine;
using Reflector = TordeLix.Util.Reflector;

/// <summary>
/// Awake fetches the four required components, and later code uses them without null checks, so
/// RequireComponent keeps them present on the object.
/// </summary>
[RequireComponent(typeof(Dialogue))]
[RequireComponent(typeof(Hotspot))]
[RequireComponent(typeof(Trigger))]
[RequireComponent(typeof(POIManager))]
public class DialogueManager : MonoBehaviour, IdProvider
{
    // -- PROPERTIES ---------------------------------------------------------------

    [SerializeField] private long _id;
    [SerializeField] private long _cluster;
    [SerializeField] private string _name;
    [SerializeField] private GameObject _character;
    [SerializeField] private Quest _quest;
    [SerializeField] private long _questId;
    [SerializeField] private DialogueType _Type;
    [SerializeField] private double _seq;
    [SerializeField] private bool _autostart;
    [SerializeField] private DialogueDirectingStyle _directingStyle;
    
    [SerializeField] private bool _questStarter;

    public bool Completed;
    
    /// <summary>
    /// A value of -1 means no talk task has been claimed. OnTaskActivate stores the id of the
    /// TalkTask whose DialogueID equals _id, and OnMyDialogueFinished completes that task.
    /// </summary>
    private int _taskIdToFinish = -1;

    private Dialogue _dialogue;

    private POIManager _poiManager;
    private Journal _journal;

    private Hotspot _hotspot;
    private Trigger _startDialogueTrigger;

    /// <summary>
    /// Start fills this from the story's roles. Because it uses TryAdd, an actor that appears in
    /// several roles keeps the object of its first role.
    /// </summary>
    private Dictionary<Actor, GameObject> actorDict;
    /// <summary>
    /// Holds the speaker's Emotion keyed by node id. ActingPerLine adds an entry when a line starts
    /// and OnDialogueFinishLine removes it.
    /// </summary>
    private Dictionary<long, Emotion> _emotions = new Dictionary<long, Emotion>();
    private bool _interactable;
    /// <summary>
    /// OnAnyDialogueStart takes this snapshot so that OnAnyDialogueFinish can restore the previous
    /// interactable flag and POI availability.
    /// </summary>
    private bool _interactabilityToRestore;
    private bool _poiAvailabilityToRestore;

    /// <summary>
    /// Holds the shot that was active before this dialogue took over the camera.
    /// OnMyDialogueFinished switches back to it.
    /// </summary>
    private ShotCamera originalShot;

    private ShotCamera tennisUmpireShot;
    private TShotTypeLook tennisUmpireLook;

    public Quest Quest => _quest;
    public long QuestId => _questId;
    public DialogueType Type => _Type;

    public bool Autostart => _autostart;

    public DialogueDirectingStyle DirectingStyle => _directingStyle;
    
    private ShotCamera flythrough;

    /// <summary>
    /// These static events are raised by whichever manager's dialogue starts or finishes, and every
    /// enabled manager listens to them.
    /// </summary>
    public static event Action<DialogueManager> EventDialogueOnStart;
    public static event Action<DialogueManager> EventDialogueOnFinish;
    public static event Action<DialogueManager> EventUpcomingEssentialDialogue;

    public event Action<DialogueManager> EventOnDialogueManagerCompleted;
    public static event Action<DialogueManager> EventOnAnyEssentialDialogueManagerCompleted;
    
    private GameObject currentActorGO;
    private GameObject oldActorGO;
    // -- GETTERS / SETTERS --------------------------------------------------------

    public long Id => _id;

    public long Cluster => _cluster;
    
    public Dialogue Dialogue => _dialogue;

    public Trigger Trigger => _startDialogueTrigger;

    // -- METHODS ------------------------------------------------------------------
    public void Initialize(long id, long cluster, string name, GameObject character, Quest quest, long questId, DialogueType type, double seq, bool autostart, DialogueDirectingStyle directingStyle, bool questStarter)
    {
        _id = id;
        _cluster = cluster;
        _name = name;
        _character = character;
        _quest = quest;
        _Type = type;
        _seq = seq;
        _autostart = autostart;
        _directingStyle = directingStyle;
        _questStarter = questStarter;
        _questId = questId;
    }

    /// <summary>
    /// Returns this so that setters can be chained, for example manager.With(type).With(style).
    /// </summary>
    public DialogueManager With(DialogueType dialogueType)
    {
        _Type = dialogueType;
        Printer.Info($"Setting dialogue type to {dialogueType}");
        return this;
    }
    
    public DialogueManager With(DialogueDirectingStyle directingStyle)
    {
        this._directingStyle = directingStyle;
        Printer.Info($"Setting directing style to {directingStyle}");
        return this;
    }

    private void Awake()
    {
        _dialogue = GetComponent<Dialogue>();
        _hotspot = GetComponent<Hotspot>();
        _startDialogueTrigger = GetComponent<Trigger>();
        _poiManager = GetComponent<POIManager>();
    }

    private void OnEnable()
    {
        // The journal is looked up only once and then reused. If the player has none, the quest
        // and task handlers stay unsubscribed and only the dialogue events are wired.
        if (_journal == null)
        {
            _journal = ShortcutPlayer.Get<Journal>();
        }

        if (_journal != null)
        {
            _journal.EventQuestComplete += OnQuestComplete;
            _journal.EventTaskActivate += OnTaskActivate;
            _journal.EventTaskComplete += OnTaskComplete;
            _journal.EventQuestActivate += OnQuestActivate;
        }
        else
        {
            Printer.Warning(gameObject,
                "Dialogue Journal cannot be found, probably a sign that the player does not exist or it has not attached Journal");
        }

        _dialogue.EventFinish += OnMyDialogueFinished;
        _dialogue.EventStart += OnMyDialogueStarted;
        _dialogue.EventStartNext += OnDialogueStartLine;
        _dialogue.EventFinishNext += OnDialogueFinishLine;

        // Subscribing to the static events links every enabled manager to every other dialogue.
        // OnDisable removes these handlers so that disabled managers stop reacting.
        EventDialogueOnStart += OnAnyDialogueStart;
        EventDialogueOnFinish += OnAnyDialogueFinish;
    }

    /// <summary>
    /// The order matters here. Dropping interactability first removes this id from the registry,
    /// and deactivating the object then runs OnDisable, which unsubscribes from all events.
    /// </summary>
    private void OnDialogueManagerCompleted()
    {
        Printer.Info(gameObject, $"I am finished: autorstart: {Autostart}, quest starter: {_questStarter}, had task: {HaveValidTask()}");
        SetInteractable(false);

        gameObject.SetActive(false);

        Completed = true ;
        EventOnDialogueManagerCompleted?.Invoke(this);

        // Only essential managers, meaning quest starters or autostarted dialogues, play the
        // quest-completed sound and raise the static completion event.
        if (IsEssential())
        {
            var audioClips = GameManager.Instance.GameDescriptor?.AudioDescriptor.FXQuestCompleted;
            AudioManagerDRALETO.Instance.PlayBackgroundMusicOneShot(audioClips);
            
            EventOnAnyEssentialDialogueManagerCompleted?.Invoke(this);
        }
    }

    private void OnDisable()
    {
        if (_journal != null)
        {
            _journal.EventQuestComplete -= OnQuestComplete;
            _journal.EventTaskActivate -= OnTaskActivate;
            _journal.EventTaskComplete -= OnTaskComplete;
            _journal.EventQuestActivate -= OnQuestActivate;
        }

        _dialogue.EventFinish -= OnMyDialogueFinished;
        _dialogue.EventStart -= OnMyDialogueStarted;
        _dialogue.EventStartNext -= OnDialogueStartLine;
        _dialogue.EventFinishNext -= OnDialogueFinishLine;

        EventDialogueOnStart -= OnAnyDialogueStart;
        EventDialogueOnFinish -= OnAnyDialogueFinish;
    }

    // Start is called before the first frame update
    private void Start()
    {
        // The POI is disabled first. SetInteractable then makes it available again only when the
        // manager starts out interactable.
        _poiManager.DisablePOI();

        SetInteractable(IsInitiallyInteractable());

        actorDict = new Dictionary<Actor, GameObject>();

        // The roles are read reflectively from the story content's private m_Roles field. If that
        // field is not a Role[], the map stays empty and the per-line camera and acting code finds
        // no actors.
        if (Reflector.Start(_dialogue.Story.Content, null).Field("m_Roles") is Role[] roles)
        {
            foreach (var role in roles)
            {
                Actor actor = role.Actor;
                GameObject roleObject = role.Target.Get<Transform>(Args.EMPTY).gameObject;

                if (actor != null) actorDict.TryAdd(actor, roleObject);
            }
        }

        // Non-repeatable managers hide themselves when already completed. Repeatable NPC chats
        // always stay active.
        if (!IsNPCRepeatable())
        {
            gameObject.SetActive(!Completed);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (_character != null)
        {
            // While not interactable, the manager follows its character 100000 units below it.
            // This keeps it out of reach without disabling the object, which would unsubscribe its
            // events.
            transform.position = _interactable
                ? _character.transform.position
                : _character.transform.position + Vector3.down * 100000;
            transform.rotation = _character.transform.rotation;
        }
    }

    public bool IsEssential()
    {
        return _questStarter || Autostart;
    }

    /// <summary>
    /// Checks run in priority order: sidekick tips never, repeatable NPC chats always, an
    /// unfinished quest only for its starter, and otherwise only if the story was never visited.
    /// For example, a non-starter quest dialogue returns false until OnTaskActivate enables it.
    /// </summary>
    public bool IsInitiallyInteractable()
    {
        if (IsSidekickTip())
        {
            return false;
        }
        
        if (IsNPCRepeatable())
        {
            return true;
        }

        if (HaveQuest() && !IsQuestCompleted())
        {
            return _questStarter;
        }

        if (!IsVisited())
        {
            return true;
        }

        return false;
    }

    private bool IsSidekickTip()
    {
        return GetComponent<SydaNex.SidekickTip>() != null;
    }

    /// <summary>
    /// Only a character dialogue with no quest and no autostart counts as repeatable.
    /// </summary>
    public bool IsNPCRepeatable()
    {
        return HasCharacter() && !HaveQuest() && !_autostart;
    }

    public bool HasCharacter()
    {
        return _character != null;
    }

    public bool IsVisited()
    {
        return _dialogue.Story.Visits.IsVisited;
    }

    public bool HaveQuest()
    {
        return _quest != null;
    }

    public bool HaveValidTask()
    {
        return _taskIdToFinish != -1;
    }

    public bool IsQuestCompleted()
    {
        // Short-circuits when there is no quest, so the journal is only asked about a real quest.
        return HaveQuest() && _journal.IsQuestCompleted(_quest);
    }

    /// <summary>
    /// Keeps the hotspot, the trigger, POI availability and the static registry in step with
    /// _interactable. When restoring, POI availability comes from the snapshot instead of value, so
    /// a POI that was unavailable before a dialogue stays unavailable.
    /// </summary>
    public void SetInteractable(bool value, bool isRestoringInteractability = false)
    {
        _interactable = value;
        _hotspot.enabled = value;
        if (isRestoringInteractability)
        {
            _poiManager.SetPOIAvailability(_poiAvailabilityToRestore);
        }
        else
        {
            _poiManager.SetPOIAvailability(value);
        }
        _startDialogueTrigger.enabled = value;

        // The registry holds only interactable managers. TryAdd keeps the first manager registered
        // under a given id.
        if (value)
        {
            _dialogueManagers.TryAdd(Id, this);
        }
        else
        {
            _dialogueManagers.Remove(Id);
        }
    }

    private static Dictionary<long, DialogueManager> _dialogueManagers = new();
    /// <summary>
    /// Returns null when the id is not registered, which means that manager is not currently
    /// interactable.
    /// </summary>
    public static DialogueManager Get(long id)
    {
        _dialogueManagers.TryGetValue(id, out var foundDM);
        return foundDM;
    }

    // this manager has actual dialogue ending, it needs to know if any dialogue triggered
    private void OnAnyDialogueStart(DialogueManager manager)
    {
        // The snapshot must be taken before SetInteractable(false) overwrites _interactable. This
        // also runs on the manager whose own dialogue started.
        _interactabilityToRestore = _interactable;
        _poiAvailabilityToRestore = _poiManager.PoiAvailable;
        SetInteractable(false);
        _poiManager.DisablePOI();
    }

    private void OnAnyDialogueFinish(DialogueManager manager)
    {
        // First clears the look target of every actor's Emotion, then restores the interactability
        // and POI availability saved at dialogue start.
        actorDict.Values.ToList().ForEach((character) => character.GetComponent<Emotion>()?.LookTarget(null));
        SetInteractable(_interactabilityToRestore, true);
    }

    /// <summary>
    /// Any quest activation turns this manager off, except for repeatable NPCs and non-starter
    /// dialogues of that same quest. A starter is switched off too when its own quest activates.
    /// </summary>
    private void OnQuestActivate(Quest quest)
    {
        if (IsNPCRepeatable())
        {
            return;
        }
        
        // dialogue will be triggered by something other than quest activation
        if (IsMyQuest(quest) && !_questStarter)
        {
            return;
        }

        {
            Printer.Info(gameObject, "Deactivating interactability because of quest activation");
            SetInteractable(false);
        }
    }

    public void OnQuestComplete(Quest quest)
    {
        if (IsMyQuest(quest))
        {
            Printer.Info(gameObject, "My quest completed, disable myself and reporting that I am completed");
            SetInteractable(false);
            OnDialogueManagerCompleted();
        }
        else
        {
            // When another quest completes, quest-bound managers re-evaluate their
            // interactability. Managers without a quest are left unchanged.
            if (HaveQuest())
            {
                SetInteractable(IsInitiallyInteractable());
            }
        }
    }

    private bool IsMyQuest(Quest quest)
    {
        return HaveQuest() && quest == _quest;
    }

    public void OnTaskActivate(Quest quest, int taskId)
    {
        Printer.Info(gameObject,
            $"task id started: {taskId}, mine: {_taskIdToFinish}, my quest? {IsMyQuest(quest)}");
        var task = quest.GetTask(taskId);

        // Only a TalkTask of this manager's quest whose DialogueID equals _id claims the task, and
        // only a claimed task makes the manager interactable.
        if (IsMyQuest(quest) && task is TalkTask inactiveTalkTask)
        {
            Printer.Info(gameObject, $"Talk task {inactiveTalkTask.DialogueID}, my id {_id}");
            if (inactiveTalkTask.DialogueID == _id)
            {
                Printer.Info(gameObject);
                _taskIdToFinish = taskId;
                SetInteractable(true);
            }
        }
    }

    public void OnTaskComplete(Quest quest, int taskId)
    {
        Printer.Info(gameObject, $"task id completed: {taskId}, mine: {_taskIdToFinish}");
        var task = quest.GetTask(taskId);

        // Both the quest and the stored task id must match. A task completed from elsewhere also
        // finalizes this manager.
        if (IsMyQuest(quest) && IsMyTask(taskId))
        {
            Printer.Info(gameObject,"I completed the task, will turn off my interactibility");
            SetInteractable(false);
            OnDialogueManagerCompleted();
        }
    }

    private bool IsMyTask(int taskId)
    {
        return _taskIdToFinish == taskId;
    }

    public void StartDialogue(float waitSeconds = 0f)
    {
        // wait some number of seconds, otherwise the dialogue trigger won't get triggered
        StartCoroutine(StartDialogueCoroutine(waitSeconds));
    }

    private IEnumerator StartDialogueCoroutine(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        
        Printer.Info(gameObject, "Starting dialogue programtically");
        ((BaseActions)_startDialogueTrigger).Invoke((GameObject)null);
    }

    public void OnMyDialogueStarted()
    {
        // This is raised before any movement or camera work, so every manager, this one included,
        // has already saved and dropped its interactability.
        EventDialogueOnStart?.Invoke(this);

        // player moves to point of interest
        if (!TryGetComponent<POIManager>(out var manager) || manager.Type != POIManager.POIType.FUN_FACT)
        {
            ShortcutPlayer.Get<Character>().Motion.MoveToTransform(this.transform);
        }
        
        // start camera control by dialogue
        var originalCamera = CacheUtils.Get<TCamera>(ShortcutMainCamera.Instance);

        originalShot = originalCamera.Transition.CurrentShotCamera;

        if (_directingStyle == DialogueDirectingStyle.TennisUmpire)
        {
            // A directing style only applies when a child named after that style exists. The shot
            // used is the first ShotCamera found among the children.
            if (gameObject.transform.Find(nameof(DialogueDirectingStyle.TennisUmpire)) != null)
            {
                tennisUmpireShot = GetComponentInChildren<ShotCamera>();
                var shotType = tennisUmpireShot.ShotType;
                if (shotType is TShotTypeLook)
                {
                    var objects = actorDict.Select(pair => pair.Value.transform).ToArray();
                    // With two or more actors, the umpire camera moves to the projection point
                    // computed from all actor transforms. With fewer actors it keeps its placed
                    // position.
                    if (objects.Length >= 2)
                    {
                        var orthogonalPoint = Extensions.CalculateOrthogonalProjection(objects);
                        tennisUmpireShot.gameObject.transform.position = orthogonalPoint;
                    }

                    tennisUmpireLook = shotType as TShotTypeLook;
                    ChangeShot(tennisUmpireShot);
                }
            }
        }
        else if (_directingStyle == DialogueDirectingStyle.Flythrough)
        {
            if (gameObject.transform.Find(nameof(DialogueDirectingStyle.Flythrough)) != null)
            {
                flythrough = GetComponentInChildren<ShotCamera>();
                ChangeShot(flythrough);
            }
        }
    }

    public void OnMyDialogueFinished()
    {
        // Raised first so that all managers restore their interactability. Afterwards exactly one
        // completion path runs, chosen in this order: claimed task, then quest starter, then
        // autostart.
        EventDialogueOnFinish?.Invoke(this);
        
        // stop camera control by dialogue
        ChangeShot(originalShot);

        Printer.Info(gameObject, "Finished playing dialogue");
        
        if (HaveValidTask())
        {
            Printer.Info(gameObject, "Finishing my task");
            _journal.CompleteTask(_quest, _taskIdToFinish).Wait();
        }
        else if (HaveQuest() && _questStarter && !IsQuestActiveAndTracked())
        {
            Printer.Info(gameObject, "I am a quest starter, starting my quest!");
            _journal.ActivateAndTrackQuest(_quest);
        }
        else if (Autostart)
        {
            Printer.Info(gameObject, "I was autostarted but I did not have any quest to start" );
            SetInteractable(false);
            OnDialogueManagerCompleted();
        }
    }

    private bool IsQuestActiveAndTracked()
    {
        return _journal.IsQuestActiveAndTracked(_quest);
    }

    private void OnDialogueStartLine(int nodeId)
    {
        if (_dialogue == null)
        {
            return;
        }
        
        var node = _dialogue.Story.Content.Get(nodeId);
        // Only NodeDRALETO lines get camera work and acting, and the camera work runs before the
        // acting.
        if (node is not NodeDRALETO nodeDRALETO)
        {
            return;
        }

        CameraWorkPerLine(nodeDRALETO);

        ActingPerLine(nodeDRALETO, nodeId);
    }

    /// <summary>
    /// ActingPerLine hooks this up for each line. It starts the talk animation and applies the
    /// node's emotion on the speaker registered for that node id.
    /// </summary>
    private void OnNodeIsAboutToPlaySound(int nodeId)
    {
        Printer.Info("Zove see");
        _emotions.TryGetValue(nodeId, out var emotion);
        if (emotion != null)
        {
            emotion.Talk(Emotion.TalkType.DIALOGUE, 0f);
            emotion.Feel(((NodeDRALETO)_dialogue.Story.Content.Get(nodeId)).Emotion);
        }
    }

    private void ActingPerLine(NodeDRALETO node, int nodeId)
    {
        // see if any translation clip belongs to that voice
        AudioClip lineClip = AudioUtil.VoiceoverClip(node.TranslationKey, true);

        if (lineClip != null)
        {
            var getAudio = GetAudioClip.Create;
            Reflector.Start(getAudio, null).AccessField("m_Property").Field("m_Value", lineClip);
            Reflector.Start(node, null).Field("m_Audio", getAudio);
        }

        var actor = node.Actor;
        if (actor != null)
        {
            Printer.Info(gameObject, "preparing emotion" );
            var npc = actorDict.GetValueOrDefault(actor);
            if (npc != null)
            {
                var npcEmotion = npc.GetComponent<Emotion>();
                if (npcEmotion != null)
                {
                    Printer.Info(gameObject, "will feel it" );

                    // The speaker's own audio source is muted and given the same clip. The hookup
                    // made here is undone in OnDialogueFinishLine.
                    var npcAudioSource = npcEmotion.AudioSource;

                    npcAudioSource.mute = true;
                    npcAudioSource.clip = lineClip;

                    _emotions.TryAdd(nodeId, npcEmotion);
                    node.EventFinishOnStart += OnNodeIsAboutToPlaySound;
                }
            }
        }
    }

    private void CameraWorkPerLine(NodeDRALETO node)
    {
        // Flythrough and None keep the shot chosen at dialogue start. Lines with no actor, or with
        // an actor missing from actorDict, change nothing.
        if (_directingStyle is DialogueDirectingStyle.Flythrough or DialogueDirectingStyle.None)
        {
            return;
        }

        var role = node.Actor;

        if (role == null)
        {
            return;
        }

        var newActorGO = actorDict.GetValueOrDefault(role);

        if (newActorGO == null)
        {
            return;
        }


        // Keeps the previous speaker so the umpire camera can be placed between the last two
        // speakers.
        oldActorGO = currentActorGO;
        currentActorGO = newActorGO;

        var player = ShortcutPlayer.Instance;
        var sidekick = ShortcutSidekicks.Instance.Sidekick();
        // The player turns toward the speaker, and any speaker other than the player turns toward
        // the player. The whole block is skipped when no sidekick exists.
        if (currentActorGO != null && player != null && sidekick != null)
        {
            StartCoroutine(LookAt(player, currentActorGO));
            if (currentActorGO != player)
            {
                if (currentActorGO == sidekick)
                {
                    StartCoroutine(LookAt(currentActorGO, player));
                }
                else
                {
                    StartCoroutine(LookAt(currentActorGO, player));
                }
            }
        }

        if (_directingStyle == DialogueDirectingStyle.TennisUmpire && tennisUmpireLook != null &&
            tennisUmpireShot != null)
        {
            // if the actors change, then change the position of umpire
            if (newActorGO != null && oldActorGO != null && newActorGO != oldActorGO)
            {
                var orthogonalPoint =
                    Extensions.CalculateOrthogonalProjection(new[] { newActorGO.transform, oldActorGO.transform });
                tennisUmpireShot.gameObject.transform.position = orthogonalPoint;
            }

            var target = newActorGO;

            // Aims at the head bone when the speaker is a humanoid character, and otherwise at the
            // object itself.
            var character = newActorGO.GetComponent<Character>();
            if (character != null)
            {
                var animator = character.Animim.Animator;
                if (animator != null)
                {
                    var head = animator.GetBoneTransform(HumanBodyBones.Head);
                    if (head != null)
                    {
                        target = head.gameObject;
                    }
                }
            }

            tennisUmpireLook.Look.Target = target;
        }
        else
        {
            // Alternating uses the descriptor's fixed dialogue shot and RandomShots asks it for a
            // random one. A speaker without a descriptor leaves the camera unchanged.
            var cameraDescriptor = newActorGO.GetComponent<CameraDescriptor>();
            if (cameraDescriptor == null)
            {
                Printer.Warning($"No camera descriptor for {newActorGO}");
                return;
            }

            if (_directingStyle == DialogueDirectingStyle.Alternating)
            {
                Printer.Info("Changing shot...");
                var shot = cameraDescriptor.DialogueShot;
                ChangeShot(shot);
            }
            else if (_directingStyle == DialogueDirectingStyle.RandomShots)
            {
                var shot = cameraDescriptor.RandomDialogueShot();
                ChangeShot(shot);
            }
        }
    }

    private IEnumerator LookAt(GameObject who, GameObject what)
    {
        float duration = 0.5f; // Turn duration in seconds
        Vector3 directionToTarget = what.transform.position - who.transform.position;
        // Zeroing the height gives a yaw-only turn, so the object stays upright.
        directionToTarget.y = 0;
        
        if (directionToTarget == Vector3.zero) yield break; // Exit if NPC and player are at the same position
        
        Quaternion startRotation = who.transform.rotation;
        Quaternion targetRotation = Quaternion.LookRotation(directionToTarget);
        float elapsedTime = 0f;
        
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // For example, 0.25 s into the 0.5 s turn gives t = 0.5, which is halfway.
            // Quaternion.Slerp clamps t, so an overshoot on the last frame is harmless.
            float t = elapsedTime / duration;
            who.transform.rotation = Quaternion.Slerp(startRotation, targetRotation, t);
            yield return null;
        }
        
        who.transform.rotation = targetRotation; // Ensure exact final rotation
    }


    /// <summary>
    /// Undoes ActingPerLine for this line: it stops the talking, drops the stored Emotion, and
    /// unhooks the node event so the next play of the node does not call it twice.
    /// </summary>
    private void OnDialogueFinishLine(int lineId)
    {
        if (_dialogue == null)
        {
            return;
        }

        var node = _dialogue.Story.Content.Get(lineId);
        if (node is not NodeDRALETO nodeDRALETO)
        {
            return;
        }

        _emotions.TryGetValue(lineId, out var emotion);
        if (emotion != null)
        {
            emotion.StopTalking(Emotion.TalkType.ANY);
        }
        _emotions.Remove(lineId);
        
        nodeDRALETO.EventFinishOnStart -= OnNodeIsAboutToPlaySound;
        
        var actor = node.Actor;
        if (actor != null)
        {
            var npc = actorDict.GetValueOrDefault(actor);
            if (npc != null)
            {
                var npcEmotion = npc.GetComponent<Emotion>();
                if (npcEmotion != null)
                {
                    // Also stops the speaker found through actorDict. This covers lines whose
                    // Emotion was never stored in _emotions.
                    npcEmotion.StopTalking(Emotion.TalkType.ANY);
                }
            }
        }
    }

    private void ChangeShot(ShotCamera shot)
    {
        var camera = CacheUtils.Get<TCamera>(ShortcutMainCamera.Instance);
        Printer.Info($"Changing shot to {shot.name}");
        Printer.Info($"Camera: {camera.name}");
        // A duration of zero makes the shot change an immediate cut.
        camera.Transition.ChangeToShot(shot, 0f, Easing.Type.QuadInOut);
        Printer.Info($"Changing shot started");
    }

    /// <summary>
    /// Only raises the static event. Listeners decide what to do with the announced manager.
    /// </summary>
    public void UpcomingEssentialDialogue()
    {
        Printer.Info(gameObject, $"I am the upcoming essential dialogue, wink wink!");
        EventUpcomingEssentialDialogue?.Invoke(this);
    }

    public void StopDialogue()
    {
        if (_dialogue)
        {
            // Silences every speaker still stored for a line before stopping. The _emotions
            // entries are not cleared here.
            _emotions.Values.ToList().ForEach((e) => e.StopTalking(Emotion.TalkType.ANY));
            Dialogue.Stop();
        }
    }
}
