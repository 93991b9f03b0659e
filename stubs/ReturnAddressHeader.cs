// Stand-in for the outside MessageBus.MessageHeaders library, which could not be had: the header of
// a command, carrying the address its TResult reply goes to.
using UniformResourceName;

namespace MessageBus.MessageHeaders;

public class ReturnAddressHeader<TResult>(Urn returnAddress)
{
    public Urn ReturnAddress { get; } = returnAddress;
}
