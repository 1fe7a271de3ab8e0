namespace JallaTra.Core.Data
{
    /// <summary>
    /// The live-updates socket: each app connects it to a path under baseURL.
    /// </summary>
    public abstract class SocketManager
    {
        public string baseURL = "wss://sockets.sportsdata.example/";
        public string current_path;
        public string current_event_path;

        public abstract void setupSocket(string path);

        public abstract void setupEventSocket(string path);
    }
}
