/*
 * Shows one child panel of this object at a time, rename or delete, by activating only that child
 * and deactivating its siblings. Closing deactivates every direct child. Depending on the reason,
 * it then hands UI selection back to the button that opens that panel, so keyboard or gamepad
 * navigation resumes there. Start closes everything without moving selection.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EditPanelManager : MonoBehaviour
{
    public enum CloseReason
    {
        DELETE,
        RENAME,
        NONE
    }

    [SerializeField] GameObject _renamePanel;
    [SerializeField] GameObject _deletePanel;

    [SerializeField] Button _navigationButtonRename;
    [SerializeField] Button _navigationButtonDelete;

    void Start()
    {
        CloseAll(CloseReason.NONE);
    }

    void Update()
    {
        
    }

    public void ShowRenamePanel()
    {
        ActivateChild(_renamePanel);
    }

    public void ShowDeletePanel()
    {
        Printer.Info("Activating delete panel");
        ActivateChild(_deletePanel);
    }

    public void CloseAll(CloseReason closeReason = CloseReason.NONE)
    {
        // Only direct children are touched; deeper objects keep their own active state.
        gameObject.transform.Cast<Transform>().Select(t => t.gameObject).ToList().ForEach(go => go.SetActive(false));
        switch (closeReason)
        {
            case CloseReason.RENAME:
                EventSystem.current.SetSelectedGameObject(_navigationButtonRename.gameObject);
                break;
            case CloseReason.DELETE:
                EventSystem.current.SetSelectedGameObject(_navigationButtonDelete.gameObject);
                break;
            case CloseReason.NONE:
            default:
                break;
        }
    }

    void ActivateChild(GameObject activeGO)
    {
        gameObject.transform.Cast<Transform>().Select(t => t.gameObject).ToList().ForEach(go => go.SetActive(go == activeGO));
    }
}
