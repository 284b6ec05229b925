namespace GameChannel
{
    public static class ChannelManager
    {
        /// <summary>
        /// The build's channel number; channel 0 is the test server's.
        /// </summary>
        public static int GetChannel()
        {
            return int.Parse(ClientSetting.Instance.GetStringValue("Channel"));
        }
    }
}
