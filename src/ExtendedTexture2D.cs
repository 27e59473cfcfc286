/*
 * Pairs a new blank Texture2D of given size with a location string.
 */
using UnityEngine;

public class ExtendedTexture2D
{
    public Texture2D pic;
    public string location;

    public ExtendedTexture2D(int width, int height)
    {
        pic = new Texture2D(width, height);
    }
}
