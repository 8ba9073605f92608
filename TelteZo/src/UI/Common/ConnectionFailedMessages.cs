/*
 * Holds fixed user-facing texts for a failed connection and for a first run while offline, as
 * read-only static properties.
 */
namespace TelteZo.UI.Common
{
    public static class ConnectionFailedMessages
    {
        public static string ConnectionFailedMessage
        {
            get { return "Sorry, connection failed. Check your connection and try again."; }
        }

        public static string ConnectionFailedFirstTimeMessage
        {
            get { return "Please, go online if you want to use all the features in the game."; }
        }
    }
}
