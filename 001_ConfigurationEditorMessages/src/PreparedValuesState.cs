/*
 * Bit flags: None is 0, and combining both other members gives 3.
 */
namespace ConfigurationEditor.Messages;

[Flags]
public enum PreparedValuesState
{
    None,
    AtLeastOneValid = 1,
    AtLeastOneInvalid = 2
}
