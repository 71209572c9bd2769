/*
 * Turns PATTERN values, singly or in a sequence, into display names, and turns a name back into a
 * PATTERN for WPF bindings. Both directions consult one private table that gives each member a
 * main name and an optional alternative name, used when the converter parameter is true. Names
 * missing from the table fall back to the enum member's own name, through Enum.GetName forward and
 * Enum.Parse back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace DSOGen3.Converters
{
    /// <summary>
    /// Converter that converts PATTERN values to display names (PAM4 aliases depending on a parameter)
    /// </summary>
    public class PatternContentConverter: IValueConverter
    {
        /// <summary>
        /// Converts type Enum to string for the content
        /// </summary>
        /// <param name="value">Enum PATTERN as object</param>
        /// <param name="isPAM4">Use the PAM4 alias if available</param>
        /// <param name="culture">Current culture</param>
        /// <returns>string</returns>
        protected string GetPatternName(object value, bool isPAM4, CultureInfo culture)
        {
            if( value == null)
            {
                return "";
            }

            PATTERN type = (PATTERN)value;
            // Every PATTERN member currently has an entry. The Enum.GetName fallback is reached
            // only for a member added without an entry, or for an integer cast to PATTERN that
            // matches no member; in that case GetName returns null.
            if (keysMapping.ContainsKey(type))
            {
                var mapping = keysMapping[type];
                // Each alias in the table equals its main name, so isPAM4 does not yet change the
                // result; for example, Pattern65535SSPRQ gives "SSPRQ" either way.
                if (isPAM4 && mapping.HasAlias)
                {
                    return mapping.AliasKey;
                }
                return mapping.Key;
            }
            else
            {
                return Enum.GetName(typeof(PATTERN), value);
            }
        }

        protected object ParsePatternValue(string name, bool isPAM4, CultureInfo culture)
        {
            // The search is linear because the table is keyed by PATTERN, not by name; the first
            // entry whose name matches wins.
            foreach(var kvPair in keysMapping)
            {
                var key = kvPair.Value.Key;
                if( key == name || (isPAM4 && kvPair.Value.HasAlias && kvPair.Value.AliasKey == name))
                {
                    return kvPair.Key;
                }
            }
            // Enum.Parse accepts member names such as "Pattern127" and numeric strings, and throws
            // ArgumentException for anything else.
            return (PATTERN)Enum.Parse(typeof(PATTERN), name);
        }
        /// <summary>
        /// Converts a PATTERN or a collection of PATTERN to names
        /// </summary>
        /// <param name="value">PATTERN or IEnumerable of PATTERN as object</param>
        /// <param name="targetType">string</param>
        /// <param name="parameter">bool, true for PAM4</param>
        /// <param name="culture">Current culture</param>
        /// <returns>string or collection of strings</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Arrays and lists of PATTERN pass this test; a single PATTERN does not and goes to
            // the scalar path.
            IEnumerable<PATTERN> patternCollection = value as IEnumerable<PATTERN>;
            // The parameter must be a boxed bool or null, with null meaning false; a string such
            // as "True" from XAML throws InvalidCastException.
            bool isPAM4 = (bool?)parameter == true;
            if ( patternCollection != null)
            {
                // A new collection is built on each call, so the target does not see later changes
                // to the source collection.
                var names = new ObservableCollection<string>();
                foreach (PATTERN pat in patternCollection)
                {
                    names.Add(GetPatternName(pat, isPAM4, culture));
                }
                return names;
            }
            return GetPatternName(value, isPAM4, culture);
        }

        /// <summary>
        /// Converts a name back to a PATTERN
        /// </summary>
        /// <param name="value">string</param>
        /// <param name="targetType">PATTERN</param>
        /// <param name="parameter">bool, true for PAM4</param>
        /// <param name="culture">Current culture</param>
        /// <returns>PATTERN as object</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string name = value as string;
            if (name != null)
            {
                bool isPAM4 = (bool?)parameter == true;
                return ParsePatternValue(name, isPAM4, culture);
            }
            else throw new ArgumentException("Invalid value");
        }


        private struct PatternMapping
        {
            public PatternMapping(string key)
            {
                this.Key = key;
                this.HasAlias = false;
                this.AliasKey = null;
            }

            public PatternMapping(string key, string aliasKey)
            {
                this.Key = key;
                this.HasAlias = true;
                this.AliasKey = aliasKey;
            }

            public string Key;
            public bool HasAlias;
            public string AliasKey;
        }

        /// <summary>
        /// The table is built per converter instance. The numbered patterns display their numbers,
        /// and the SSPRQ member gets a text name instead.
        /// </summary>
        private Dictionary<PATTERN, PatternMapping> keysMapping = new Dictionary<PATTERN, PatternMapping>
        {
            { PATTERN.Pattern127, new PatternMapping("127", "127") },
            { PATTERN.Pattern254, new PatternMapping("254", "254") },
            { PATTERN.Pattern511, new PatternMapping("511", "511") },
            { PATTERN.Pattern1022, new PatternMapping("1022", "1022") },
            { PATTERN.Pattern2047, new PatternMapping("2047", "2047") },
            { PATTERN.Pattern4094, new PatternMapping("4094", "4094") },
            { PATTERN.Pattern8191, new PatternMapping("8191", "8191") },
            { PATTERN.Pattern16382, new PatternMapping("16382", "16382") },
            { PATTERN.Pattern32767, new PatternMapping("32767", "32767") },
            { PATTERN.Pattern65534, new PatternMapping("65534", "65534") },
            { PATTERN.Pattern65535, new PatternMapping("65535", "65535") },
            { PATTERN.Pattern65535SSPRQ, new PatternMapping( "SSPRQ", "SSPRQ") }
        };
    }
}
