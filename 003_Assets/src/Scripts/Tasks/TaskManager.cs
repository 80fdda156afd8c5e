/*
 * Shows and hides PropTaskScene objects as GameCreator journal tasks start and finish. A task
 * activation enables the scene whose Id equals the task's Id, and a completion disables it. The
 * lookup and the player's Journal are taken once in Awake, so Initialize only changes the lookup
 * if called before Awake. Events are subscribed only if a Journal was found.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.Quests;
using SydaNex.Tasks;

public class TaskManager : MonoBehaviour
{
    [SerializeField]
    PropTaskScene[] _taskScenes;

    Dictionary<long, PropTaskScene> taskScenesById;

    Journal _journal;

    public void Initialize(PropTaskScene[] scenes)
    {
        this._taskScenes = scenes;
    }

    void Awake()
    {
        // Populate the lookup dictionary.
        taskScenesById = new Dictionary<long, PropTaskScene>();
        foreach (var taskScene in _taskScenes)
        {
            // TryAdd keeps the first scene for a repeated Id and skips later ones.
            taskScenesById.TryAdd(taskScene.Id, taskScene);
        }

        _journal = ShortcutPlayer.Get<Journal>();
    }

    void OnEnable()
    {
        if(_journal != null)
        {
            _journal.EventTaskActivate += OnTaskActivate;
            _journal.EventTaskComplete += OnTaskComplete;
        }
    }

    void OnDisable()
    {
        if (_journal != null)
        {
            _journal.EventTaskActivate -= OnTaskActivate;
            _journal.EventTaskComplete -= OnTaskComplete;
        }
    }

    void OnTaskActivate(Quest quest, int taskId)
    {
        TaskSceneEnabler(quest, taskId, true);
    }

    void OnTaskComplete(Quest quest, int taskId)
    {
        TaskSceneEnabler(quest, taskId, false);
    }

    void TaskSceneEnabler(Quest quest, int taskId, bool enable)
    {
        var taskScene = RetrieveTaskScene(quest, taskId);
        if(taskScene != null)
        {
            taskScene.gameObject.SetActive(enable);
            Printer.Info(this.gameObject, $"Task scene for task {taskId} from quest {quest.name}, enabled: {enable}");
        }
    }

    PropTaskScene RetrieveTaskScene(Quest quest, int taskId)
    {
        // A task that is missing, is not a BaseTask, or has no matching scene gives null, and
        // nothing is toggled.
        if (quest.GetTask(taskId) is BaseTask task)
        {
            return taskScenesById.GetValueOrDefault(task.Id);
        }
        else
        {
            return null;
        }
    }

    void Update()
    {
        
    }
}
