/*
 * Records which evolution and age a pet reached, with the game ids that unlocked it. Two entries
 * are equal when Evolution and Age match, and UnlockedGameIds is ignored.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

public class CollectionEvolutionEntry
{
    protected bool Equals(CollectionEvolutionEntry other)
    {
        return Evolution == other.Evolution && this.Age == other.Age;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj))
        {
            return false;
        }
        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        if (obj.GetType() != GetType())
        {
            return false;
        }
        return Equals((CollectionEvolutionEntry)obj);
    }

    public override int GetHashCode()
    {
        // Combines the two fields, so Evolution 2 with Age 3 gives 794 ^ 3 = 793.
        return Evolution*397 ^ Age;
    }

    public int Evolution;
    public int Age;
    public List<long> UnlockedGameIds = new List<long>();
}
