using System.Collections.Generic;

public static class SetPropertyUtility
{
    /// <summary>
    /// Stores the value and tells whether it differed from the old one.
    /// </summary>
    public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
    {
        if (EqualityComparer<T>.Default.Equals(currentValue, newValue))
            return false;

        currentValue = newValue;
        return true;
    }
}
