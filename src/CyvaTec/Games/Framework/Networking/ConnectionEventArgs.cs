using System;
using CyvaTec.Games.Entity;

namespace CyvaTec.Games.Framework.Networking
{
    public class ConnectionEventArgs : EventArgs
    {
        /// <summary>
        /// 初始化 ConnectionEventArgs 类的新实例
        /// </summary>
        /// <param name="message">事件附加的消息</param>
        internal ConnectionEventArgs(Message message)
        {
            this.Message = message;
        }

        /// <summary>
        /// 事件附加的消息
        /// </summary>
        public Message Message
        {
            get;

        }
    }
}
