// Stand-in for the EZ GUI package's text, sprite and button controls. A tap invokes the button's
// method on its script, as EZ GUI does.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string Text = "";
}

public class PackedSprite : MonoBehaviour
{
	public bool Managed = true;

	/// <summary>
	/// The animation playing, kept for the player to show.
	/// </summary>
	public string Animation { get; private set; }

	public void PlayAnim(string name) { Animation = name; }
}

public class UIButton : MonoBehaviour
{
	public float width = 2;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke;

	public virtual void Tap()
	{
		Engine.Call(scriptWithMethodToInvoke, methodToInvoke);
	}
}

public class UIStateToggleBtn : UIButton
{
	public string StateName { get; private set; }

	public void SetToggleState(string stateName) { StateName = stateName; }

	public override void Tap()
	{
		StateName = StateName == "on" ? "off" : "on";
		base.Tap();
	}
}
