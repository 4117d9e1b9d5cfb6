/*
 * Holds a user profile as two string dictionaries, keys and values, taken from the constructor,
 * plus a version that starts at 1.
 */
using System.Collections.Generic;

namespace NortaVio.DSS.Identity.Models;

public class UserProfile
{
    public int version { get; set; } = 1;

    public UserProfile(IDictionary<string, string> keys, IDictionary<string, string> values)
    {
        this.keys = keys;
        this.values = values;
    }

    public IDictionary<string, string> keys { get; }

    public IDictionary<string, string> values { get; }
}
