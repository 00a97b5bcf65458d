/*
 * Scene and document references for XML. ResourceScene loads a Unity scene by name, and
 * DocumentRef only stores an href.
 */
using System;

using UnityEngine;
using System.Xml.Serialization;

[XmlInclude(typeof(ResourceScene))]
[Serializable] public abstract class IScene { public abstract void Load(); }

[Serializable]
public class ResourceScene : IScene
{
    [XmlAttribute]
    public string name;

    /// <summary>
    /// Obsolete with error set, which restricts this constructor to serialization; it leaves name
    /// null.
    /// </summary>
    [System.Obsolete("This constructor should only be used by XML serialization", true)]
    public ResourceScene() {}
    public ResourceScene(string name) { this.name = name; }
    public override void Load() { Application.LoadLevel(name); }
}

[Serializable]
public class DocumentRef
{
    [XmlAttribute]
    public string href;

    [Obsolete("This constructor should only be used by XML serialization", true)]
    public DocumentRef() {}
    public DocumentRef(string href) { this.href = href; }
}
