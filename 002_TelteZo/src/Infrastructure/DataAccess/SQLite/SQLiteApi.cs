using System;
using System.Linq.Expressions;

namespace TelteZo.Infrastructure.DataAccess.SQLite
{
    /// <summary>
    /// Flag values combine with bitwise OR; the Protection values share one bit field and must not
    /// be combined with one another.
    /// </summary>
    [Flags]
    public enum SQLiteOpenFlags
    {
        /// <summary>
        /// Open with ReadWrite together with Create so a missing file is created.
        /// </summary>
        ReadOnly = 1, ReadWrite = 2, Create = 4,
        NoMutex = 0x8000, FullMutex = 0x10000,
        SharedCache = 0x00020000, PrivateCache = 0x00040000,
        ProtectionComplete = 0x00100000,
        ProtectionCompleteUnlessOpen = 0x00200000,
        ProtectionCompleteUntilFirstUserAuthentication = 0x00300000,
        ProtectionNone = 0x00400000
    }

    [Flags]
    public enum CreateFlags
    {
        None = 0,
        ImplicitPk = 1,
        ImplicitIndex = 2,
        /// <summary>
        /// AllImplicit equals ImplicitPk together with ImplicitIndex.
        /// </summary>
        AllImplicit = 3,

        AutoIncPk = 4
    }
}
