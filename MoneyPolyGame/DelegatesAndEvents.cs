/*
 * Delegate types for chat, message and user add/remove events, each receiving a sender and event
 * arguments.
 */
namespace MonopolXP
{
    internal delegate void ReceiveChatMessageDelegate(object sender, ChatMessageEventArgs e);
    internal delegate void ReceiveMessageDelegate(object sender, MessageListenerEventArgs e);
    internal delegate void AddRemoveUserEventHandler(object sender, AddRemoveUserEventArgs e);

    internal delegate void ReceiveChatMessageEventHandler(object sender, ChatMessageEventArgs e);
}
