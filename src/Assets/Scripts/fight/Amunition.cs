/*
 * Loads five body-part textures from Resources under the given folder path; a name with no asset
 * behind it leaves that field null.
 */
using UnityEngine;

public class Amunition
{
    public Texture2D arms;
    public Texture2D head;
    public Texture2D shoulders;
    public Texture2D body;
    public Texture2D legs;

    public Amunition(string path)
    {
        arms = (Texture2D)Resources.Load(path + "/arms");
        head = (Texture2D)Resources.Load(path + "/head");
        shoulders = (Texture2D)Resources.Load(path + "/shouders");
        body = (Texture2D)Resources.Load(path + "/body");
        legs = (Texture2D)Resources.Load(path + "/legs");
    }
}
