/*
 * Login screen: raises SubmitRequested and exposes the entered player name read-only.
 */
namespace TelteZo.App.MainMenu.Login
{
	using System;

	public interface ILoginUI
    {
        event EventHandler SubmitRequested;
        string PlayerName { get; }
    }
}
