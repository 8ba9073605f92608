/*
 * Carries the division that a main menu event refers to; the division is set once, in the
 * constructor.
 */
using System;
using TelteZo.CoreObjects.Divisioning;

namespace TelteZo.App.MainMenu.UI
{
    public class DivisionEventArgs : EventArgs
    {
        public DivisionEventArgs(Division division)
        {
            Division = division;
        }


        public Division Division
        {
            get; private set;
        }
    }
}
