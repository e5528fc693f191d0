/*
 * Keeps per-player launch and game counts in PlayerPrefs, records when the GDPR applicability
 * callback has answered, and reports which A/B test option a player is in. AwakeSingleton bumps
 * the launch count as soon as the singleton wakes. Start then asks for GDPR applicability, and the
 * callback raises a flag that OnGameStarted checks. GetPlayerTestGroup reads the test settings
 * first and falls back to a stored PlayerPrefs string. TestRandom runs an offline simulation of
 * cohort assignment and only logs the counts it gets.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;
using Alrenix.Framework.Utility;
using Newtonsoft.Json;

/**
 * Controls the game access of A/B Test variations on implements players in segmented cohorts
 */
public class SplitTestManager : Singleton <SplitTestManager> {
	public SplitTestSettings settings;

	private const string PrefsLaunchCount = "VoodooSauce_AppLaunchCount";
	private const string PrefsCohort = "VoodooSauce_Cohort"; //Flags players already tracked on Cohorts for reporting
	private const string AbTestPropertyName = "AB Test";

	private const string FirstAppVersionPropertyName = "First Time App Version";
	private const string PrefsMixpanelPeopleTracked = "VoodooSauce_MixpanelPeopleTracked";

	private const string AppStartedEventName = "App Launched First Time";

	public const string NotInTestGroup = "NotInTestGroup";


	private const string PrefsGameCount = "VoodooSauce_GameCount";
	private const string GamePlayedEventName = "Game Played";

	/// <summary>
	/// Becomes true once the GDPR callback runs, whatever value it reports, and stays true.
	/// </summary>
	private bool IsGDPRInitialized;

	private void Start(){
		VoodooSauce.RequestGdprApplicability (OnGdprResult);
	}

	void OnGdprResult(bool enabled){
		IsGDPRInitialized = true;
	}

	internal void OnGameStarted(){
		// The game count goes up on every call, whether or not the player has a cohort.
		PlayerPrefs.SetInt (PrefsGameCount, PlayerPrefs.GetInt (PrefsGameCount, 0) + 1);

		if (PlayerIsInACohort() && IsGDPRInitialized) {
		}
	}

	internal void OnGameFinished(bool levelComplete, float score){

	}

	protected override void AwakeSingleton(){
		OnApplicationStarted ();
	}

	internal void OnApplicationStarted(){
		// On first launch the key is missing, so the count reads 0 and is stored as 1.
		int launchCount = PlayerPrefs.GetInt (PrefsLaunchCount, 0) + 1;
		PlayerPrefs.SetInt (PrefsLaunchCount, launchCount);
	}

	private void TestRandom(float usersPercent, float usersPercentPerCohort, float usersPercentForPeople){
		foreach (var test in settings.splitTests) {
			var options = test.GetEventOptions();
			foreach (var option in options) {
				Debug.Log ("Group option:" + option);
			}
		}

		var testResults = new Dictionary<string, int>();

		// Example with usersPercent 0.2 and usersPercentPerCohort 0.1: a draw of 0.25 lands in the
		// first option of the first shuffled test, because 0.25 < 0.2 + 1*0.1. With only three
		// options, a draw of 0.9 passes every threshold up to 0.5 and is counted nowhere.
		for (int i = 0; i < 500000; i++) {
			//Role for users without cohorts
			var rand = UnityEngine.Random.value;

			//Mix split tests order
			settings.splitTests.Shuffle();

			// Counts options across all tests in shuffled order, so thresholds keep rising from
			// one test to the next.
			var cohorts = 0;
			if (rand < usersPercent) {
				if(testResults.ContainsKey("Control")){
					testResults["Control"] = testResults["Control"] + 1;
				}else
					testResults.Add("Control", 1);
			} else {
				var isSelected = false;

				//Assign to test cohorts
				foreach (var test in settings.splitTests) {
					// Tests with a forced setGroup take no simulated players.
					if(test.setGroup == 0){
						var options = test.GetEventOptions();
						for(int o = 0; o < options.Count; o++){
							cohorts++;
							if(rand < usersPercent + cohorts * usersPercentPerCohort){
								isSelected = true;

								if(!testResults.ContainsKey(options[o])){
									testResults.Add(options[o], 1);
								}else{
									testResults[options[o]] = testResults[options[o]] + 1;
								}
								// Stops at the first matching option, and the check below then
								// leaves the test loop too.
								break;
							}
						}
						if(isSelected)
							break;
					}
				}
			}
		}

		// Draws that matched no group are left out of this total, so it can be below 500000.
		var total = 0;
		foreach (var key in testResults.Keys) {
			total += testResults[key];
			Debug.Log ("Players in group:" + key + " :" + testResults[key]);
		}
		Debug.Log ("Total players:" + total + " total percentage:" + testResults.Keys.Count * usersPercent);
	}

	//Public functions================
	public bool PlayerIsInACohort(){
		// Cohort membership means only that the key exists; its value is not read.
		return PlayerPrefs.HasKey (PrefsCohort);
	}

	public bool PlayerPeopleIsTrackedOnMixpanel(){
		return PlayerPrefs.HasKey (PrefsMixpanelPeopleTracked);
	}

	public string GetPlayerTestGroup(string testName){
		var splitTest = settings.GetSplitTestByName (testName);
		if (splitTest == null)
			return NotInTestGroup;
		else if (splitTest.setGroup != 0) {
			// A nonzero setGroup forces that option for every player. It counts from one, as
			// SplitTestComponent reads it, so setGroup 1 is options[0].
			return splitTest.options[splitTest.setGroup - 1];
		}else{
			// The stored key is "AB Test " plus the test name; if it is absent, no option was ever
			// stored.
			if(!PlayerPrefs.HasKey(AbTestPropertyName + " " + testName))
				return NotInTestGroup;
			return PlayerPrefs.GetString(AbTestPropertyName + " " + testName);
		}
	}
}
