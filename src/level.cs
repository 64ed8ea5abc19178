/*
 * Holds a level id together with its raw byte data.
 */
using UnityEngine;

public class Level {

    public Level(int id, byte[] bytes)
    {
        this.Id = id;
        this.Bytes = bytes;
    }

    public int Id { get; private set;}
    public byte[] Bytes { get; private set; }
}
