/*
 * Keeps one process-wide text buffer that any code can append messages to, read, or replace
 * entirely through the settable property.
 */
using System.Text;

namespace AutoAreaCommands.Helpers
{
    public static class MessageManager
    {
        static MessageManager()
        {
            m_messageBuff = new StringBuilder();
        }
        private static StringBuilder m_messageBuff;
        /// <summary>
        /// 消息缓存
        /// </summary>
        public static StringBuilder MessageBuff { get { return m_messageBuff; } set { m_messageBuff = value; } }

    }
}
