/*
 * Gives classes a string-valued, enum-like base. Each subclass declares its members as public
 * static fields, and the base finds them by reflection to list them, map them or look one up by
 * value. Equality and hashing depend only on the runtime type and the string value, so two
 * separately built instances with the same value compare equal. Description falls back to the
 * value run through SplitIntoASentance when no description was given.
 */
using IxsaVo.Strings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace IxsaVo.enums
{
    [Serializable]
    public abstract class Enumeration
    {
        public string Value { get { return _value; } }

        public string Description
        {
            get
            {
                return string.IsNullOrWhiteSpace(_description) ? _value.SplitIntoASentance() : _description;
            }
        }

        readonly string _value;
        readonly string _description;

        /// <summary>
        /// Leaves _value and _description null. Subclasses need a public parameterless constructor
        /// to meet the new() constraint on the static helpers below.
        /// </summary>
        protected Enumeration()
        {
        }

        protected Enumeration(string value, string description = "")

        {
            _value = value;
            _description = description;
        }

        public override bool Equals(object obj)
        {
            var otherValue = obj as Enumeration;

            if (otherValue == null)
                return false;

            // The type test is one-way: x.Equals(y) holds when y is x's type or derives from it.
            // An instance of a subclass can therefore equal one of a further-derived class, while
            // the reverse call returns false.
            var typeMatches = GetType().IsInstanceOfType(obj);
            var valueMatches = Value.Equals(otherValue.Value);

            return typeMatches && valueMatches;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        /// <summary>
        /// A null left side is handled here because calling Equals on it would throw. A null right
        /// side reaches Equals, fails the cast and gives false.
        /// </summary>
        public static bool operator ==(Enumeration lhs, Enumeration rhs)
        {
            if (lhs is null)
            {
                return rhs is null;
            }

            return lhs.Equals(rhs);
        }

        public static bool operator !=(Enumeration lhs, Enumeration rhs)
        {
            return !(lhs == rhs);
        }

        public override string ToString() => _value;

        public string GetValue() => _value;

        /// <summary>
        /// Gets a dictionary of the static names of a type.
        /// Use when displaying a drop-down in the ui if the values are
        /// not required from the database.
        /// </summary>
        /// <typeparam name="T">Type to search.</typeparam>
        /// <returns>Dictionary of static property -> name key value pairs.</returns> 
        public static Dictionary<string, string> GetStaticPropertyNamesDictionary<T>() where T : Enumeration, new()
        {
            // ToDictionary throws if two members share a Value.
            var fields = GetAll<T>();
            return fields.ToDictionary(type => type.Value, type => type.Description);
        }

        public static IEnumerable<T> GetAll<T>() where T : Enumeration, new()
        {
            // Reads every public static field declared directly on T, not inherited ones, and
            // casts each to T, so for JobStatus it yields Current, Previous and Archive. A public
            // static field of another type declared on T would make the cast throw during
            // enumeration.
            return typeof(T)
                .GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
                .Select(f => f.GetValue(null))
                .Cast<T>();
        }

        /// <summary>
        /// Matches Value exactly and case-sensitively: for JobStatus, "3" returns Archive and "4"
        /// throws.
        /// </summary>
        public static T FromValue<T>(string value) where T : Enumeration, new()
        {
            var matchingItem = Parse<T, string>(value, item => item.Value == value);

            return matchingItem;
        }

        /// <summary>
        /// Returns the first member that satisfies predicate, or throws an ApplicationException
        /// naming the value and the type when none does.
        /// </summary>
        private static T Parse<T, TK>(TK value, Func<T, bool> predicate) where T : Enumeration, new()
        {
            var matchingItem = GetAll<T>().FirstOrDefault(predicate);

            if (matchingItem == null)
            {
                var message = $"'{value}' is not a valid in {typeof(T)}";
                throw new ApplicationException(message);
            }

            return matchingItem;
        }
    }
}
