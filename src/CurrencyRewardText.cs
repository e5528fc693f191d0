/*
 * Shows a plus-amount currency reward popup with its tweens and particles. Each earned challenge
 * reward arrives as an event carrying a Reward, and that Reward's value becomes the amount shown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Alrenix.Framework.Events;
using Alrenix.Framework.Rewards;

public class CurrencyRewardText : MonoBehaviour {

    /// <summary>
    /// Set in Awake; if several instances exist, the last one to wake wins.
    /// </summary>
    public static CurrencyRewardText Instance;
    public Text currencyReward;
    public GameObject content;

    private void Awake()
    {
        Instance = this;
        // Challenge rewards wait in their queue until the main menu opens after the run.
        GameEventManager.Instance.Subscribe("ChallengeRewardEarned", OnRewardEarned);
        GameEventManager.Instance.Subscribe("OnMenuOpened", OnMenuOpened);
    }

    void OnRewardEarned(object sender, GameEventArgs args)
    {
        SetCurrency(((Reward)args.GetArg(0)).GetValue());
    }

    void OnMenuOpened(object sender, GameEventArgs args)
    {
        GameEventManager.Instance.DequeueAll("ChallengeRewardEarned");
    }

    public void SetCurrency(int amount) {

        content.SetActive(true);
        // An amount of 25 reads "+25".
        currencyReward.text = "+" + amount;

        // Content is activated first because GetComponentsInChildren skips inactive objects by
        // default. Restarting each tween replays the popup even if it is still running.
        DOTweenAnimation[] anims = GetComponentsInChildren<DOTweenAnimation>();
        foreach (DOTweenAnimation dot in anims)
        {
            dot.DORestart(false);
        }

        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem particle in particles)
        {
            particle.Play();
        }

    }

	// Update is called once per frame
	void Update () {
		
	}
}
