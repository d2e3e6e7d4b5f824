/*
 * Keeps values under string keys and remembers the order in which each key was first set, so
 * GetKeys hands the keys back in that order. GetStrParam gives a value as text, and null for a key
 * that was never set.
 */
using System;
using System.Collections.Generic;
namespace iutility
{
    public class DataMap
    {
        Dictionary<String, Object> values = new Dictionary<String, Object>();

        List<String> keys = new List<String>();

        /// <summary>
        /// Setting an existing key replaces its value and keeps its place in the key order.
        /// </summary>
        public Object this[String sKey]
        {
            get { return values.ContainsKey(sKey) ? values[sKey] : null; }
            set { SetParam(sKey, value); }
        }

        public void SetParam(String sKey, Object value)
        {
            if (!values.ContainsKey(sKey))
            {
                keys.Add(sKey);
            }
            values[sKey] = value;
        }

        public String GetStrParam(String sKey)
        {
            Object value = this[sKey];
            return value == null ? null : value.ToString();
        }

        public List<String> GetKeys()
        {
            return new List<String>(keys);
        }

        public void Clear()
        {
            values.Clear();
            keys.Clear();
        }
    }
}
