// Stand-in for Prime31's Utils.logObject: prints an object, dictionaries and lists expanded, with Debug.Log.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class Utils
    {
        public static void logObject(object obj)
        {
            Debug.Log(Format(obj));
        }

        static string Format(object obj)
        {
            List<string> parts = new List<string>();
            IDictionary dict = obj as IDictionary;
            if (dict != null)
            {
                foreach (DictionaryEntry e in dict) parts.Add(e.Key + ": " + Format(e.Value));
                return "{ " + string.Join(", ", parts) + " }";
            }
            IEnumerable list = obj as IEnumerable;
            if (list != null && !(obj is string))
            {
                foreach (object o in list) parts.Add(Format(o));
                return "[ " + string.Join(", ", parts) + " ]";
            }
            return obj == null ? "null" : obj.ToString();
        }
    }
}
