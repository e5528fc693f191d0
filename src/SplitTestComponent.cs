/*
 * Chooses and invokes one UnityEvent for a named split test. "Finished" invokes finalEvent only.
 * Otherwise a positive group forced in settings picks the event. Failing that, a group saved in
 * PlayerPrefs is looked up in eventNames to pick the event at the same index, with events[0] as
 * the control fallback. GetTestNames and GetTestOptions list the choosable names and options.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class SplitTestComponent : MonoBehaviour {
    /// <summary>
    /// PlayerPrefs keys are this prefix, a space and the test name, such as "AB Test Foo".
    /// </summary>
    [SerializeField] private const string AbTestPropertyName = "AB Test";

    public bool invokeOnStart;
    public SplitTestSettings settings;
    public string testName;
    /// <summary>
    /// Parallel to events: a group name's index here selects the event at that index, and events[0]
    /// is the control.
    /// </summary>
    public List<string> eventNames = new List<string>();
    public List<UnityEvent> events = new List<UnityEvent>();
    public UnityEvent finalEvent;

    // Use this for initialization
    void Start() {
        if (invokeOnStart) {
            InvokeSplitTestEvents();
        }
    }
    public void SetFinalEvent(UnityEvent finalEvent) {
        // Makes InvokeSplitTestEvents call only finalEvent.
        testName = "Finished";
        this.finalEvent = finalEvent;
        Debug.Log("Setting final event " + testName);
    }
    public string[] GetTestNames() {
        // Indices 0 and 1 hold the pseudo-names, so three tests give five entries.
        string[] testNames = new string[settings.splitTests.Count + 2];
        testNames[0] = "Disabled";
        testNames[1] = "Finished";
        int i = 2;
        foreach (SplitTestSettings.SplitTest splitTest in settings.splitTests) {
            testNames[i] = splitTest.name;
            i++;
        }
        return testNames;
    }
    public string[] GetTestOptions (string testName) {
        if (testName.Equals("Disabled") || testName.Equals("Finished")) {
            return null;
        }
        foreach (SplitTestSettings.SplitTest test in settings.splitTests) {
            if (test.name.Equals(testName)) {
                return test.options.ToArray();
            }
        }
        // Searched after active tests, so an active test with the same name wins.
        foreach(SplitTestSettings.SplitTest test in settings.finishedSplitTests) {
            if (test.name.Equals(testName)) {
                return test.options.ToArray();
            }
        }
        return null;
    }
    public void InvokeSplitTestEvents() {
        if (testName.Equals("Finished")) {
            finalEvent.Invoke();
            return;
        }
        Debug.Log("SplitTest: Starting CallFunction, for test:" + testName +" settings:"+settings);
        int setGroup = settings.GetSplitTestByName(testName).setGroup;
        // setGroup is one-based, and zero or less means not forced. For example, setGroup 2
        // invokes events[1].
        if (setGroup > 0) {
            Debug.Log("SplitTest: Calling function, option set in settings, group:" + (setGroup - 1));
            events[setGroup-1].Invoke();
        }
        else {
            string testGroup = PlayerPrefs.GetString(AbTestPropertyName + " " + testName);
            // No saved group means the player gets the control event.
            if (testGroup == null || testGroup == string.Empty) {
                Debug.Log("SplitTest: Calling function, Player not in test group, calling control function: 0");
                events[0].Invoke();
            }
            else {
                Debug.Log("SplitTest: Calling function, Player in test group, calling function of group:" + testGroup);
                if (eventNames.Contains(testGroup)) {
                    events[eventNames.IndexOf(testGroup)].Invoke();
                }
                else {
                    events[0].Invoke();
                    Debug.Log("SplitTest: Saved group:" + testGroup + " no longer in SplitTestSettings, using control function: 0");
                }
            }
        }
    }
}
