/// <summary>
/// A pseudo-random source made of three 32-bit shift-and-xor generators whose outputs are xored
/// together, with every step taken under a lock; the static members all draw from the Shared
/// instance, which is seeded from TickCount. Seed ORs a fixed nonzero bit into each state, because
/// a zero state would stay zero forever. Range methods return NextBits() % (max - min) + min, a
/// value in [min, max): for min 3 and max 7, the remainder is 0..3, giving 3..6. Equal bounds
/// return min, except that RangeUInt(0, 0) throws, as do min &gt; max and max == 0.
/// </summary>
sealed class RandomSource
{
    uint stateX;
    uint stateY;
    uint stateZ;
    uint previousX;
    uint previousY;
    uint previousZ;
    object syncLock = new object();

    public RandomSource()
    {
        var seed = unchecked((uint)(1170746341 * System.Environment.TickCount - 755606699));
        Seed(seed, seed, seed);
    }

    internal static RandomSource Shared = new RandomSource();


    public static int Next()
    {
        return (int)Shared.NextBits();
    }


    public static int NextMax(int maxValue)
    {
        var instance = Shared;
        var min = 0;
        var max = maxValue;

        var result = instance.RangeInt(min, max);

        return result;
    }


    public static int NextBetween(int minValue, int maxValue)
    {
        var instance = Shared;
        var min = minValue;
        var max = maxValue;

        var result = instance.RangeInt(min, max);

        return result;
    }


    public static uint NextUInt()
    {
        return Shared.NextBits();
    }


    public static uint NextUIntMax(uint maxValue)
    {
        var instance = Shared;
        var min = 0u;
        var max = maxValue;

        var result = instance.RangeUInt(min, max);

        return result;
    }


    public static uint NextUIntBetween(uint minValue, uint maxValue)
    {
        var instance = Shared;
        var min = minValue;
        var max = maxValue;

        var result = instance.RangeUInt(min, max);

        return result;
    }


    public void Seed(uint seedx, uint seedy, uint seedz)
    {
        lock (syncLock)
        {
            stateX = seedx | 0x00100000;
            previousX = seedx | 0x00100000;
            stateY = seedy | 0x00001000;
            previousY = seedy | 0x00001000;
            stateZ = seedz | 0x00000010;
            previousZ = seedz | 0x00000010;
        }
    }


    public uint NextBits()
    {
        lock (syncLock)
        {
            previousX = stateX;
            previousY = stateY;
            previousZ = stateZ;

            stateX = ((stateX & 0xfffffffe) << 12) ^ (((stateX & 0x0007ffc0) ^ (stateX >> 13)) >> 6);
            stateY = ((stateY & 0xfffffff8) << 4) ^ (((stateY >> 2) ^ (stateY & 0x3f800000)) >> 23);
            stateZ = ((stateZ & 0xfffffff0) << 17) ^ (((stateZ >> 3) ^ (stateZ & 0x1fffff00)) >> 8);

            return stateX ^ stateY ^ stateZ;
        }
    }


    public int RangeInt(int min, int max)
    {
        if (min == max)
        {
            return min;
        }
        if (min > max || max == 0)
        {
            throw new System.ArgumentOutOfRangeException();
        }
        // Example:  min == 0 && max == 12,
        // we need 12 distinct values with the same probability
        // (result % (max - min)) == result % 12 gives all the 
        // distinct values of 0 .. 11

        var result = NextBits() % (max - min);
        result += min;

        return (int)System.Math.Max(min, System.Math.Min(result, max));
    }


    public uint RangeUInt(uint min, uint max)
    {
        if (min == max && max != 0)
        {
            return min;
        }
        if (min > max || max == 0)
        {
            throw new System.ArgumentOutOfRangeException();
        }
        // Example:  min == 0 && max == 12,
        // we need 12 distinct values with the same probability
        // (result % (max - min)) == result % 12 gives all the 
        // distinct values of 0 .. 11

        var result = NextBits() % (max - min);
        result += min;

        return System.Math.Max(min, System.Math.Min(result, max));
    }
}
