/*
 * Shows the levels of the current chapter as clickable cells. WindowLevelChoose.Refresh reads the
 * chapter, shows its collected and total stars, and fills one pooled UILevelChooseItem per level
 * id. Clicking a cell switches the GameManager state machine to GameStateLevel with that cell's
 * level id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UILevelChooseItem : ComponentBase, IPointerClickHandler
{
    public Image Background;
    public Text Index;
    public Image[] Stars;

    /// <summary>
    /// Set by Init and used by the click handler.
    /// </summary>
    private int _levelId;

    public void Init(int levelId, int index, string sprite)
    {
        _levelId = levelId;

        Background.sprite = Resources.Load<Sprite>($"Sprite/{sprite}");

        // The first starCount star images are shown and the rest hidden.
        int starCount = SingletonTemplate<ChapterManager>.Inst.GetLevelStar(levelId);
        for (var i = 0; i < Stars.Length; i++)
        {
            GameObject star = Stars[i].gameObject;
            if (i < starCount)
            {
                star.SetActive(true);
            }
            else
            {
                star.SetActive(false);
            }
        }

        // The label is the 1-based position, so index 0 shows "1".
        Index.text = (index + 1).ToString();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SingletonBehaviour<GameManager>.Inst.FSM.Switch("GameStateLevel", _levelId);
    }
}

public class WindowLevelChoose : WindowBase
{
    public Text StarCount;
    public Text ChapterName;
    public Image Star;
    public UILevelChooseItem Item;

    private List<UILevelChooseItem> _itemList = new List<UILevelChooseItem>();

    public override void OnOpen(params object[] args)
    {
        base.OnOpen(args);

        Refresh();

        SingletonTemplate<ScreenManager>.Inst.SwitchAnimation(false, null);
    }

    public void OnButtonCloseClick()
    {
        // This window closes before the chapter choice opens.
        OnClose();

        SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowChapterChoose", UILayer.Popup);
    }

    private void Refresh()
    {
        var chapter = SingletonTemplate<DataManager>.Inst.GetChapter(SingletonTemplate<ChapterManager>.Inst.CurrentChapterId);

        SingletonTemplate<ChapterManager>.Inst.GetChapterStarCount(SingletonTemplate<ChapterManager>.Inst.CurrentChapterId, out int count, out int total);
        StarCount.text = $"{count}/{total}";
        // The star icon is dimmed to half alpha until every star in the chapter is collected.
        Star.color = Color.white;
        if (count < total)
        {
            Star.color = new Color(1, 1, 1, 0.5f);
        }

        ChapterName.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(chapter.name);
        int length = chapter.level.Count;
        for (int i = 0; i < length; i++)
        {
            int levelId = chapter.level[i];
            // Cell i is reused when it exists and created otherwise.
            var item = GetItem(i);
            item.Init(levelId, i, chapter.icon);
        }
        // For example, with 12 pooled cells and an 8-level chapter, cells 8 to 11 are hidden.
        for (int i = length; i < _itemList.Count; i++)
        {
            _itemList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The pool only grows; Refresh hides the cells past the current chapter's level count.
    /// </summary>
    private UILevelChooseItem GetItem(int index)
    {
        if (index >= _itemList.Count)
        {
            var cell = Instantiate(Item);
            // Clones sit beside the template under its parent. Passing false keeps the clone's
            // local layout values.
            cell.transform.SetParent(Item.transform.parent, false);
            cell.gameObject.SetActive(true);
            _itemList.Add(cell);
        }

        var item = _itemList[index];
        item.gameObject.SetActive(true);

        return item;
    }
}
