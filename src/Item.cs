/*
 * Countable player item whose quantity persists in PlayerPrefs under its Id; each change reads the
 * stored value, adjusts it and saves at once.
 */
using UnityEngine;
using System.Collections.Generic;

using PlayerPrefs = UnityEngine.PlayerPrefs;

public class Item
{
    private int StartQuantity { get; set; }

    public Item(string id, ItemType itemType, string name, IList<float> prices, IList<int> quantities, int startQuantity)
    {
        Id = id;
        ItemType = itemType;
        Name = name;
        Prices = prices;
        Quantities = quantities;
        StartQuantity = startQuantity;

        // A missing key yields StartQuantity, so a new item starts with that amount.
        Quantity = PlayerPrefs.GetInt(Id, StartQuantity);
    }

    public string Id { get; private set; }

    public ItemType ItemType { get; private set; }

    public string Name { get; private set; }

    public IList<int> PriceByPoints { get; private set; }

    public int Quantity { get; private set; }

    public IList<float> Prices { get; private set; }

    public IList<int> Quantities { get; private set; }

    public void Add(int quantity)
    {
        // Rereading first makes the stored value, not the cached Quantity, the base for the
        // change.
        Quantity = PlayerPrefs.GetInt(Id, StartQuantity);
        Quantity += quantity;
        PlayerPrefs.SetInt(Id, Quantity);
        PlayerPrefs.Save();
    }

    public bool Use(int quantity)
    {
        Quantity = PlayerPrefs.GetInt(Id, StartQuantity);
        // Too little stock returns false and saves nothing; e.g. with 100 stored, Use(250) is
        // false and Use(40) stores 60.
        if (Quantity < quantity)
        {
            return false;
        }

        Quantity -= quantity;
        PlayerPrefs.SetInt(Id, Quantity);
        PlayerPrefs.Save();
        return true;
    }
}
