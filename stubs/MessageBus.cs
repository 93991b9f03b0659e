// Stand-in for the outside MessageBus library, which could not be had: only the message base types
// that the messages call. No bus, transport or serialization.
namespace MessageBus;

public abstract class Message;

public abstract class Event : Message;

public abstract class Command<THeader> : Message
{
    public THeader Header { get; }

    protected Command(THeader header)
    {
        Header = header;
    }
}
