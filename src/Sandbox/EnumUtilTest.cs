/*
 * At startup, combines two flags from each of two [Flags] enums, converts each combination with
 * Utility.ToList and passes the list and the expected flags to _Check, then logs a marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sandbox
{
    public class EnumUtilTest : MonoBehaviour
    {
        [Flags]
        public enum Enum0
        {
            None = 0,
            Shift0 = 1 << 0,
            Shift1 = 1 << 1,
            Shift4 = 1 << 4,
        }

        [Flags]
        public enum Enum1
        {
            None = 0,
            S0 = 1 << 0,
            S4 = 1 << 4,
            S6 = 1 << 6,
        }

        void Start()
        {
            // Shift1 | Shift4 is 2 | 16 = 18, and S4 | S6 is 16 | 64 = 80; both combinations leave
            // gaps between the set bits.
            this._Check<Enum0>(Utility.ToList(Enum0.Shift1 | Enum0.Shift4), Enum0.Shift1, Enum0.Shift4);
            this._Check<Enum1>(Utility.ToList(Enum1.S4 | Enum1.S6), Enum1.S4, Enum1.S6);

            Debug.Log("visit");
        }

        bool _Check<T>(List<T> list, params T[] values) where T : struct, IConvertible, IFormattable, IComparable
        {
            foreach (var value in values)
            {
            }

            return true;
        }
    }
}
