/*
 * A UI marker that follows the player and loops a sound while enabled. Clicking it opens
 * WindowHint with the current level's player hint and plays a click sound. It also destroys the
 * marker, and the looping sound stops through OnDisable.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerHint : ComponentBase, IUpdate, IPointerClickHandler
{
    AudioSource _loopingAudioSource;
    void OnEnable()
    {
        _loopingAudioSource = SingletonTemplate<SoundManager>.Inst.PlaySound((int)SOUND_EFFECT.PLAYER_HINT, true);
    }

    void OnDisable()
    {
        if(_loopingAudioSource != null)
            _loopingAudioSource.Stop();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        int id = SingletonTemplate<LevelManager>.Inst.GetLevelId();
        t_level level = SingletonTemplate<DataManager>.Inst.GetLevel(id);
        SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowHint", UILayer.Popup, level.player_hint);
        Destroy(this.gameObject);
        SingletonTemplate<SoundManager>.Inst.PlaySound((int)SOUND_EFFECT.CLICK, false);
    }

    public void OnUpdate()
    {
        if(Player.Main == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        // The player's world position is turned into screen space with the main camera, then back
        // into world space with the UI camera, so the marker sits over the player.
        Vector3 player_pos = Camera.main.WorldToScreenPoint(Player.Main.transform.position);
        player_pos = SingletonTemplate<UIManager>.Inst.UICamera.ScreenToWorldPoint(player_pos);
        this.transform.position = player_pos;
        this.gameObject.SetActive(true);
    }
}
