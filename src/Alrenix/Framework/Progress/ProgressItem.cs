/*
 * Base for Unity components that report a progress fraction and add themselves to the
 * ProgressManager singleton at Start.
 */
using UnityEngine;

namespace Alrenix.Framework.Progress
{
    public abstract class ProgressItem : MonoBehaviour
    {
        [HideInInspector] public bool Enabled = true;
        [HideInInspector] public int SortPriority;
        public string ID = "(Unnamed progress item)";

        public abstract string GetName { get; }
        /// <summary>
        /// Calls GetProgress on every read; nothing is cached.
        /// </summary>
        public ProgressFraction Progress
        {
            get
            {
                return GetProgress();
            }
        }

        /// <summary>
        /// OnStart runs before the Enabled check, so a subclass can clear Enabled there to avoid
        /// registration.
        /// </summary>
        private void Start()
        {
            // Native start
            OnStart();

            // Add if enabled
            if(Enabled)
                ProgressManager.Instance.AddProgressItem(this);
        }

        protected virtual void OnStart() { }
        protected abstract ProgressFraction GetProgress();
    }
}
