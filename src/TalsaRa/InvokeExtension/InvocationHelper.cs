/*
 * Extension methods that call an Action or Func of up to four arguments only when the delegate is
 * non-null, so optional callbacks can be fired without a guard at each call site. The Action
 * overloads do nothing on null; the Func overloads return default(R) instead.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace TalsaRa.InvokeExtension
{
    public static class InvocationHelper
    {
        /// <summary>
        /// The check and the call both read the parameter, a local copy of the delegate reference,
        /// so a handler removed on another thread between them can't cause a null call. Exceptions
        /// thrown by the delegate still propagate.
        /// </summary>
        public static void InvokeSafe(this System.Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        public static void InvokeSafe<T1>(this System.Action<T1> action, T1 arg1)
        {
            if (action != null)
            {
                action(arg1);
            }
        }

        public static void InvokeSafe<T1, T2>(this System.Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            if (action != null)
            {
                action(arg1, arg2);
            }
        }

        public static void InvokeSafe<T1, T2, T3>(this System.Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
        {
            if (action != null)
            {
                action(arg1, arg2, arg3);
            }
        }

        public static void InvokeSafe<T1, T2, T3, T4>(this System.Action<T1, T2, T3, T4> action, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            if (action != null)
            {
                action(arg1, arg2, arg3, arg4);
            }
        }

        /// <summary>
        /// With no delegate the caller gets default(R): for example 0 for int, false for bool and
        /// null for reference types. Such a result can't be told apart from a delegate that
        /// returned the default.
        /// </summary>
        public static R InvokeSafe<R>(this System.Func<R> func)
        {
            if (func != null)
            {
                return func();
            }
            return default(R);
        }

        public static R InvokeSafe<T1, R>(this System.Func<T1, R> func, T1 arg1)
        {
            if (func != null)
            {
                return func(arg1);
            }
            return default(R);
        }

        public static R InvokeSafe<T1, T2, R>(this System.Func<T1, T2, R> func, T1 arg1, T2 arg2)
        {
            if (func != null)
            {
                return func(arg1, arg2);
            }
            return default(R);
        }

        public static R InvokeSafe<T1, T2, T3, R>(this System.Func<T1, T2, T3, R> func, T1 arg1, T2 arg2, T3 arg3)
        {
            if (func != null)
            {
                return func(arg1, arg2, arg3);
            }
            return default(R);
        }

        public static R InvokeSafe<T1, T2, T3, T4, R>(this System.Func<T1, T2, T3, T4, R> func, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            if (func != null)
            {
                return func(arg1, arg2, arg3, arg4);
            }
            return default(R);
        }
    }
}
