// Stand-in for the PowerShell engine: the cmdlet and parameter attributes that the 016 cmdlets use.
using System.Collections.Generic;
using System.Linq;

namespace System.Management.Automation
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CmdletAttribute : Attribute
    {
        public CmdletAttribute(string verbName, string nounName)
        {
            VerbName = verbName;
            NounName = nounName;
        }

        public string VerbName { get; }

        public string NounName { get; }

        public string DefaultParameterSetName { get; set; }

        public bool SupportsShouldProcess { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public sealed class ParameterAttribute : Attribute
    {
        public bool Mandatory { get; set; }

        public int Position { get; set; } = int.MinValue;

        public string ParameterSetName { get; set; } = "__AllParameterSets";

        public bool ValueFromPipeline { get; set; }

        public bool ValueFromPipelineByPropertyName { get; set; }

        public string HelpMessage { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AliasAttribute : Attribute
    {
        public AliasAttribute(params string[] aliasNames)
        {
            AliasNames = aliasNames;
        }

        public IList<string> AliasNames { get; }
    }

    /// <summary>Base of the checks the host runs on a bound value.</summary>
    public abstract class ValidateArgumentsAttribute : Attribute
    {
        /// <summary>
        /// PowerShell's ValidateArgumentsAttribute declares Validate as protected and passes the
        /// value and EngineIntrinsics; here it is internal and takes the parameter name, so a
        /// validation attribute derived outside this assembly cannot override it.
        /// </summary>
        internal abstract void Validate(string name, object value);

        internal static IEnumerable<object> Items(object value) =>
            value is string || !(value is Collections.IEnumerable e) ? new[] { value } : e.Cast<object>();

        internal static Exception Fail(string name, string text) =>
            new ParameterBindingException($"Cannot validate argument on parameter '{name}'. {text}");
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValidateNotNullAttribute : ValidateArgumentsAttribute
    {
        internal override void Validate(string name, object value)
        {
            if (Items(value).Any(v => v == null))
            {
                throw Fail(name, "The argument is null.");
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValidateNotNullOrEmptyAttribute : ValidateArgumentsAttribute
    {
        internal override void Validate(string name, object value)
        {
            if (Items(value).Any(v => v == null || v as string == string.Empty) || (value is Collections.ICollection c && c.Count == 0))
            {
                throw Fail(name, "The argument is null or empty.");
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValidateSetAttribute : ValidateArgumentsAttribute
    {
        public ValidateSetAttribute(params string[] validValues)
        {
            ValidValues = validValues;
        }

        public IList<string> ValidValues { get; }

        public bool IgnoreCase { get; set; } = true;

        internal override void Validate(string name, object value)
        {
            var cmp = IgnoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal;
            foreach (var v in Items(value))
            {
                if (!ValidValues.Contains(Convert.ToString(v), cmp))
                {
                    throw Fail(name, $"The argument \"{v}\" does not belong to the set \"{string.Join(",", ValidValues)}\".");
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValidateRangeAttribute : ValidateArgumentsAttribute
    {
        public ValidateRangeAttribute(object minRange, object maxRange)
        {
            MinRange = minRange;
            MaxRange = maxRange;
        }

        public object MinRange { get; }

        public object MaxRange { get; }

        internal override void Validate(string name, object value)
        {
            // Values that are not IComparable, null among them, are skipped and pass, where
            // PowerShell rejects a null argument.
            foreach (IComparable v in Items(value).OfType<IComparable>())
            {
                if (v.CompareTo(Convert.ChangeType(MinRange, v.GetType())) < 0 || v.CompareTo(Convert.ChangeType(MaxRange, v.GetType())) > 0)
                {
                    throw Fail(name, $"The argument {v} is outside the range {MinRange}..{MaxRange}.");
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValidateLengthAttribute : ValidateArgumentsAttribute
    {
        public ValidateLengthAttribute(int minLength, int maxLength)
        {
            MinLength = minLength;
            MaxLength = maxLength;
        }

        public int MinLength { get; }

        public int MaxLength { get; }

        internal override void Validate(string name, object value)
        {
            // Values that are not strings, null among them, are skipped and pass, where PowerShell
            // rejects a null argument.
            foreach (var v in Items(value).OfType<string>())
            {
                if (v.Length < MinLength || v.Length > MaxLength)
                {
                    throw Fail(name, $"The length of \"{v}\" is outside {MinLength}..{MaxLength}.");
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValidateCountAttribute : ValidateArgumentsAttribute
    {
        public ValidateCountAttribute(int minLength, int maxLength)
        {
            MinLength = minLength;
            MaxLength = maxLength;
        }

        public int MinLength { get; }

        public int MaxLength { get; }

        internal override void Validate(string name, object value)
        {
            int count = Items(value).Count();
            if (count < MinLength || count > MaxLength)
            {
                throw Fail(name, $"The number of values {count} is outside {MinLength}..{MaxLength}.");
            }
        }
    }
}
