namespace CyvaTec.Games.Framework.Networking
{
    /// <summary>
    /// 数据标记。
    /// 注意：每次发送数据都需要标记本次发送消息的字节数。
    /// </summary>
    internal class DataToken
    {
        /// <summary>
        /// 数据标记的字节数
        /// </summary>
        public const int PrefixLength = 4;

        /// <summary>
        /// 数据标记（表示 Message 对象消息的字节数）
        /// </summary>
        public byte[] byteArrayForPrefix = new byte[PrefixLength];

        /// <summary>
        /// 数据
        /// </summary>
        public byte[] byteArrayForMessage;

        /// <summary>
        /// 读取数据标记的完成的字节数
        /// </summary>
        public int prefixBytesDone;

        /// <summary>
        /// 读取数据的完成的字节数 
        /// </summary>
        public int messageBytesDone;

        /// <summary>
        /// 从数据标记读取的实际数据的长度 
        /// </summary>
        public int messageLength;

        /// <summary>
        /// 数据标记是否读取完毕
        /// </summary> 
        public bool IsPrefixReady
        {
            get { return prefixBytesDone == byteArrayForPrefix.Length; }
        }

        /// <summary>
        /// 数据是否读取完毕
        /// </summary> 
        public bool IsMessageReady
        {
            // This stays true with length 0 until messageLength is set from the prefix, so check
            // IsPrefixReady first.
            get { return messageBytesDone == messageLength; }
        }

        /// <summary>
        /// 重置属性为初始值
        /// </summary>
        /// <remarks>如果需要继续发送或接受其它消息，需要重置为初始值</remarks>
        public virtual void Reset()
        {
            // The prefix buffer is kept and reused. Only the counters and the body buffer are
            // cleared between messages.
            byteArrayForMessage = null;
            messageBytesDone = 0;
            messageLength = 0;
            prefixBytesDone = 0;
        }
    }
}
