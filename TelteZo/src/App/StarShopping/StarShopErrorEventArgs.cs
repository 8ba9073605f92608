/*
 * Carries the user-facing error text that the star shop raises with ErrorOccured.
 */
using System;

namespace TelteZo.App.StarShopping
{
    public class StarShopErrorEventArgs : EventArgs
    {
        public StarShopErrorEventArgs(string message)
        {
            Message = message;
        }


        public string Message
        {
            get; private set;
        }
    }
}
