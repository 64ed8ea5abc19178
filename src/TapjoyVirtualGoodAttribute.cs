/// <summary>
/// A plain pair of two string fields, type and value.
/// </summary>
public struct TapjoyVirtualGoodAttribute {
	public string type;
	public string value;
}
