/*
 * Lets callers, such as Lua through xLua, wait on a yield instruction or a nested enumerator and
 * then run a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[LuaCallCSharp]
public class Coroutine_Runner : MonoBehaviour
{
    /// <summary>
    /// Holds only the latest coroutine, so StopAllCoroutine stops just that one and not any started
    /// earlier.
    /// </summary>
    private Coroutine coroutine;
    public void YieldAndCallback(object to_yield, Action callback)
    {
        coroutine = StartCoroutine(CoBody(to_yield, callback));
    }

    public void StopAllCoroutine()
    {
        if (coroutine != null)
            StopCoroutine(coroutine);
    }

    IEnumerator CoBody(object to_yield, Action callback)
    {
        if (to_yield is IEnumerator)
        {
            // An enumerator is started as its own coroutine, so this body waits for it to finish
            // before the callback runs.
            yield return StartCoroutine((IEnumerator)to_yield);
        }
        else
        {
            yield return to_yield;
        }
        callback();
    }
}
