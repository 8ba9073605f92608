using System.IO;
using UnityEngine;

namespace TelteZo.Infrastructure.DataAccess.Common
{
    /// <summary>
    /// The configuration database ships with the game under the streaming assets and works from the
    /// persistent data folder, beside the user data database.
    /// </summary>
    public class DatabasePathProvider : IDatabasePathProvider
    {
        public string SourcePathOfConfigurationDb => Path.Combine(Application.streamingAssetsPath, "ConfigurationDb.sql");

        public string ConfigurationDbPath => Path.Combine(Application.persistentDataPath, "ConfigurationDb.db");

        public string UserDataDbPath => Path.Combine(Application.persistentDataPath, "UserData.db");

        public bool PlainTextUserDataDbExists => File.Exists(UserDataDbPath);
    }
}
