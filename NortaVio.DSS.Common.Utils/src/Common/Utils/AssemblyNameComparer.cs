/*
 * Treats two assembly names as equal when their full display names match exactly and
 * case-sensitively; the hash uses the same full name, or 0 when it is null.
 */
using System.Collections.Generic;
using System.Reflection;

namespace NortaVio.DSS.Common.Utils
{
    public class AssemblyNameComparer : IEqualityComparer<AssemblyName>
    {
        public bool Equals(AssemblyName x, AssemblyName y)
        {
            if (x.FullName != y.FullName)
                return false;
            return true;
        }

        public int GetHashCode(AssemblyName obj)
        {
            return obj.FullName?.GetHashCode() ?? 0;
        }
    }
}
