/*
 * On Start, puts the localized text for _key into this object's SpriteText.
 */
using UnityEngine;

public class AutoSetString : MonoBehaviour {

	public StringsKeys _key;

	void Start () {
		GetComponent<SpriteText>().Text = Strings.Get(_key);
	}
}
