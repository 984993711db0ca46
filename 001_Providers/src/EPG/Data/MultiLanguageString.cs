/*
 * Maps language keys to text and converts implicitly to a string by yielding the first stored
 * value; GetValue falls back to that value, and the Add overloads append text to the values
 * already present instead of adding new keys.
 */
using System;
using System.Collections.Generic;

namespace EPG.Data
{
    class MultiLanguageString :  Dictionary<string, string>
    {
        /// <summary>
        /// Yields the value of the first key that enumeration returns, or null for a null or empty
        /// instance.
        /// </summary>
        public static implicit operator string(MultiLanguageString mlstr)
        {
            string key = null;
            if (mlstr != null)
            {
                foreach (string s in mlstr.Keys)
                {
                    key = s;
                    break;
                }
            }

            return key != null ? mlstr[key] : null;
        }

        public string GetValue(string lang)
        {
            // Falls back to the first value when lang is missing, so it returns null only when
            // nothing is stored.
            return ContainsKey(lang) ? this[lang]:(string)this;
        }


        public void Add(MultiLanguageString mlstr, bool newLine)
        {
            if (Keys.Count >  0)
            {
                // The keys are copied first so that writing values inside the loop does not
                // disturb enumeration of the live key collection.
                string[] array = new string[Keys.Count];
                Keys.CopyTo(array, 0);

                foreach (string key in array)
                {
                    // Only languages present on both sides are joined; languages found only in
                    // mlstr are not added, and an empty instance stays empty.
                    if (mlstr.ContainsKey(key))
                    {
                        string str = this[key];
                        if (newLine)
                        {
                            str += "\n";
                        }
                        str += mlstr[key];

                        this[key] = str;
                    }
                }
            }
        }

        public void Add(string s, bool newLine)
        {
            if (Keys.Count > 0)
            {
                string[] array = new string[Keys.Count];
                Keys.CopyTo(array, 0);

                foreach (string key in array)
                {
                    string str = this[key];
                    if (newLine)
                    {
                        str += "\n";
                    }
                    // For example, {en:"A", ru:"B"} with s "C" and newLine set becomes {en:"A\nC",
                    // ru:"B\nC"}.
                    str += s;

                    this[key] = str;
                }
            }
        }
    }
}
