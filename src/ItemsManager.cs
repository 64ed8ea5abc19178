/*
 * Holds one Item per ItemType, built at construction for Stars and NoAds, each with empty price
 * and quantity lists and a start quantity of 0.
 */
using System.Collections.Generic;

public class ItemsManager
{
    public ItemsManager()
    {
        RegisterItems();
    }

    private IDictionary<ItemType, Item> Items { get; set; }

    private void RegisterItems()
    {
        Items = new Dictionary<ItemType, Item>();
        Items[ItemType.Stars] = new Item(Constants.VirtualItemId(ItemType.Stars), ItemType.Stars, Strings.Get(StringsKeys.CoinDisplayName), new float[] { }, new int[] { }, 0);
        Items[ItemType.NoAds] = new Item(Constants.VirtualItemId(ItemType.NoAds), ItemType.NoAds, "NoAds", new float[] { }, new int[] { }, 0);
    }

    public Item GetItem(ItemType itemType)
    {
        // Any other ItemType throws KeyNotFoundException here, as it does in the indexer.
        return Items[itemType];
    }

    public Item this[ItemType itemType]
    {
        get
        {
            return Items[itemType];
        }
    }
}
