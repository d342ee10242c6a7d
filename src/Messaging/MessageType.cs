/*
 * Five message kinds: error, information, and three question forms that differ in their answer
 * choices.
 */
using System.Windows;

namespace Welnedor.Messaging
{
    public enum MessageType
    {
        Error,
        Information,
        YesNoQuestion,
        YesNoCancel,
        OkCancel
    };
}
