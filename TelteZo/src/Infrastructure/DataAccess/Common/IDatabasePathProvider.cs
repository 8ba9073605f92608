/*
 * Provides the configuration and user data database paths and the configuration source path, and
 * reports whether a plain-text user data database exists.
 */
namespace TelteZo.Infrastructure.DataAccess.Common
{
    public interface IDatabasePathProvider
    {
        string SourcePathOfConfigurationDb { get; }
        string ConfigurationDbPath { get; }
        string UserDataDbPath { get; }
        bool PlainTextUserDataDbExists { get; }
    }
}
