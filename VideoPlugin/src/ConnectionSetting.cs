namespace VideoPlugin
{
    /// <summary>
    /// The video server's address and the stream's encryption, as saved by ConnectionManager.
    /// </summary>
    public struct ConnectionSetting
    {
        public string Host;
        public string Port;
        public string AESKey;
        public bool UseAESKey;
    }
}
