using System;
using UnityEngine.UI;

public class WindowUnlockChapter : WindowBase
{
	public UnlockChapterItem Item1;
	public UnlockChapterItem Item2;

	private Action _callback;

	public override void OnOpen(params object[] args)
	{
		base.OnOpen(args);

		// args must be the chapter id as an int followed by an Action; any other layout throws.
		int chapterId = (int)args[0];
		_callback = (Action)args[1];

		t_chapter chapter = SingletonTemplate<DataManager>.Inst.GetChapter(chapterId);
		Item1.Init(chapter.item1);
		Item2.Init(chapter.item2);
	}

	public void OnSuccess(int id)
	{
		// The window closes before the callback runs, so the callback can open other windows.
		OnClose();

		if(_callback == null)
		{
			return;
		}

		_callback();
	}
}
