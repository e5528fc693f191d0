using System;
using System.Collections.Generic;
using Alrenix.Framework.Utility;

namespace Alrenix.Framework.Menu
{
    /// <summary>
    /// Knows the menu screens (each registers in DoStart) and finds them by type.
    /// </summary>
    public class MenuScreenManager : Singleton<MenuScreenManager>
    {
        readonly List<MenuScreenBase> screens = new List<MenuScreenBase>();

        public void AddMenuScreen(MenuScreenBase screen)
        {
            if (!screens.Contains(screen))
                screens.Add(screen);
        }

        /// <summary>
        /// The screen of exactly that type; one not registered yet is looked for among the live
        /// objects. Null when there is none.
        /// </summary>
        public MenuScreenBase GetMenuScreen(Type type)
        {
            MenuScreenBase screen = screens.Find(s => s.GetType() == type);
            if (screen == null)
            {
                foreach (MenuScreenBase found in FindObjectsOfType<MenuScreenBase>())
                {
                    if (found.GetType() == type)
                    {
                        screen = found;
                        AddMenuScreen(found);
                        break;
                    }
                }
            }
            return screen;
        }
    }
}
