/*
 * Editor-only assertion helpers. Every method carries Conditional("UNITY_EDITOR"), so calls to
 * them are removed whenever that symbol is not defined. Each method logs a warning when the
 * condition is false.
 */
using UnityEngine;





public class Assert
{
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void Log(bool comparison, string message)
    {
        if (comparison == false)
        {
            UnityEngine.Debug.LogWarning(message);
     


        }
       
    }
    
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void Log(bool comparison)
    {
        if (comparison == false)
        {
            UnityEngine.Debug.LogWarning("Log Assert failed");
            
        }
    }

    /// <summary>
    /// Test logs the warning and then pauses the editor through Debug.Break, while Log only warns.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void Test(bool comparison, string message)
    {
        if (comparison == false)
        {
            UnityEngine.Debug.LogWarning(message);
            UnityEngine.Debug.Break();
        }
        
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void Test(bool comparison)
    {
        if (comparison == false)
        {
            UnityEngine.Debug.LogWarning("Assert failed");
            UnityEngine.Debug.Break();
        }
    }

    /// <summary>
    /// Throw only logs the message as a warning and raises no exception.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void Throw(string message)
    {
        UnityEngine.Debug.LogWarning(message);
    }
}
