/*
 * Internal contract that turns a message template string into a MessageTemplate.
 */
using Serilog.Events;

namespace Serilog.Core
{
    interface IMessageTemplateParser
    {
        MessageTemplate Parse(string messageTemplate);
    }
}
