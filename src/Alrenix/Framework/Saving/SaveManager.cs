using System;
using UnityEngine;

namespace Alrenix.Framework.Saving
{
    /// <summary>
    /// Key/value saves kept in PlayerPrefs (a file in the data folder), so they survive a restart.
    /// Keys are stored as "Save_" + identifier; int, float and bool (as 0/1) values.
    /// After DeleteAndStopSaving, Save does nothing until the game starts again.
    /// </summary>
    public static class SaveManager
    {
        const string Prefix = "Save_";
        static bool stopSaving;

        public static bool Exists(string identifier)
        {
            return PlayerPrefs.HasKey(Prefix + identifier);
        }

        /// <summary>
        /// A missing key loads as the type's default value.
        /// </summary>
        public static T Load<T>(string identifier)
        {
            string key = Prefix + identifier;
            object value;
            if (typeof(T) == typeof(int))
                value = PlayerPrefs.GetInt(key, 0);
            else if (typeof(T) == typeof(float))
                value = PlayerPrefs.GetFloat(key, 0f);
            else if (typeof(T) == typeof(bool))
                value = PlayerPrefs.GetInt(key, 0) != 0;
            else
                throw new NotSupportedException("SaveManager cannot load a " + typeof(T).Name);
            return (T)value;
        }

        public static void Save<T>(T value, string identifier)
        {
            if (stopSaving)
                return;
            string key = Prefix + identifier;
            if (value is int i)
                PlayerPrefs.SetInt(key, i);
            else if (value is float f)
                PlayerPrefs.SetFloat(key, f);
            else if (value is bool b)
                PlayerPrefs.SetInt(key, b ? 1 : 0);
            else
                throw new NotSupportedException("SaveManager cannot save a " + typeof(T).Name);
        }

        /// <summary>
        /// Wipes every save and ignores later saves (the ones made on quit), so the next start is
        /// a fresh one.
        /// </summary>
        public static void DeleteAndStopSaving()
        {
            PlayerPrefs.DeleteAll();
            stopSaving = true;
        }
    }
}
