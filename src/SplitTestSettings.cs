using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The A/B tests: the running ones and the finished ones. In each test, options[0] is the control
/// group and the others are the groups players are put in; a setGroup other than 0 forces one
/// group for every player.
/// </summary>
public class SplitTestSettings : ScriptableObject
{
    [System.Serializable]
    public class SplitTest
    {
        public string name;
        public List<string> options = new List<string>();
        public int setGroup;

        /// <summary>
        /// The options that form test groups: every option after the control one.
        /// </summary>
        public List<string> GetEventOptions()
        {
            return options.Count > 1 ? options.GetRange(1, options.Count - 1) : new List<string>();
        }
    }

    public List<SplitTest> splitTests = new List<SplitTest>();
    public List<SplitTest> finishedSplitTests = new List<SplitTest>();

    /// <summary>
    /// The running test with that name, or null.
    /// </summary>
    public SplitTest GetSplitTestByName(string testName)
    {
        return splitTests.Find(t => t.name == testName);
    }
}
