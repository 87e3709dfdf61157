/*
 * Holds one combo box item and compares items or lists by value. Two nulls are equal, while a null
 * and a non-null are not. Lists must match item by item in the same order.
 */
using System;
using System.Collections.Generic;

namespace DataShared
{
    /// <summary>
    /// A combo box item: Display is shown, Value is stored.
    /// </summary>
    [Serializable]
    public class CBData
    {
        public CBData(string display, string value)
        {
            Display = display;
            Value = value;
        }

        public string Display { get; set; }
        public string Value { get; set; }

        public static bool AreEqual(List<CBData> list1, List<CBData> list2)
        {
            if (list1 == null || list2 == null)
                return list1 == list2;
            if (list1.Count != list2.Count)
                return false;
            for (int i = 0; i < list1.Count; i++)
            {
                // The same items in a different order make the lists unequal.
                if (!AreEqual(list1[i], list2[i]))
                    return false;
            }
            return true;
        }

        public static bool AreEqual(CBData data1, CBData data2)
        {
            if (data1 == null || data2 == null)
                return data1 == data2;
            // Both Display and Value must match by ordinal string equality.
            return data1.Display == data2.Display && data1.Value == data2.Value;
        }
    }
}
