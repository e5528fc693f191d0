// Stand-in for I2 Localization (I2.Loc): LocalizationManager looks terms up in a table the host fills
// (a term without a translation stands for itself); Localize writes its term's translation to the Text on its
// GameObject each time it is enabled and when its term is set, after letting that GameObject's components edit
// it through OnModifyLocalization (MainTranslation).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static readonly Dictionary<string, string> Terms = new Dictionary<string, string>();

        public static string GetTermTranslation(string Term)
        {
            return Term != null && Terms.TryGetValue(Term, out string s) ? s : Term;
        }
    }

    public class Localize : MonoBehaviour
    {
        // The translation being applied; OnModifyLocalization handlers may rewrite it.
        public static string MainTranslation;

        public string Term;

        void OnEnable()
        {
            if (!string.IsNullOrEmpty(Term))
                OnLocalize();
        }

        public void SetTerm(string primary)
        {
            Term = primary;
            OnLocalize();
        }

        public string GetMainTargetsText()
        {
            Text text = GetComponent<Text>();
            return text != null ? text.text : "";
        }

        void OnLocalize()
        {
            MainTranslation = LocalizationManager.GetTermTranslation(Term);
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                Messages.Send(mb, "OnModifyLocalization");
            Text text = GetComponent<Text>();
            if (text != null)
                text.text = MainTranslation;
        }
    }
}
