/*
 * Holds one achievement record, keyed by its slug, in a form XML serialization can handle, with
 * extensions that convert between full records and lightweight references resolved through the
 * current session.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

public class Achievement
{
    [System.Obsolete("This constructor is for use by XML serialization only", true)]
    public Achievement() { }

    public enum Level
    {
        Motivation = 1,
        Progress = 2,
        Mastery = 3,
        Knowledge = 4,
        Certification = 5
    };

    [XmlAttribute]
    public string slug;
    public string name;
    public string description;
    public bool passed;
    public IImage icon;
    public List<AchievementRef> meta;

    public Achievement(string slug, string name, string description, bool passed, IImage icon)
    {
        this.slug = slug;
        this.name = name;
        this.description = description;
        this.passed = passed;
        this.icon = icon;
    }


    /// <summary>
    /// Equality and hashing use only the slug, so an Achievement also equals an AchievementRef with
    /// the same slug, and any other type compares unequal.
    /// </summary>
    public override bool Equals(System.Object obj)
    {
        if (obj is Achievement)
            return slug == ((Achievement)obj).slug;
        else if (obj is AchievementRef)
            return slug == ((AchievementRef)obj).slug;
        else
            return false;
    }

    public override int GetHashCode()
    {
        return slug.GetHashCode();
    }

    /// <summary>
    /// The slug is read as dash-separated fields: index 1 is the product tag, 2 the numeric level,
    /// 3 the level tag and 4 the ordinal, so "a-b-2-c-5" gives Progress and ordinal 5; a slug with
    /// fewer fields or non-numeric parts throws.
    /// </summary>
    public string GetProductTag()
    {
        return slug.Split('-')[1];
    }

    public Level GetLevel()
    {
        return (Level)(int.Parse(slug.Split('-')[2]));
    }

    public string GetLevelTag()
    {
        return slug.Split('-')[3];
    }

    public int GetOrdinal()
    {
        return int.Parse(slug.Split('-')[4]);
    }
}

public static class ExtensionsForAchievementRef
{
    public static Achievement DeRef(this AchievementRef r)
    {
        return Session.current.GetAchievementInfo(r.slug);
    }
    public static AchievementRef Ref(this Achievement a)
    {
        return new AchievementRef(a.slug);
    }

    public static IEnumerable<Achievement> DeRef(this IEnumerable<AchievementRef> c)
    {
        foreach (AchievementRef r in c)
            yield return r.DeRef();
    }
}
