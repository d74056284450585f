/*
 * Keeps a running score. PlayVideo buys reward prop 607 for a three-star win and 605 otherwise.
 * Only on success does it run the callback and then wnd.TVGoldToText.
 */
using System;
using Config;

public class VictoryTV : SingletonTemplate<VictoryTV>
{
    int currentScore = 0;
    float _cooldown  = 0;

    public void AddScore(int score)
    {
        this.currentScore += score;
    }

    public int GetScore()
    {
        return this.currentScore;
    }

    public void PlayVideo(int star, WindowVictory wnd, Action callback = null)
    {
        int rewardId = (star == 3)? 607: 605;

        SingletonTemplate<ShopManager>.Inst.BuyProp(rewardId, (bool success) => 
        {
            if(success)
            {
                if(callback != null)
                    callback();
                wnd.TVGoldToText();
            }
        });
        // The score resets once BuyProp returns, whether or not the purchase succeeded.
        currentScore = 0;
    }
}
