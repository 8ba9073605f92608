/*
 * Shared UI helpers: child traversal, alpha fades that run as coroutines on a caller's
 * MonoBehaviour, delayed actions, easing curves, and string formatting for times, percentages,
 * money, ordinals and rich-text tags. Fades share a static dictionary keyed by target, so starting
 * a new fade on a target stops the one already running. Anim drives each fade frame by frame and
 * passes an eased ratio to a callback that rewrites only the alpha of the color.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TelteZo.UI.Common
{
    public static class Utils
    {

        public delegate void ChildHandler(GameObject child);

        public static void IterateChildren(GameObject gameObject, ChildHandler childHandler, bool recursive)
        {
            DoIterate(gameObject, childHandler, recursive);
        }


        /// <summary>
        /// The handler is called on the root and on every child. When recursive, each child is
        /// visited once, as the root of the nested call.
        /// </summary>
        private static void DoIterate(GameObject gameObject, ChildHandler childHandler, bool recursive)
        {
            childHandler(gameObject);

            foreach (Transform t in gameObject.transform)
            {
                if (recursive)
                {
                    DoIterate(t.gameObject, childHandler, true);
                }
                else
                {
                    childHandler(t.gameObject);
                }
            }
        }

        /// <summary>
        /// An entry is removed only when a fade on the same target is restarted; a finished fade
        /// stays in the dictionary until then.
        /// </summary>
        private static Dictionary<object, Coroutine> _fadeAnims = new Dictionary<object, Coroutine>();

        public static void FadeOutColorAlpha(this MonoBehaviour sender, object target, float duration = 0.5f,
            Action callback = null)
        {
            FadeColorAlpha(sender, target, duration, false, callback);
        }

        public static void FadeInColorAlpha(this MonoBehaviour sender, object target, float duration = 0.5f,
            float targetValue = 1f)
        {
            FadeColorAlpha(sender, target, duration, true, null, targetValue);
        }

        public static void FadeColorAlpha(this MonoBehaviour sender, object target, float duration = 0.5f,
            bool fadeIn = true, Action callback = null, float targetValue = 1f)
        {
            // Only Image, SpriteRenderer and TextMeshProUGUI targets are faded; any other object
            // returns with no effect and no callback.
            float? origValue = null;
            if (target is Image) origValue = (target as Image).color.a;
            else if (target is SpriteRenderer) origValue = (target as SpriteRenderer).color.a;
            else if (target is TextMeshProUGUI) origValue = (target as TextMeshProUGUI).color.a;
            else return; // no valid target type here...

            if (origValue != null)
            {
                if (_fadeAnims.ContainsKey(target))
                {
                    sender.StopCoroutine(_fadeAnims[target]);
                    _fadeAnims.Remove(target);
                }
                // When the sender is inactive, an older fade is still cancelled, but no new fade
                // starts and the callback never runs.
                if (sender.isActiveAndEnabled)
                {
                    _fadeAnims.Add(target,
                        sender.StartCoroutine(Anim(duration,
                            ratio =>
                            {
                                // The start alpha is captured once. A fade out from 0.8 reaches
                                // 0.4 at ratio 0.5, because EaseInOut(0.5) is 0.5, and reaches 0
                                // at the end; a fade in ends at targetValue.
                                float newAlpha = Mathf.Lerp(origValue.Value, (fadeIn ? 1f : 0f) * targetValue,
                                    EaseInOut(ratio));
                                if (target is Image)
                                {
                                    Color color = (target as Image).color;
                                    color.a = newAlpha;
                                    (target as Image).color = color;
                                }
                                else if (target is SpriteRenderer)
                                {
                                    Color color = (target as SpriteRenderer).color;
                                    color.a = newAlpha;
                                    (target as SpriteRenderer).color = color;
                                }
                                else if (target is TextMeshProUGUI)
                                {
                                    Color color = (target as TextMeshProUGUI).color;
                                    color.a = newAlpha;
                                    (target as TextMeshProUGUI).color = color;
                                }
                            },
                            () => { if (callback != null) callback(); })));
                }
            }
            return;
        }

        public static void DelayedAction(this MonoBehaviour sender, float delay, Action action)
        {
            // An inactive game object starts no coroutine, and the action is dropped silently.
            if (sender.gameObject.activeSelf) sender.StartCoroutine(DoDelayedAction(sender.gameObject, action, delay));
        }

        private static IEnumerator DoDelayedAction(GameObject sender, Action action, float delay)
        {
            yield return new WaitForSeconds(delay);
            // The action is skipped if the object was deactivated during the wait.
            if(sender.activeSelf) action();
        }

        public static IEnumerator Anim(float duration, Action<float> fn, Action callback = null)
        {
            // For a positive duration, fn gets 1 on its last call because the ratio is clamped;
            // with a duration of 0 or less, fn never runs and only the callback fires.
            float lasted = 0;
            while (lasted < duration)
            {
                lasted += Time.deltaTime;
                float ratio = Math.Min(1, lasted/duration); // if lasted >= duration, force to 1
                fn(ratio);
                yield return null;
            }
            if (callback != null) callback();
        }

        public static float EaseInOut(float ratio)
        {
            // Quadratic ease in followed by quadratic ease out
            // visually it looks sane and there are no discontinuities
            // exp order can be increased to get more aggresiveness when pow is called with 3, 4 params
            if (ratio < 0.5f)
            {
                // For example, 0.25 gives 0.125 and 0.75 gives 0.875; the curve is symmetric
                // around (0.5, 0.5).
                return Mathf.Pow(ratio*2, 2)/2;
            }
            else
            {
                float secondHalfRatio = (ratio - 0.5f)*2f;
                return ((1f - Mathf.Pow(1-secondHalfRatio, 2))/2) + 0.5f;
            }
        }

        public static float EaseIn(float ratio)
        {
            // Eases only below 0.5 and is linear above it: 0.25 gives 0.125, 0.75 stays 0.75, and
            // both branches give 0.5 at 0.5.
            return ratio > 0.5f ? ratio : Mathf.Pow(ratio*2, 2)/2;
        }

        public static float EaseOut(float ratio)
        {
            // Mirror of EaseIn, linear below 0.5 and eased above it: 0.75 gives 0.875.
            return ratio < 0.5f ? ratio : (1f - Mathf.Pow(1 - ((ratio - 0.5f)*2), 2))/2 + 0.5f;
        }

        public static string FormatRemainingTime(TimeSpan duration)
        {
            var result = string.Empty;

            // Above one hour, shows whole hours and the minute component, so 125 minutes gives 2h
            // 5min; exactly one hour falls through and gives 60min 0s.
            if (duration.TotalHours > 1)
            {
                result = Mathf.FloorToInt((float)duration.TotalHours) + "h " + duration.Minutes + "min";
            }
            else
            {
                var minutes = Mathf.FloorToInt((float)duration.TotalMinutes);
                var seconds = duration.Seconds;

                result = ((minutes < 0) ? "0" : minutes.ToString()) + "min " + ((seconds < 0) ? "0" : seconds.ToString()) + "s";
            }

            return result;
        }

        public static string FormatPercentage(double value)
        {
            // P0 scales by 100 and rounds to a whole percent, and pattern 1 puts % straight after
            // the number, so 0.256 gives 26%.
            return value.ToString("P0", new System.Globalization.NumberFormatInfo() { PercentPositivePattern = 1, PercentNegativePattern = 1 });
        }

        public static string FormatToSeconds(TimeSpan? timeSpan)
        {
            // A null span prints as a dash; otherwise total seconds are printed with two decimals,
            // so 1 min 23.456 s gives 83.46s.
            if (timeSpan == null) return "-";

            return timeSpan.Value.TotalSeconds.ToString("F2") + "s";
        }

        public static string FormatMoney(int money)
        {
            return "$" + money;
        }

        public static string FormatTimeOfBestDriveOfPlayer(CoreObjects.Players.Player player)
        {
            TimeSpan? t = null;
            // A player with no best drive shows the dash from FormatToSeconds.
            if (player.BestDrive != null) t = player.BestDrive.ElapsedTime;
            return FormatToSeconds(t);
        }

        public static string AddOrdinal(int num)
        {
            // Zero and negative numbers get no suffix.
            if (num <= 0) return num.ToString();

            // 11, 12 and 13 in each hundred take th before the last-digit rule applies, so 112
            // gives 112th but 122 gives 122nd.
            switch (num % 100)
            {
                case 11:
                case 12:
                case 13:
                    return num + "<size=25>th</size>";
            }

            switch (num % 10)
            {
                case 1:
                    return num + "<size=25>st</size>";
                case 2:
                    return num + "<size=25>nd</size>";
                case 3:
                    return num + "<size=25>rd</size>";
                default:
                    return num + "<size=25>th</size>";
            }
        }

        public static string Bold(this string text, bool bold)
        {
            return bold ? "<size=20><b>" + text + "</b></size>" : text;
        }
    }
}
