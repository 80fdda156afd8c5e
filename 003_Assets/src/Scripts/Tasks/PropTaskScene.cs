/*
 * Serialized record tying a scene object to a task: its id, a second id, a GameCreator id and a
 * PropTask, all set together by Initialize. TaskManager looks these up by Id.
 */
using SydaNex.Tasks;
using UnityEngine;

public class PropTaskScene : MonoBehaviour
{
    [SerializeField]
    long _id;
    public long Id => _id;

    [SerializeField]
    long _idOriginal;
    public long IdOriginal => _idOriginal;

    [SerializeField]
    int _idGameCreator;
    public int IdGameCreator => _idGameCreator;

    [SerializeField]
    PropTask _propTask;
    public PropTask PropTask => _propTask;

    public void Initialize(long id, long idOriginal, PropTask propTask, int gameCreatorId)
    {
        this._id = id;
        this._idOriginal = idOriginal;
        this._propTask = propTask;
        this._idGameCreator = gameCreatorId;
    }

    void Start()
    {
    }

    void Update()
    {
        
    }
}
