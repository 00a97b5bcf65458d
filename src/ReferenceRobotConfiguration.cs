/*
 * XML reference types. PlatformRef names a platform by id and resolves it through
 * PlatformInfo.Find, while AchievementRef names an achievement by slug.
 */
using UnityEngine;
using System;

using System.Xml.Serialization;

//Support classes for XML serialization
[Serializable]
[XmlType("Platform")]
public class PlatformRef
{
    [XmlAttribute]
    public TPlatformType id;

    /// <summary>
    /// Obsolete with error set, so code that calls this constructor directly fails to compile,
    /// while XmlSerializer can still reach it by reflection.
    /// </summary>
    [Obsolete("This constructor should only be used by XML serialization", true)]
    public PlatformRef() {}
    public PlatformRef(TPlatformType id) { this.id = id; }
    public PlatformRef(PlatformInfo plat) { this.id = plat.id; }
    public PlatformInfo DeRef() { return PlatformInfo.Find(id); }
}

[Serializable]
[XmlRoot("achievement")]
public class AchievementRef
{
    [XmlAttribute]
    public string slug;

    [Obsolete("This constructor should only be used by XML serialization", true)]
    public AchievementRef() { }
    public AchievementRef(string slug) { this.slug = slug; }
    /// <summary>
    /// Equality and the hash code both use only slug, so refs with the same slug match in lists and
    /// hashed collections.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is AchievementRef) return this.slug == ((AchievementRef)obj).slug;
        return false;
    }
    public override int GetHashCode() { return slug.GetHashCode(); }
}
