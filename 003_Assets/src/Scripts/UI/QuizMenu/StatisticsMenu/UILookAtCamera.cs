/*
 * Each frame turns this UI element so its forward axis points from the main camera toward it.
 * Until a camera is found, it retries the lookup each frame.
 */
using UnityEngine;
using GameCreator.Runtime.Common;

[RequireComponent(typeof(RectTransform))]
public class UILookAtCamera : MonoBehaviour
{
    RectTransform _rectTransform;
    public Camera _camera;

    void Start()
    {
        _rectTransform = GetComponent<RectTransform>();
        this._camera = ShortcutMainCamera.Instance.GetComponent<Camera>();
    }

    private void Update()
    {
        if(_camera != null)
        {
            _rectTransform.rotation = Quaternion.LookRotation(_rectTransform.position - _camera.transform.position);
        }
        else
        {
            ShortcutMainCamera.Instance.TryGetComponent(out _camera);
        }
    }
}
