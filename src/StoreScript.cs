/*
 * CallJavaCode calls RefreshValues after crediting points; here its body is empty.
 */
using UnityEngine;

public class StoreScript {
	public void RefreshValues() {}
}
