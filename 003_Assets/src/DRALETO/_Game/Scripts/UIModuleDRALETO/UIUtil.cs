/*
 * Static helper that ends the application through Application.Quit.
 */
using UnityEngine;

namespace SydaNex.UI
{
    public class UIUtil
    {
        public static void QuitGame()
        {
            Application.Quit();
        }
    }
}
