// Stand-in for the iTween animation library: nothing is drawn. A tween ends after its "time" in
// scaled seconds (RotateTo leaving its x angle) and then calls its "oncomplete" method by name on
// "oncompletetarget", else on the tweened object.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
    public enum EaseType { easeInSine, easeOutSine }

    /// <summary>Keys are taken in any case.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[((string)args[i]).ToLowerInvariant()] = args[i + 1];
        return hash;
    }

    public static void RotateTo(GameObject target, Hashtable args) =>
        Tween(target, args, () => target.transform.localEulerAngles = target.transform.localEulerAngles with { x = Convert.ToSingle(args["x"]) });

    public static void ShakePosition(GameObject target, Hashtable args) => Tween(target, args, null);

    public static void FadeTo(GameObject target, Hashtable args) => Tween(target, args, null);

    static void Tween(GameObject target, Hashtable args, Action end) =>
        Engine.After(target, Convert.ToSingle(args["time"] ?? 1f), () =>
        {
            end?.Invoke();
            if (args["oncomplete"] is string method) ((args["oncompletetarget"] as GameObject) ?? target).SendMessage(method);
        });
}
