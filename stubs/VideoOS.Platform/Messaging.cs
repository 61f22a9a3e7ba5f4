// Stand-in for the clients' SDK (namespace VideoOS.Platform.Messaging): the messages the plug-in
// sends on the client's message bus.
namespace VideoOS.Platform.Messaging
{
    public class Message
    {
        public Message(string messageId, object data)
        {
            MessageId = messageId;
            Data = data;
        }

        public string MessageId { get; }
        public object Data { get; }
    }

    public static class MessageId
    {
        public static class SmartClient
        {
            public const string SetCameraInViewCommand = "SmartClient.SetCameraInViewCommand";
        }
    }

    public class SetCameraInViewCommandData
    {
        public FQID CameraFQID { get; set; }
        public int Index { get; set; }
    }

    public class MultiWindowCommandData
    {
        public string MultiWindowCommand { get; set; }
        public FQID Window { get; set; }
        public FQID Screen { get; set; }
        public FQID View { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
    }
}
