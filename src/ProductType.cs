/// <summary>
/// Two members with implicit values: Freemium is 0, Paymium is 1.
/// </summary>
public enum ProductType {
	Freemium,
	Paymium
}
