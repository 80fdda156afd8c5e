// WorldScene: the story world "The Green Valley" (World 1) laid out from the game's components and the world's data files,
// and the commands of a person walking in it (interact, help). The story itself is in WorldSceneStory.cs, the HUD and pause menu in WorldSceneMenus.cs.
using System;
using System.Linq;
using CrazyMinnow.SALSA;
using GameCreator.Runtime.Cameras;
using GameCreator.Runtime.Characters;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Dialogue;
using GameCreator.Runtime.Quests;
using GameCreator.Runtime.VisualScripting;
using SydaNex.Behavior;
using SydaNex.Dialogues;
using TordeLix.Characters;
using TordeLix.ScriptableObjects;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.PostProcessing;
using Object = UnityEngine.Object;
using static SceneParts;

public static partial class WorldScene
{
    public const string Path = "Assets/Scenes/Worlds/World1.unity";
    const string Data = "Addressables/Worlds/World1";

    // What the builders share while one scene is laid out.
    static WorldDescriptor _world;
    /// <summary>
    /// The world's first quest; Build fails on a world descriptor with no quests.
    /// </summary>
    static Quest _quest;
    static Callouts _callouts;
    static InputActionAsset _input;
    static Transform _prefabs;
    /// <summary>
    /// Set by Build and People while a scene is laid out. Menus reads _player (its
    /// LocalNameVariables) and _input, so it has to run after both.
    /// </summary>
    static GameObject _player, _buddy, _elder, _farmer, _villager;
    static Actor _playerActor, _buddyActor, _elderActor, _farmerActor, _villagerActor;

    public static void Register()
    {
        EngineHost.RegisterScene(Path, Build);
        // Commands.Find turns the first argument into a scene object. Any further words are
        // ignored.
        Commands.Add("interact", a => Interact(Commands.Find(a[0])), "interact <object>: walk up to it and use it (talk, pick up, look)");
        Commands.Add("help", a => Help(), "help: ask the sidekick for help");
    }

    /// <summary>
    /// The order of steps matters. The player is activated before anyone else. People needs _world
    /// and _callouts, loaded first. Menus writes into the player's LocalNameVariables added here.
    /// </summary>
    static void Build()
    {
        _world = (WorldDescriptor)StandInSerializer.LoadAsset(Data, typeof(WorldDescriptor));
        _quest = _world.Quests[0];
        // The callouts asset sits under the world's data path, at Data + "/Callouts".
        _callouts = (Callouts)StandInSerializer.LoadAsset(Data + "/Callouts", typeof(Callouts));
        _input = Resources.Load<InputActionAsset>(SydaNex.Input.InputManager.INPUT_PATH);
        _prefabs = Layout.Object("World Prefabs").transform;

        // the player first: the others look for its Journal when they wake up
        _playerActor = Actor("You");
        _player = Character("Player", new Vector3(0, 0, 0), _playerActor, true);
        Layout.Add<Journal>(_player);
        Layout.Add<GameCreator.Runtime.Variables.LocalNameVariables>(_player);
        // The player gets 1, the sidekick 2 and the NPCs 3, 4 and 5, so each character's pair of
        // numbers differs from the others'.
        Layout.Add<CharacterPlayer>(_player).Initialize(1, 1, _playerActor, _callouts);
        Layout.Activate(_player);

        Cameras();
        People();
        Story();
        Menus();
    }

    // ---- commands ----

    // Walks the player up to the object, then uses what is in reach there (the nearest enabled trigger whose hotspot sees the player).
    static void Interact(GameObject target)
    {
        Character player = ShortcutPlayer.Get<Character>() ?? throw new Commands.CommandException("there is nobody to walk here");
        // Stays null until MoveToTransform's callback reports. A callback that never comes counts
        // as failure after the frame limit below.
        bool? arrived = null;
        player.Motion.MoveToTransform(target.transform, 1f, (character, success) => arrived = success);
        // At most 120 frames are run while waiting. If the callback has not come by then, arrived
        // is still null, which counts as not arrived.
        for (int i = 0; i < 120 && arrived == null; i++)
        {
            EngineHost.Frame();
        }
        if (arrived != true)
        {
            // Moving to its own transform stops the player where it stands, so a failed walk does
            // not go on after the command throws.
            player.Motion.MoveToTransform(player.transform);
            throw new Commands.CommandException($"cannot walk to '{target.name}' now");
        }
        // Two more frames run after arrival before IsActive is read. Components that react to the
        // player's new position get a chance to update first.
        EngineHost.RunFrames(2);
        // The distance is measured from the target, not from the player. With two usable actions 1
        // m and 3 m from the target, the 1 m one is chosen. Only enabled actions whose Hotspot is
        // active count.
        BaseActions use = Object.FindObjectsOfType<BaseActions>()
            .Where(a => a.isActiveAndEnabled && a.TryGetComponent(out Hotspot hotspot) && hotspot.IsActive)
            .OrderBy(a => Vector3.Distance(a.transform.position, target.transform.position))
            .FirstOrDefault();
        // Nothing in reach is reported as a message, not an error, because the walk itself
        // succeeded.
        if (use == null)
        {
            Console.WriteLine($"you are at '{target.name}'; nothing to use here");
            return;
        }
        Console.WriteLine($"you use '{use.name}'");
        // The player's GameObject is handed over as the interacting object.
        use.Invoke(player.gameObject);
    }

    // The person presses the Help key: its action runs the world's sidekick help trigger, unless the game has switched it off.
    static void Help()
    {
        // A press count of zero is read as the Help action being switched off, for example while
        // its map is disabled.
        if (InputSystem.HostPress("Help") == 0)
        {
            throw new Commands.CommandException("the Help action is off now");
        }
    }

    // ---- pieces ----

    static Actor Actor(string name)
    {
        Actor actor = ScriptableObject.CreateInstance<Actor>();
        actor.name = name;
        // The name is set both on the object and in the serialized m_Name field, so either way of
        // reading it gives "You", "Buddy" and so on.
        Layout.Set(actor, "m_Name", name);
        return actor;
    }

    // A character of the story: GameCreator Character, voice, moods (Emotion), the SALSA head, camera shots; its BaseCharacter is added by the caller.
    static GameObject Character(string name, Vector3 position, Actor actor, bool player = false)
    {
        GameObject go = Layout.Object(name);
        go.transform.position = position;
        // The child is named EMOTION_GO_NAME so BaseCharacter can find it. It carries the SALSA
        // lip-sync, eyes and emoter.
        GameObject head = Layout.Object(BaseCharacter.EMOTION_GO_NAME, go.transform);
        Layout.Add<Salsa>(head);
        Layout.Add<Eyes>(head);
        Layout.Add<Emoter>(head);
        Layout.Add<Character>(go, ("m_IsPlayer", player));
        Layout.Add<AudioSource>(go);
        // One mood animation per EmotionType name, in the enum's order, each named after its
        // value.
        StateAnimation[] moods = Enum.GetNames(typeof(EmotionType)).Select(State).ToArray();
        Layout.Add<Emotion>(go, ("_moods", moods), ("_talking", new[] { State("Talking") }), ("_idling", new[] { State("Idle") }));
        // Three shots hang off the character at head height 1.6 m: one 2 m in front, and two more
        // 2 m to the left and right.
        Layout.Add<CameraDescriptor>(go, ("_dialogueShot", Shot(name + " Shot", go.transform, new Vector3(0, 1.6f, 2))),
            ("_randomDialogueShots", new[] { Shot(name + " Shot Left", go.transform, new Vector3(-2, 1.6f, 2)), Shot(name + " Shot Right", go.transform, new Vector3(2, 1.6f, 2)) }));
        return go;
    }

    static StateAnimation State(string name)
    {
        StateAnimation state = ScriptableObject.CreateInstance<StateAnimation>();
        state.name = name;
        return state;
    }

    static ShotCamera Shot(string name, Transform parent, Vector3 localPosition, TShotType type = null)
    {
        GameObject go = Layout.Object(name, parent);
        go.transform.localPosition = localPosition;
        // A null type becomes a fixed shot, so every ShotCamera made here has a shot type.
        return Layout.Add<ShotCamera>(go, ("m_ShotType", type ?? new ShotTypeFixed()));
    }

    static void Cameras()
    {
        GameObject shots = Layout.Object("Default Camera");
        ShotCamera main = Shot("Shot Default", shots.transform, new Vector3(0, 5, -8));
        ShotCamera noClip = Shot("Shot Default NoClip", shots.transform, new Vector3(0, 3, -4));
        // The high shot (0, 5, -8) is the default. The closer one (0, 3, -4) is handed over as the
        // no-clip default.
        Layout.Add<SydaNex.Camera.DefaultCamera>(shots, ("_defCamera", main), ("_defCameraNoClip", noClip));
        Layout.Activate(shots);

        GameObject camera = Layout.Object("Main Camera");
        // The tag lets the scene find this camera as the main camera.
        camera.tag = "MainCamera";
        Layout.Add<Camera>(camera);
        Layout.Add<AudioListener>(camera);
        // m_Shot is the shot the camera's transition starts from, so the camera begins at the
        // default shot.
        Layout.Add<MainCamera>(camera, ("m_Shot", main));
        Layout.Add<PostProcessLayer>(camera);
        Layout.Activate(camera);
    }

    static void People()
    {
        _buddyActor = Actor("Buddy");
        _buddy = Character("Buddy", new Vector3(2, 0, -2), _buddyActor);
        SidekickKnowledge knowledge = ScriptableObject.CreateInstance<SidekickKnowledge>();
        // The sidekick's knowledge is imported from every quest of the world, not just _quest.
        knowledge.Import(_world.Quests.ToList());
        Layout.Add<CharacterSidekick>(_buddy).Import(2, 2, _buddyActor, _callouts, knowledge);

        _elderActor = Actor("Elder");
        _elder = Npc("Elder", new Vector3(10, 0, 0), _elderActor, 3);
        _farmerActor = Actor("Farmer");
        _farmer = Npc("Farmer", new Vector3(0, 0, 12), _farmerActor, 4);
        _villagerActor = Actor("Villager");
        _villager = Npc("Villager", new Vector3(-12, 0, 0), _villagerActor, 5);

        GameObject sidekicks = Layout.Object("Sidekicks");
        // Only the buddy is registered as a sidekick.
        Layout.Add<SydaNex.Runtime.Common.ShortcutSidekicks>(sidekicks).Import(new[] { _buddy.GetComponent<CharacterSidekick>() });
        // Everything is activated only after all characters are built, so their Awake calls can
        // find each other.
        foreach (GameObject go in new[] { _buddy, _elder, _farmer, _villager, sidekicks })
        {
            Layout.Activate(go);
        }
    }

    static GameObject Npc(string name, Vector3 position, Actor actor, long id)
    {
        GameObject go = Character(name, position, actor);
        // The same id is passed for both of the first two arguments.
        Layout.Add<CharacterNPC>(go).Initialize(id, id, actor, _callouts);
        return go;
    }

    // A trigger that runs these instructions (started by its event, by code or by the person's interaction).
    static Trigger Trigger(GameObject go, GameCreator.Runtime.VisualScripting.Event trigger, params Instruction[] instructions)
    {
        // The event may be null, as Menus passes for the start trigger. Such a trigger then runs
        // only when called.
        return Layout.Add<Trigger>(go, ("m_TriggerEvent", trigger), ("m_Instructions", new InstructionList(instructions)));
    }

    static Hotspot Hotspot(GameObject go, float radius, params Spot[] spots)
    {
        return Layout.Add<Hotspot>(go, ("m_Radius", radius), ("m_Spots", spots));
    }

    static Remember Remember(GameObject go, params Memory[] memories)
    {
        return Layout.Add<Remember>(go, ("m_Memories", new MemoryList(memories)));
    }
}
