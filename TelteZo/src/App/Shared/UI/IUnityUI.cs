/*
 * Base UI contract: Enabled and Disabled events plus a read-only IsEnabled state.
 */
namespace TelteZo.App.Shared.UI
{
    using System;

    public interface IUnityUI
    {
        event EventHandler Enabled;
        event EventHandler Disabled;
        bool IsEnabled { get; }
    }
}
