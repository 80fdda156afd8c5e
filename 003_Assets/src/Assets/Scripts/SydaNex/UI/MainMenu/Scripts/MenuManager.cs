/*
 * Manages the MenuScreen components that are direct children of this object, keeping at most one
 * of them open. The list of screens is rebuilt on every access. Whenever the object is enabled,
 * the main screen opens; if there is no main screen, all screens close. OpenScreen closes every
 * other screen and then opens the requested one, passing the opener along. CloseScreen and Close
 * only close screens.
 */
using System.Linq;
using UnityEngine;

namespace SydaNex.UI
{
    /// <summary>
    /// Lives on the parent of the menu screens and keeps one of them open at a time.
    /// </summary>
    public class MenuManager : MonoBehaviour
    {
        /// <summary>
        /// Inactive screens are included; the parent filter leaves out screens nested deeper, such
        /// as those inside a sub-menu.
        /// </summary>
        private MenuScreen[] Screens => GetComponentsInChildren<MenuScreen>(true)
            .Where(screen => screen.transform.parent == transform).ToArray();

        private void Start()
        {
            OnEnable();
        }

        // When it starts and each time it is enabled again (pause menus are reopened so)
        private void OnEnable()
        {
            MenuScreen mainScreen = Screens.FirstOrDefault(screen => screen.IsMainScreen);
            if (mainScreen == null)
            {
                Printer.Warning(gameObject, "No main screen among my screens");
                Close();
                return;
            }

            OpenScreen(mainScreen, null);
        }

        public bool OpenScreen(MenuScreen.MenuType menuType, MenuScreen opener)
        {
            // When several screens share a type, the first found is used. When none matches,
            // nothing is closed.
            MenuScreen screen = Screens.FirstOrDefault(s => s.Type == menuType);
            if (screen == null)
            {
                Printer.Warning(gameObject, $"No screen of type {menuType}");
                return false;
            }

            return OpenScreen(screen, opener);
        }

        public bool OpenScreen(MenuScreen screen, MenuScreen opener)
        {
            // A null screen falls back to the main screen, so OpenScreen(null, opener) returns to
            // the main menu.
            screen ??= Screens.FirstOrDefault(s => s.IsMainScreen);
            if (screen == null)
            {
                Printer.Warning(gameObject, "No screen to open");
                return false;
            }

            // The target itself is not closed first, so reopening the screen that is already open
            // only calls Open on it again.
            foreach (MenuScreen other in Screens)
            {
                if (other != screen)
                {
                    other.Close();
                }
            }

            screen.Open(opener);
            return true;
        }

        public void CloseScreen(MenuScreen.MenuType menuType)
        {
            // Closes every screen of that type without opening another one, so this can leave no
            // screen open.
            foreach (MenuScreen screen in Screens.Where(s => s.Type == menuType))
            {
                screen.Close();
            }
        }

        public void Close()
        {
            foreach (MenuScreen screen in Screens)
            {
                screen.Close();
            }
        }
    }
}
