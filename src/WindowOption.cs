/*
 * Runs the options window: music and sound toggles, language toggles, links and a data reset. Init
 * wires everything once. The music and sound toggles mirror SoundManager's flags, and each has a
 * label filled from the cached on and off strings. Selecting a language toggle switches
 * ConfigManager's language and reloads those strings.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WindowOption : WindowBase
{
    public Toggle ToggleMusic;
    public Toggle ToggleSound;
    public Text MusicIsOn;
    public Text SoundIsOn;
    public Transform LanguageRoot;

    private string _onStr;
    private string _offStr;

    public override void Init()
    {
        base.Init();

        var toggles = LanguageRoot.GetComponentsInChildren<UIToggle>();
        // The toggle chosen at start is matched by enumeration index, but a change uses the
        // sibling index. The two agree when every UIToggle is a direct child of LanguageRoot, in
        // order.
        for (int i = 0; i < toggles.Length; i++)
        {
            var toggle = toggles[i];
            if (i == (int)SingletonTemplate<ConfigManager>.Inst.CurLanguageType)
            {
                // isOn is set before the listener is added, so the initial selection does not call
                // ChangeLanguage.
                toggle.isOn = true;
            }

            toggle.onValueChanged.AddListener(isOn =>
            {
                if (isOn)
                {
                    SingletonTemplate<ConfigManager>.Inst.ChangeLanguage((ConfigManager.LanguageType)toggle.transform.GetSiblingIndex());
                    _onStr = SingletonTemplate<ConfigManager>.Inst.GetLanguage(3005);
                    _offStr = SingletonTemplate<ConfigManager>.Inst.GetLanguage(3006);
                    MusicIsOn.text = ToggleMusic.isOn ? _onStr : _offStr;
                    SoundIsOn.text = ToggleSound.isOn ? _onStr : _offStr;
                }
            });
        }

        // The on and off labels are read here and again after a language change.
        _onStr = SingletonTemplate<ConfigManager>.Inst.GetLanguage(3005);
        _offStr = SingletonTemplate<ConfigManager>.Inst.GetLanguage(3006);
        // The toggles are set before their listeners are added, so loading the saved state does
        // not write back to SoundManager.
        ToggleMusic.isOn = SingletonTemplate<SoundManager>.Inst.MusicOn;
        ToggleSound.isOn = SingletonTemplate<SoundManager>.Inst.SoundOn;
        MusicIsOn.text = SingletonTemplate<SoundManager>.Inst.MusicOn ? _onStr : _offStr;
        SoundIsOn.text = SingletonTemplate<SoundManager>.Inst.SoundOn ? _onStr : _offStr;
        ToggleMusic.onValueChanged.AddListener(OnToggleMusic);
        ToggleSound.onValueChanged.AddListener(OnToggleSound);

        _playOpenSound = 8;
    }

    public void OnToggleMusic(bool isOn)
    {
        MusicIsOn.text = isOn ? _onStr : _offStr;
        SingletonTemplate<SoundManager>.Inst.MusicOn = isOn;
    }

    public void OnToggleSound(bool isOn)
    {
        SoundIsOn.text = isOn ? _onStr : _offStr;
        SingletonTemplate<SoundManager>.Inst.SoundOn = isOn;
    }

    public void OnButtonAboutClick()
    {
        SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowAbout", UILayer.Popup);
    }

    public void OnButtonFacebookClick()
    {
        Application.OpenURL("https://www.facebook.com/ExampleGamePage/");
    }

    public void OnButtonMoreGamesClick()
    {
        SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowMoreGames", UILayer.Popup);
    }

    public void OnButtonGradeClick()
    {
        Application.OpenURL("https://www.taptap.com/app/68507/topic");
    }

    public void OnButtonDeleteClick()
    {
        // Asks for confirmation with message id 3011. On yes it clears the shop, chapter,
        // achievement and player managers, closes every window, returns to GameStateMain and
        // reopens WindowMain.
        SingletonTemplate<WindowManager>.Inst.MessageBox(3011, isSure =>
        {
            if (isSure)
            {
                SingletonTemplate<ShopManager>.Inst.Clear();
                SingletonTemplate<ChapterManager>.Inst.Clear();
                SingletonTemplate<AchievementManager>.Inst.Clear();
                SingletonTemplate<PlayerManager>.Inst.Clear();
                SingletonTemplate<WindowManager>.Inst.CloseAll();
                SingletonBehaviour<GameManager>.Inst.FSM.Switch("GameStateMain");

                SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowMain", UILayer.Popup);
            }
        }, true);
    }
}
