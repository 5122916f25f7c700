/*
 * Wraps Debug.Log behind Conditional("UNITY_EDITOR"), so calls compile away unless that symbol is
 * defined. The second overload passes along a context object.
 */
using UnityEngine;
using System;
using System.Runtime;
using System.Diagnostics;



public class DB
{
    [Conditional("UNITY_EDITOR")]
    public static void Log(string m)
    {
        UnityEngine.Debug.Log(m);
    }

    [Conditional("UNITY_EDITOR")]
    public static void Log(string m, UnityEngine.Object context)
    {
        UnityEngine.Debug.Log(m, context);
    }


}
