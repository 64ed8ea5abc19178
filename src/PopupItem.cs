/*
 * Holds what one popup shows: a title, content, up to three buttons each with a label and an
 * action, and an action for closing. A button's label is looked up through Strings only when its
 * action is non-null, so a button with a null action also has a null label. The two shorter
 * constructors forward to the full one: one fills left and right, the other only center. Both pass
 * StringsKeys.Free as a key that is never looked up for the empty slots.
 */
using System;

public class PopupItem 
{
	public PopupItem (string title, string content, StringsKeys leftLabel, Action leftAction, StringsKeys centerLabel, Action centerAction, StringsKeys rightLabel, Action rightAction, Action closedAction)
	{
		Title = title;
		Content = content;

		LeftAction = leftAction;
		
		if (LeftAction != null)
			LeftLabel = Strings.Get(leftLabel);

		CenterAction = centerAction;

		if (CenterAction != null)
			CenterLabel = Strings.Get(centerLabel);

		RightAction = rightAction;

		if (rightAction != null)
			RightLabel = Strings.Get(rightLabel);
		
		ClosedAction = closedAction;
	}

	public PopupItem (string title, string content, StringsKeys leftLabel, Action leftAction, StringsKeys rightLabel, Action rightAction, Action closedAction) : this (title, content, leftLabel, leftAction, StringsKeys.Free, null, rightLabel, rightAction, closedAction) {}

	public PopupItem (string title, string content, StringsKeys centerLabel, Action centerAction, Action closedAction) : this (title, content, StringsKeys.Free, null, centerLabel, centerAction, StringsKeys.Free, null, closedAction) {}

	public string Title
	{
		get;
		private set;
	}
	
	public string Content
	{
		get;
		private set;
	}
	
	public string LeftLabel
	{
		get;
		private set;
	}

	public string CenterLabel
	{
		get;
		private set;
	}
	
	public string RightLabel
	{
		get;
		private set;
	}

	public Action LeftAction
	{
		get;
		private set;
	}

	public Action CenterAction
	{
		get;
		private set;
	}
	
	public Action RightAction
	{
		get;
		private set;
	}
	
	public Action ClosedAction
	{
		get;
		private set;
	}
}
