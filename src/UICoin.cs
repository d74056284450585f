/*
 * Shows the coin total while enabled. OnEnable reads the current amount and subscribes to
 * OnCoinChanged, and OnDisable disposes that subscription and hides the gain label.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class UICoin : ComponentBase
{
    public Text Coin;
    public Text Gain;
    private int _current;
    private System.IDisposable _disposable;

    private void OnEnable()
    {
        _current = SingletonTemplate<ShopManager>.Inst.GetCoin();
        Coin.text = _current.ToString();
        _disposable = SingletonTemplate<EventAggregator>.Inst.GetEvent<OnCoinChanged>().Subscribe(evt =>
        {
            // Only increases show the gain label: going from 50 to 80 shows "+30", while a drop
            // just updates the total.
            if(Gain != null && evt.Coin > _current)
            {
                Gain.text = "+" + (evt.Coin - _current);
                Gain.gameObject.SetActive(true);
            }
            _current = evt.Coin;            
            Coin.text = _current.ToString();
        });
    }

    private void OnDisable()
    {        
        _disposable.Dispose();
        if(Gain != null)
        {
            Gain.gameObject.SetActive(false);
        }
    }
}
