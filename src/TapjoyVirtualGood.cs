/*
 * A mutable value type of public fields that describe one virtual good; attributes is an untyped
 * ArrayList.
 */
using System.Collections;

public struct TapjoyVirtualGood {
	public string 		name;
	public string 		type;
	public string 		storeItemID;
	public string	 	description;
	public int 			price;
	public string	 	dataURL;
	public	string	 	imageURL;
	public int 			owned;
	public string	 	thumbURL;
	public string		productID;
	public ArrayList	attributes;
}
