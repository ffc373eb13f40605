namespace GameMessages
{
    /// <summary>
    /// Log channels.
    /// </summary>
    public static class MessageType
    {
        public const int Talkative = 12;
    }
}
