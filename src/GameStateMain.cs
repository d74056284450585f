/*
 * Drives the main menu state. Enter plays the main music and, when given a parameter, opens the
 * window it names as a popup. With no parameter and zero stars collected, WindowFilm opens with a
 * callback that opens WindowMain. Otherwise WindowMain opens directly. Exit closes every window
 * and frees unused assets.
 */
using UnityEngine;

public class GameStateMain : IFSMState
{
    public string Name => "GameStateMain";

    public void Enter(params object[] param)
    {
        SingletonTemplate<SoundManager>.Inst.PlayMusic((int)SOUND_MUSIC.MAIN);
        if (param.Length > 0)
        {
            string windowName = (string)param[0];
            SingletonTemplate<WindowManager>.Inst.OpenWindow(windowName, UILayer.Popup);
        }
        else
        {
            int num_star = SingletonTemplate<ChapterManager>.Inst.GetAllStar();
            if (num_star == 0)
            {
                SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowFilm", UILayer.Popup,
                    new System.Action(()=> {
                        SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowMain", UILayer.Popup);
                    }));
            }
            else
            {
                SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowMain", UILayer.Popup);
            }
        }
    }

    public void Exit()
    {
        SingletonTemplate<WindowManager>.Inst.CloseAll();
        Resources.UnloadUnusedAssets();
    }
}
