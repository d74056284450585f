/*
 * Runs a level as an FSM state. Enter opens the level whose id comes as a boxed int in the first
 * parameter, then subscribes to player deaths. Each death adds one Dead achievement, two AutoAds
 * points and an analytics event. It then runs OnDead on the GameManager, because this class is not
 * a MonoBehaviour. Exit tears the level down and disposes the subscription.
 */
using System.Collections;
using UniRx;
using UnityEngine;

public class GameStateLevel : IFSMState, IDisposableContainer
{
    public string Name => "GameStateLevel";

    DisposableContainer _disposer;
    Coroutine _deadCoroutine;
    public DisposableContainer Disposer => _disposer;

    public void Enter(params object[] param)
    {
        _disposer = new DisposableContainer();

        int lastSelectedLevel = (int)param[0];

        SingletonTemplate<LevelManager>.Inst.EnterLevel(lastSelectedLevel);

        var deadSubscription = SingletonTemplate<EventAggregator>.Inst.GetEvent<OnPlayerDead>().Subscribe((OnPlayerDead _) =>
        {
            _deadCoroutine = SingletonBehaviour<GameManager>.Inst.StartCoroutine(OnDead());
            SingletonTemplate<AchievementManager>.Inst.AddValue(AchievementType.Dead, 1);
            SingletonTemplate<AutoAds>.Inst.AddScore(2);
            SingletonTemplate<AnalyticsManager>.Inst.Dead(SingletonTemplate<LevelManager>.Inst.GetLevelId());
        });
        deadSubscription.DisposeWith(this);
    }

    public void Exit()
    {
        SingletonTemplate<HintPlayer>.Inst.Stop();
        SingletonTemplate<WindowManager>.Inst.CloseAll();
        SingletonTemplate<LevelManager>.Inst.ExitLevel();
        // Disposing here ends the death subscription, so deaths after Exit start no reset.
        _disposer.Dispose();
        // A death's pending reset ends with the level.
        if (_deadCoroutine != null)
        {
            SingletonBehaviour<GameManager>.Inst.StopCoroutine(_deadCoroutine);
        }
        Time.timeScale = 1;
    }

    IEnumerator OnDead()
    {
        SingletonTemplate<LevelManager>.Inst.HideCurrentWindow();

        Player.Main.FSM.Switch("Die");
        Player.Main.Attractor.Rgbd2D.velocity = Vector2.zero;
        Player.Main.Attractor.enabled = false;
        Player.Main.enabled = false;
        // The player stays frozen in its "Die" state for three seconds before the level resets.
        yield return new WaitForSeconds(3f);

        SingletonTemplate<LevelManager>.Inst.ResetLevel();
    }
}
