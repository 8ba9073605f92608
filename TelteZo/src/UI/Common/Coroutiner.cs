/*
 * Exposes this MonoBehaviour's coroutine start and stop through ICoroutiner, so code holding only
 * the interface can run coroutines on it.
 */
using System.Collections;
using TelteZo.App.Shared.Coroutines;
using UnityEngine;

namespace TelteZo.UI.Common
{
    public class Coroutiner : MonoBehaviour, ICoroutiner
    {
        Coroutine ICoroutiner.StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        void ICoroutiner.StopCoroutine(Coroutine coroutine)
        {
            StopCoroutine(coroutine);
        }
    }
}
