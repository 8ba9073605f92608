/*
 * Wraps starting a coroutine, which returns its handle, and stopping it by that handle.
 */
namespace TelteZo.App.Shared.Coroutines
{
    using System.Collections;
    using UnityEngine;

    public interface ICoroutiner
    {
        Coroutine StartCoroutine(IEnumerator routine);
        void StopCoroutine(Coroutine coroutine);
    }
}
