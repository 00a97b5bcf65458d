/*
 * Image references for XML. XmlInclude lets an IImage field hold a ResourceImage, which loads a
 * Texture2D from resources by path.
 */
using System;

using UnityEngine;

using System.Xml.Serialization;

[XmlInclude(typeof(ResourceImage))]
[Serializable] public abstract class IImage { public abstract Texture2D GetImage(); }

[Serializable]
public class ResourceImage : IImage
{
    [XmlAttribute]
    public string src;

    public ResourceImage() {}
    public ResourceImage(string src) { this.src = src; }

    public override Texture2D GetImage() { return Load(); }
    public Texture2D Load()
    {
        var tex = Resources.Load(src, typeof(Texture2D)) as Texture2D;
        if (tex == null)
        {
            // A missing texture is replaced by a 1x1 transparent texture, so Load never returns
            // null.
            tex = new Texture2D(1,1);
            tex.SetPixel(0, 0, Color.clear);
            tex.Apply();
        }
        return tex;
    }
}
