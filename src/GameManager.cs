/*
 * Boots the game when its singleton component wakes. It sets up crash reporting and payment, fixes
 * the frame rate, loads config data, initializes each manager and then builds the state machine.
 * The main state is entered only when EventKernelLoad is published, which switches FSM to
 * GameStateMain.
 */
using System;
using UniRx;
using UnityEngine;

public class GameManager : SingletonBehaviour<GameManager>
{
    public FSMSystem<GameManager> FSM;

    protected override void Awake() {
        base.Awake();
        
        // Init runs before the subscription, so FSM exists when the load event switches state.
        Init();
        
        EventAggregator.Inst.GetEvent<EventKernelLoad>().Subscribe((_) => {
            FSM.Switch("GameStateMain");
        });
    }
    
    private void Init() {
        InitBugly();
        InitPay();

        Application.targetFrameRate = 60;
        DataManager.Inst.LoadAll();
        
        ADSManager.Inst.Init();
        ShareManager.Inst.Init();
        ChapterManager.Inst.Load();
        ShopManager.Inst.Init();
        IAPManager.Inst.Init();
        AchievementManager.Inst.Load();
        SoundManager.Inst.Init();
        NotificationManager.Inst.Init();
        PlayerManager.Inst.Init();
        AutoAds.Inst.Init();
        StarGift.Inst.Init();
        HintPlayer.Inst.Load();
        // Placed after PlayerManager.Init, whose saved language it reads.
        ConfigManager.Inst.Init();
        AnalyticsManager.Inst.Init();
        PayOrderManager.Inst.Init();
        
        
        
        AddStates();
        EcsSystemManager.Inst.Init();
    }

    private void AddStates() {
        IFSMState[] states = {
            new GameStateLevel(),
            new GameStateMain(),
        };
        FSM = new FSMSystem<GameManager>(states);
    }

    private void InitBugly() {
        BuglyAgent.ConfigDebugMode(false);
        BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
    }

    private void InitPay() {
        WeChatPay.Inst.Init();
    }
}
