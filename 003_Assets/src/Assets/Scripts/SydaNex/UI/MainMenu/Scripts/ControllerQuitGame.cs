/*
 * Quit confirmation screen. Awake caches the required MenuScreen and registers the confirm
 * button's click handler, which hands off to UIUtil.QuitGame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SydaNex.UI
{
    [RequireComponent(typeof(MenuScreen))]
    public class ControllerQuitGame : MonoBehaviour
    {
        private MenuScreen _menuScreen;
        [SerializeField]
        private Button _buttonConfirm;
        
        
   
        
        private void Awake()
        {
            _menuScreen = GetComponent<MenuScreen>();
            // The handler is registered in Awake, so it is added once per component lifetime and
            // not on each showing of the screen.
            _buttonConfirm?.onClick.AddListener(() =>
            {
                UIUtil.QuitGame();
            });

            
        }

        // Start is called before the first frame update
        private void Start()
        {
   
        }
        private void OnEnable()
        {
            
            
        }
        
   

        // Update is called once per frame
        void Update()
        {
        
        }
    }
}
