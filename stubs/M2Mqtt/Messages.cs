// Stand-in for uPLibrary.Networking.M2Mqtt.Messages: the constants and event arguments 003's
// ChatManager uses (see MqttClient.cs).
using System;

namespace uPLibrary.Networking.M2Mqtt.Messages
{
    public abstract class MqttMsgBase
    {
        public const byte QOS_LEVEL_AT_MOST_ONCE = 0x00;
        public const byte QOS_LEVEL_AT_LEAST_ONCE = 0x01;
        public const byte QOS_LEVEL_EXACTLY_ONCE = 0x02;
    }

    public class MqttMsgConnack : MqttMsgBase
    {
        public const byte CONN_ACCEPTED = 0x00;
    }

    public class MqttMsgPublishEventArgs : EventArgs
    {
        public string Topic { get; }
        public byte[] Message { get; }
        public byte QosLevel { get; }

        public MqttMsgPublishEventArgs(string topic, byte[] message, byte qosLevel)
        {
            Topic = topic;
            Message = message;
            QosLevel = qosLevel;
        }
    }

    public class MqttMsgPublishedEventArgs : EventArgs
    {
        public ushort MessageId { get; }
        public bool IsPublished { get; }

        public MqttMsgPublishedEventArgs(ushort messageId, bool isPublished)
        {
            MessageId = messageId;
            IsPublished = isPublished;
        }
    }

    public class MqttMsgSubscribedEventArgs : EventArgs
    {
        public ushort MessageId { get; }

        public MqttMsgSubscribedEventArgs(ushort messageId)
        {
            MessageId = messageId;
        }
    }

    public class MqttMsgUnsubscribedEventArgs : EventArgs
    {
        public ushort MessageId { get; }

        public MqttMsgUnsubscribedEventArgs(ushort messageId)
        {
            MessageId = messageId;
        }
    }
}
